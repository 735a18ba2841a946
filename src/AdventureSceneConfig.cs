/*
 * Holds map layout offsets for worlds, levels and portals, plus the ordered list of map scenes, as
 * an asset loaded lazily from Resources. Levels are numbered globally by walking the scenes in
 * list order and, within each scene, its worlds in order, summing LevelsCount. The first-level,
 * world-of-level and total-count methods all rely on that walk, so list order defines numbering.
 * Lookups by scene or world index use List.Find, which returns null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AdventureSceneConfig", menuName = "Taldador/AdventureSceneConfig")]
public class AdventureSceneConfig : ScriptableObject {
    /// <summary>
    /// The Resources-relative asset name passed to Resources.Load.
    /// </summary>
    private const string CONFIG_FILE_PATH = "AdventureSceneConfig";
    private static AdventureSceneConfig _adventureSceneConfig;

    [Header("For all scenes", order = 0)]
    [Header("Worlds: ", order = 50)]
    [Header("   Left scene side: ", order = 55)]
    [Space(20)]
    [SerializeField]
    private float _leftMinBorderOffset;
    [SerializeField]
    private float _leftMaxBorderOffset;
    [Header("   Right scene side: ", order = 60)]
    [SerializeField]
    private float _rightMinBorderOffset;
    [SerializeField]
    private float _rightMaxBorderOffset;

    [Header("Portals: ", order = 400)]
    [Header("   Left scene side: ", order = 500)]
    [SerializeField]
    private Vector2 _leftPortalOffsetPosition;
    [Header("   Right scene side: ", order = 700)]
    [SerializeField]
    private Vector2 _rightPortalOffsetPosition;

    [Header("Scenes")]
    [SerializeField]
    private List<MapScene> _scenes = new List<MapScene>();

    [Header("Worlds: ", order = 100)]
    [Header("   Left scene side: ", order = 200)]
    [SerializeField]
    private float _offsetForFirstWorldInScene = 500f;

    [Header("   Right scene side: ", order = 200)]
    [SerializeField]
    private float _offsetIfWithPortalAfterLastLevelInScene = 500f;
    [SerializeField]
    private float _offsetIfWithoutPortalAfterLastLevelInScene = 500f;

    [Header("Levels: ", order = 300)]
    [Header("   Left scene side: ", order = 400)]
    [SerializeField]
    private float _offsetIfWithoutPortalForFirstLevelInScene = -6.1f;
    [SerializeField]
    private float _offsetIfWithPortalForFirstLevelInScene = -6.1f;

    [Header("   Offset for world with left portal: ", order = 600)]
    [SerializeField]
    private float _leftPortalWorldOffset = -120f;

    /// <summary>
    /// Every access goes through InitInstance, so the asset is loaded on first use.
    /// </summary>
    public static AdventureSceneConfig Instance {
        get {
            InitInstance();
            return _adventureSceneConfig;
        }
    }

    /// <summary>
    /// Loading is attempted only while the cached reference is null. If the asset is missing, an
    /// error is logged and the reference stays null, so the next access tries again.
    /// </summary>
    public static void InitInstance() {
        if (_adventureSceneConfig == null) {
            _adventureSceneConfig = Resources.Load<AdventureSceneConfig>(CONFIG_FILE_PATH);
            if (_adventureSceneConfig == null) {
                Debug.LogError("_adventureSceneConfig still is null");
            }
        }
    }

    public float LeftMinBorderOffset {
        get {
            return _leftMinBorderOffset;
        }
    }
    public float LeftMaxBorderOffset {
        get {
            return _leftMaxBorderOffset;
        }
    }
    public float RightMinBorderOffset {
        get {
            return _rightMinBorderOffset;
        }
    }
    public float RightMaxBorderOffset {
        get {
            return _rightMaxBorderOffset;
        }
    }
    public float OffsetForFirstWorldInScene {
        get {
            return _offsetForFirstWorldInScene;
        }
    }
    public float OffsetIfWithoutPortalForFirstLevelInScene {
        get {
            return _offsetIfWithoutPortalForFirstLevelInScene;
        }
    }
    public float OffsetIfWithPortalForFirstLevelInScene {
        get {
            return _offsetIfWithPortalForFirstLevelInScene;
        }
    }
    public float OffsetIfWithPortalAfterLastLevelInScene {
        get {
            return _offsetIfWithPortalAfterLastLevelInScene;
        }
    }
    public float OffsetIfWithoutPortalAfterLastLevelInScene {
        get {
            return _offsetIfWithoutPortalAfterLastLevelInScene;
        }
    }
    public Vector2 LeftPortalOffsetPosition {
        get {
            return _leftPortalOffsetPosition;
        }
    }
    public float LeftPortalWorldOffset {
        get {
            return _leftPortalWorldOffset;
        }
    }
    public Vector2 RightPortalOffsetPosition {
        get {
            return _rightPortalOffsetPosition;
        }
    }
    public List<MapScene> Scenes {
        get {
            return _scenes;
        }
    }
    /// <summary>
    /// FirstScene and LastScene index the list directly and need at least one scene in it.
    /// </summary>
    public MapScene FirstScene {
        get {
            return Scenes[0];
        }
    }
    public MapScene LastScene {
        get {
            return Scenes[Scenes.Count - 1];
        }
    }

    public int GetMapSceneIndexByWorldIndex(int worldIndex) {
        return GetMapSceneByWorldIndex(worldIndex).SceneIndex;
    }

    public MapScene GetMapSceneByWorldIndex(int worldIndex) {
        // Returns the first scene whose worlds contain the given world index, or null if none
        // does.
        return _scenes.Find(scene => scene.Worlds.Exists(world => world.WorldIndex == worldIndex));
    }

    public MapScene GetMapSceneBySceneIndex(int sceneIndex) {
        return _scenes.Find(scene => scene.SceneIndex == sceneIndex);
    }

    public MapSceneWorld GetWorldByWorldIndex(int worldIndex) {
        return GetMapSceneByWorldIndex(worldIndex).Worlds.Find(world => world.WorldIndex == worldIndex);
    }

    public MapScene GetMapSceneByLevel(int level) {
        return GetMapSceneByWorldIndex(GetWorldIndexOfLevel(level));
    }

    public int GetMapSceneIndexByLevel(int level) {
        return GetMapSceneByLevel(level).SceneIndex;
    }

    /// <summary>
    /// Counts only the levels within the given scene.
    /// </summary>
    public int GetMapSceneLevelsCount(MapScene mapScene) {
        int levelsCount = 0;
        foreach (var world in mapScene.Worlds) {
            levelsCount += world.LevelsCount;
        }
        return levelsCount;
    }

    /// <summary>
    /// Sums the levels of scenes whose SceneIndex is below the target and stops at the first scene
    /// that is not, so the list must be sorted by SceneIndex. Example: scenes with 10 and 12 levels
    /// before the target give 22.
    /// </summary>
    public int GetMapSceneFirstLevelIndex(MapScene mapScene) {
        int levelsCount = 0;
        foreach (var scene in Scenes) {
            if (scene.SceneIndex < mapScene.SceneIndex) {
                foreach (var world in scene.Worlds) {
                    levelsCount += world.LevelsCount;
                }
            } else {
                return levelsCount;
            }
        }
        return levelsCount;
    }

    /// <summary>
    /// The global index of a world's first level is the sum of levels in all worlds before it in
    /// list order. A world that is not found yields the total level count.
    /// </summary>
    public int GetWorldFirstLevelIndex(MapSceneWorld targetWorld) {
        int levelsCount = 0;
        foreach (var scene in Scenes) {
            foreach (var world in scene.Worlds) {
                if (world.WorldIndex == targetWorld.WorldIndex) {
                    return levelsCount;
                }
                levelsCount += world.LevelsCount;
            }
        }
        return levelsCount;
    }

    public int GetWorldLastLevelIndex(MapSceneWorld tartetWorld) {
        // Example: a world whose first level is 20 and which has 10 levels ends at level 29.
        return GetWorldFirstLevelIndex(tartetWorld) + tartetWorld.LevelsCount - 1;
    }

    public int GetWorldIndexOfLevel(int levelIndex) {
        return GetWorldOfLevel(levelIndex).WorldIndex;
    }

    /// <summary>
    /// Returns the first world whose running level total exceeds the index. Example: with worlds of
    /// 5 and 8 levels, level 7 passes 5, then reaches 13 and lands in the second world. Indices
    /// past the total fall back to the last world.
    /// </summary>
    public MapSceneWorld GetWorldOfLevel(int levelIndex) {
        int levelsCount = 0;
        for (int j = 0; j < Scenes.Count; j++) {
            MapScene scene = Scenes[j];
            for (int i = 0; i < scene.Worlds.Count; i++) {
                MapSceneWorld w = scene.Worlds[i];
                levelsCount += w.LevelsCount;
                if (levelIndex < levelsCount) {
                    return w;
                }
            }
        }
        return LastScene.LastWorld;
    }

    public int GetWorldsAmount() {
        int worldsCount = 0;
        foreach (var scene in _scenes) {
            worldsCount += scene.Worlds.Count;
        }
        return worldsCount;
    }

    public int GetLevelsAmount() {
        int levelsCount = 0;
        foreach (var scene in Scenes) {
            foreach (var world in scene.Worlds) {
                levelsCount += world.LevelsCount;
            }
        }
        return levelsCount;
    }

    public int ConvertLevelIndexToLocalLevelIndexForScene(int levelIndex, MapScene mapScene) {
        // Converts a global level index into an index relative to the scene's FirstLevel, floored
        // at 0. Example: with FirstLevel 20, level 23 gives 3 and level 15 gives 0.
        return Mathf.Clamp(levelIndex - mapScene.FirstLevel, 0, int.MaxValue);
    }

    public int ConvertWorldIndexToLocalWorldIndexForScene(int worldIndex, MapScene mapScene) {
        return Mathf.Clamp(worldIndex - mapScene.FirstWorldIndex, 0, int.MaxValue);
    }

    public bool IsMapSceneContainsLevel(MapScene mapScene, int levelIndex) {
        int sceneFirstLevelIndex = mapScene.FirstLevel;
        // The range is half-open: FirstLevel is included and FirstLevel + RealLevelsCount is
        // excluded.
        bool isInLevelRange = levelIndex >= sceneFirstLevelIndex && levelIndex < sceneFirstLevelIndex + mapScene.RealLevelsCount;
        return isInLevelRange;
    }

    public bool IsMapSceneContainsWorld(MapScene mapScene, int worldIndex) {
        return mapScene.Worlds.Exists(w => w.WorldIndex == worldIndex);
    }
    
}
