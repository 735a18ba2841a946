/*
 * Supplies a level's model by trying, in order, the parsed-level cache, the platform-specific
 * provider, and finally Unity Resources text assets. Whichever result it gets is stored in the
 * cache for later calls.
 */
using Assets.Scripts.Gameplay.Models;
using UnityEngine;

public class DefaultLevelModelProvider : LevelModelProvider
{
    public override LevelModel Provide(int levelNum)
    {
        LevelModel data = ParsedLevelsKeeper.I.GetLevelModel(levelNum);
        if (data != null) return data;

        data = PlatformSpecificFactory.GetLevelsProvider().GetLevelModel(levelNum);

        // A platform model whose Level text is empty is treated as missing.
        if (data == null || string.IsNullOrEmpty(data.Level))
        {
            data = new LevelModel 
            {
                Level = LoadFromResources("Levels/Level", levelNum),
                Goal = LoadFromResources("Levels/Goal", levelNum),
                Pathways = LoadFromResources("Levels/Pathways", levelNum),
                Options = LoadFromResources("Levels/LevelOptions", levelNum)
            };
        }

        ParsedLevelsKeeper.I.SaveLevelModel(levelNum, data);

        return data;
    }

    private static string LoadFromResources(string filePath, int levelNum)
    {
        // Falls back to the level-1 asset, such as Levels/Goal1, when the numbered one is absent,
        // and to an empty string when neither exists.
        var file = (TextAsset)Resources.Load(filePath + levelNum) ?? (TextAsset)Resources.Load(filePath + 1);
        return file == null ? string.Empty : file.text;
    }

}
