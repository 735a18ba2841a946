using Assets.Scripts.Gameplay.Models;

/// <summary>
/// Source of levels fetched at start (Levels.txt). The base has none: GetLevelModel gives null, so
/// DefaultLevelModelProvider reads the bundled Resources, and it holds no scene load back.
/// </summary>
public class LevelsProvider : ISceneLoadAffecter
{
    public virtual bool IsReady
    {
        get { return true; }
    }

    public virtual LevelModel GetLevelModel(int levelNum)
    {
        return null;
    }
}
