using UnityEngine;

/// <summary>
/// One world of the levels map; one prefab can show several worlds of the config, so the world it
/// shows now is kept in ShowedAsWorld.
/// </summary>
public class AdventureSceneWorld : SceneWorld
{
    public QuestGiver WorldQuestGiver;

    public int ShowedAsWorld { get; private set; }

    /// <summary>
    /// Places the world from leftBound and stretches it to width, so its Bounds cover exactly that
    /// stretch of the path.
    /// </summary>
    public void Show(int worldIndex, float leftBound, float width)
    {
        ShowedAsWorld = worldIndex;
        transform.position = new Vector3(leftBound, transform.position.y, transform.position.z);
        _stencilScaleableRoot.localScale = new Vector3(width, _stencilScaleableRoot.localScale.y, _stencilScaleableRoot.localScale.z);
        Init();
    }
}
