using System;

/// <summary>
/// One world of a map scene: how many levels it holds and which World_{postfix} prefab shows it.
/// </summary>
[Serializable]
public class MapSceneWorld
{
    public int WorldIndex;
    public int LevelsCount;
    public int WorldPrefabPostfix;

    public int FirstLevelIndex
    {
        get { return AdventureSceneConfig.Instance.GetWorldFirstLevelIndex(this); }
    }

    public int LastLevelIndex
    {
        get { return AdventureSceneConfig.Instance.GetWorldLastLevelIndex(this); }
    }
}
