/*
 * Builds the level path for one map scene. Each scene level gets a LevelItem laid along a
 * repeating six-point rope pattern, a jumper PathItem is inserted wherever the path crosses into
 * the next world, and a BlockerItem is attached at the first level of each blocked world in the
 * scene. The level array is published to LevelItemsProvider.LevelItems and the blockers to
 * BlockerItemsProvider. Create returns the world-space x where each world's stretch of path ends.
 * CreatePath must run before CreateBlockers, because blockers attach to the levels and jumpers it
 * creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapPathSetterResult
{
    /// <summary>
    /// Keyed by global world index; each value is the world-space x where that world's path ends.
    /// </summary>
    public Dictionary<int, float> WorldsEndPositions = new Dictionary<int, float>();
}

public class MapPathSetter : SingleScript<MapPathSetter>
{

    [SerializeField] public GameObject path;

    [SerializeField] private LevelItem levelPrefab;
    [SerializeField] private PathItem jumperPrefab;
    [SerializeField] private BlockerItem blockerPrefab;


    void Awake()
    {
        InitInstance(instanceShouldBeInScene: false);
    }

    public MapPathSetterResult Create(MapScene targetMapScene) {
        MapPathSetterResult result = CreatePath(targetMapScene);
        CreateBlockers(targetMapScene);
        return result;
    }

    private MapPathSetterResult CreatePath(MapScene mapScene) {
        MapPathSetterResult result = new MapPathSetterResult();

        int sceneLevelsCount = mapScene.RealLevelsCount;
        int firstLevel = mapScene.FirstLevel;

        // A base y offset added to every level and jumper height.
        float resultantHeight = -2.75f;
        float firstLevelOffset = mapScene.OffsetForFirstLevelInScene;

        // Height and horizontal step for each of the six pattern points. Both are multiplied by
        // LevelItem.ROPE_SCALE; the step is measured from the previous item.
        float[] pathPointsHeights = new float[] { 0, -2.14f, -3.37f, -2.29f, -0.03f, 0.75f };
		float[] pathPointsDistances = new float[] { 3.72f, 3.22f, 4.38f, 4.3f, 3.54f, 3.44f };

        int pathPointsCount = 6;

        LevelItemsProvider.I.LevelItems = new LevelItem[sceneLevelsCount];
        var levels = LevelItemsProvider.I.LevelItems;

        //Worlds iteration
        int firstWorldIndex = mapScene.FirstWorld.WorldIndex;
        int worldI = firstWorldIndex;
        for (int i = 0; i < levels.Length; i++) {
            int levelFromAll = firstLevel + i;
            int worldIndexOfLevel = AdventureSceneConfig.Instance.GetWorldIndexOfLevel(levelFromAll);
            // The pattern slot advances with each level and shifts one more for every world
            // crossed, so each jumper takes up a slot. Example: with first world 3 and level i=7
            // in world 4, the slot is (7+1)%6 = 2.
            int pathPointIndex = (i + worldIndexOfLevel - firstWorldIndex) % pathPointsCount;

            

            // worldI is the world whose levels are being laid out. When the next level belongs to
            // a later world, a jumper is placed first.
            if (worldI < worldIndexOfLevel) {
                //Welcome forward to new world
                int pathIndex = pathPointIndex - 1;
                if (pathIndex < 0) {
                    pathIndex = pathPointsCount + pathIndex;
                }
                PathItem jumper = Instantiate(jumperPrefab);
                bool isPrevLevelDone = levels[i - 1].State == LevelState.Done;

                jumper.Init(isPrevLevelDone, pathIndex, worldIndexOfLevel);
                jumper.transform.SetParent(path.transform);
                jumper.transform.localScale = Vector3.one;

                float xPos = levels[i - 1].transform.localPosition.x + pathPointsDistances[pathIndex] * LevelItem.ROPE_SCALE;
                float yPos = pathPointsHeights[pathIndex] * LevelItem.ROPE_SCALE + resultantHeight;
                jumper.transform.localPosition = new Vector3(xPos, yPos, 0f);

                levels[i - 1].SetJumper(jumper);
                // The world being left ends at the jumper's world x.
                result.WorldsEndPositions.Add(worldI, jumper.transform.position.x);
                worldI++;
                // Repeating this iteration lays out level i next, now with worldI matching its
                // world.
                i--;

            } else {
                //Generate next level
                levels[i] = Instantiate(levelPrefab);
                levels[i].transform.SetParent(path.transform);
                levels[i].transform.localScale = Vector3.one;

                float xP;
                float yP;

                if (i > 0) {
                    // The step is measured from the previous level's jumper when it has one,
                    // otherwise from the previous level itself.
                    if (levels[i - 1].Jumper != null) {
                        xP = levels[i - 1].Jumper.transform.localPosition.x + pathPointsDistances[pathPointIndex] * LevelItem.ROPE_SCALE;
                        yP = pathPointsHeights[pathPointIndex] * LevelItem.ROPE_SCALE + resultantHeight;
                    } else {
                        xP = levels[i - 1].transform.localPosition.x + pathPointsDistances[pathPointIndex] * LevelItem.ROPE_SCALE;
                        yP = pathPointsHeights[pathPointIndex] * LevelItem.ROPE_SCALE + resultantHeight;
                    }

                } else {
                    // The scene's first level sits at the scene's first-level offset and at the
                    // height of pattern point 0.
                    xP = firstLevelOffset;
                    yP = pathPointsHeights[0] * LevelItem.ROPE_SCALE + resultantHeight;
                }

                levels[i].transform.localPosition = new Vector3(xP, yP, 0f);

                int levelIndex = levelFromAll;
                // The last level of the scene is initialized as having no next level in the scene.
                bool nextLevelExistsInScene = i < levels.Length - 1;
                levels[i].Init(levelIndex, pathPointIndex, nextLevelExistsInScene);
            }
        }

        // The last world's end is the last level's x plus the distance between the last two levels
        // times ROPE_SCALE. This needs at least two levels in the scene.
        result.WorldsEndPositions.Add(mapScene.LastWorldIndex, levels[levels.Length - 1].transform.position.x
            + Vector3.Distance(levels[levels.Length - 1].transform.position, levels[levels.Length - 2].transform.position) * LevelItem.ROPE_SCALE);
        return result;
    }

    private void CreateBlockers(MapScene mapScene) {
        LevelItem[] levels = LevelItemsProvider.I.LevelItems;
        int[] blokersWorldIndices = BlockerController.I.BlockedWorlds;
        // The array matches BlockedWorlds in length, and slots for worlds outside this scene stay
        // null.
        BlockerItem[] blockers = new BlockerItem[blokersWorldIndices.Length];
        for (int i = 0; i < blokersWorldIndices.Length; i++) {
            int blockerWorldIndex = blokersWorldIndices[i];
            var containsWorld = mapScene.ContainsWorld(blockerWorldIndex);
            if (containsWorld) {
                int firstLevelOfBlockerWorldIndex = AdventureSceneConfig.Instance.GetWorldByWorldIndex(blockerWorldIndex).FirstLevelIndex;
                // Converts the blocked world's global first level into a scene-local index.
                int levelIndex = mapScene.ToLocalLevelIndex(firstLevelOfBlockerWorldIndex);

                blockers[i] = Instantiate(blockerPrefab);
                blockers[i].Bind(firstLevelOfBlockerWorldIndex);
                levels[levelIndex].SetBlocker(blockers[i]);

                blockers[i].transform.SetParent(path.transform);
                blockers[i].transform.localScale = Vector3.one;
                // The blocker is placed at the jumper belonging to the level before it, raised 20
                // on y because -20 is subtracted. That previous level must therefore have a
                // jumper.
                blockers[i].transform.position = levels[levelIndex - 1].Jumper.transform.position - new Vector3(0 * path.transform.localScale.x, -20, 0);

                var state = BlockerController.I.GetBlockerState(blokersWorldIndices[i]);
                // The blocker is locked when its state is Closed or None and the world's first
                // level is not Done.
                var lockState = ((state == BlockerState.Closed || state == BlockerState.None) && !(PlayerProfile.GetLevelState(firstLevelOfBlockerWorldIndex) == LevelState.Done));
                blockers[i].SetLock(lockState);
            }
        }

        BlockerItemsProvider.I.BlockerItems = blockers;
    }
}
