using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the worlds of a map section behind the path: one world per world of the section, each
/// reaching from the end of the previous one to the end of its own levels.
/// </summary>
public class MapWorldsSetter : SingleScript<MapWorldsSetter>
{
    private const string WORLD_PREFAB_PATH = "Worlds/World_";

    [SerializeField]
    private Transform _worldsRoot;

    private MapScene _mapScene;

    /// <summary>
    /// The scene loader keeps the map covered until this is set.
    /// </summary>
    public bool isInited { get; private set; }

    public bool CanShowPreviousScene { get { return !_mapScene.IsFirstScene; } }
    public bool CanShowNextScene { get { return !_mapScene.IsLastScene; } }

    private void Awake()
    {
        InitInstance(false);
    }

    /// <summary>
    /// The first world starts before the first level (further left when a left portal stands
    /// there); the last one ends after the last level, leaving room for the right portal or the
    /// coming-soon sign.
    /// </summary>
    public void ShowScene(MapScene mapScene, MapPathSetterResult pathResult, Action onShown)
    {
        _mapScene = mapScene;
        var config = AdventureSceneConfig.Instance;
        var worlds = new List<AdventureSceneWorld>();

        float left = LevelItemsProvider.I.GetLevelItemLocal(0).transform.position.x - config.OffsetForFirstWorldInScene;
        if (!mapScene.IsFirstScene)
            left += config.LeftPortalWorldOffset;

        foreach (var world in mapScene.Worlds)
        {
            float right = pathResult.WorldsEndPositions[world.WorldIndex];
            if (world.WorldIndex == mapScene.LastWorldIndex)
                right += mapScene.IsLastScene ? config.OffsetIfWithoutPortalAfterLastLevelInScene : config.OffsetIfWithPortalAfterLastLevelInScene;

            var prefab = Resources.Load<AdventureSceneWorld>(WORLD_PREFAB_PATH + world.WorldPrefabPostfix);
            var instance = Instantiate(prefab, _worldsRoot);
            instance.Show(world.WorldIndex, left, right - left);
            worlds.Add(instance);
            left = right;
        }

        MapManager.I.WorldsInstances = worlds;
        MapManager.I.SetWorldsBounds(worlds[0].Bounds.x, worlds[worlds.Count - 1].Bounds.y);
        isInited = true;

        if (onShown != null)
            onShown();
    }
}
