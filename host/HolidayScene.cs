using System.Linq;
using UnityEngine;
using static Host.SceneFields;

namespace Host
{
    // What the "HolidayScene" (the holiday map) sets on its objects beyond Unity's defaults (the scene is not part of the
    // source): its level items, made from the levels map's level item and laid out along the map, the map's bounds
    // around them, its quest giver left of the first level, and the map effects.
    public static class HolidayScene
    {
        // LevelItem.Init picks each item's rope by its distance from the last level, one of the path's six points.
        private const int Levels = 6;
        private const float LevelSpacing = 100f;

        public static void Settings(GameObject[] roots)
        {
            var map = Find<HolidayMapManager>(roots);
            var prefab = Resources.Load<LevelItem>("levelPrefab");
            Set(map, "levelItems", Enumerable.Range(0, Levels).Select(i =>
            {
                LevelItem item = Object.Instantiate(prefab, map.transform);
                item.transform.position = new Vector3(i * LevelSpacing, 0, 0);
                AdventureScene.LevelItem(item);
                return item;
            }).ToArray());
            var bounds = (WorldsBounds)Field(map, "worldBounds");
            Set(bounds, "leftWorldsBound", -4 * LevelSpacing);
            Set(bounds, "rightWorldsBound", (Levels + 3) * LevelSpacing);
            var world = (HolidaySceneWorld)Field(map, "holidaySceneWorld");
            world.WorldQuestGiver.transform.position = new Vector3(-2 * LevelSpacing, 0, 0);
            AdventureScene.Effects(Find<AdvSceneEffects>(roots));
        }
    }
}
