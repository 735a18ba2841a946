using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One map scene of the adventure: its worlds in order and the portal art at its sides. Level
/// numbers are global; the scene's first level and count follow from the worlds before it in
/// AdventureSceneConfig.
/// </summary>
[Serializable]
public class MapScene
{
    public int SceneIndex;
    public List<MapSceneWorld> Worlds = new List<MapSceneWorld>();
    public Sprite LeftPortalSprite;
    public Sprite RightPortalSprite;

    public MapSceneWorld FirstWorld
    {
        get { return Worlds[0]; }
    }

    public MapSceneWorld LastWorld
    {
        get { return Worlds[Worlds.Count - 1]; }
    }

    public int FirstWorldIndex
    {
        get { return FirstWorld.WorldIndex; }
    }

    public int LastWorldIndex
    {
        get { return LastWorld.WorldIndex; }
    }

    public int FirstLevel
    {
        get { return AdventureSceneConfig.Instance.GetMapSceneFirstLevelIndex(this); }
    }

    public int RealLevelsCount
    {
        get { return AdventureSceneConfig.Instance.GetMapSceneLevelsCount(this); }
    }

    public bool IsFirstScene
    {
        get { return AdventureSceneConfig.Instance.FirstScene == this; }
    }

    public bool IsLastScene
    {
        get { return AdventureSceneConfig.Instance.LastScene == this; }
    }

    /// <summary>
    /// Only the first scene has no left portal before its first level.
    /// </summary>
    public float OffsetForFirstLevelInScene
    {
        get
        {
            return IsFirstScene
                ? AdventureSceneConfig.Instance.OffsetIfWithoutPortalForFirstLevelInScene
                : AdventureSceneConfig.Instance.OffsetIfWithPortalForFirstLevelInScene;
        }
    }

    public bool ContainsLevel(int levelIndex)
    {
        return AdventureSceneConfig.Instance.IsMapSceneContainsLevel(this, levelIndex);
    }

    public bool ContainsWorld(int worldIndex)
    {
        return AdventureSceneConfig.Instance.IsMapSceneContainsWorld(this, worldIndex);
    }

    public int ToLocalLevelIndex(int levelIndex)
    {
        return AdventureSceneConfig.Instance.ConvertLevelIndexToLocalLevelIndexForScene(levelIndex, this);
    }
}
