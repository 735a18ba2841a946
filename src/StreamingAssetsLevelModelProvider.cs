/*
 * Reads a level's four text files from StreamingAssets by direct file access and returns them as a
 * level model.
 */
using Assets.Scripts.Gameplay.Models;
using UnityEngine;
using System.IO;

public class StreamingAssetsLevelModelProvider : LevelModelProvider
{
    public override LevelModel Provide(int levelNum)
    {
        var levelDataModel = new LevelModel
        {
            Level = LoadFile("Levels/Level", levelNum),
            Goal = LoadFile("Levels/Goal", levelNum),
            Pathways = LoadFile("Levels/Pathways", levelNum),
            Options = LoadFile("Levels/LevelOptions", levelNum)
        };

        return levelDataModel;
    }

    private string LoadFile(string filePath, int levelNum)
    {
        // The path takes the form <streamingAssetsPath>/Levels/Goal12.txt for level 12. The
        // level-1 file is used when that one is missing, and an empty string with a log message
        // when neither exists.
        if (File.Exists(Application.streamingAssetsPath + "/" + filePath + levelNum + ".txt")) {
            return File.ReadAllText(Application.streamingAssetsPath + "/" + filePath + levelNum + ".txt");
        }

        if (File.Exists(Application.streamingAssetsPath + "/" + filePath + 1 + ".txt")) {
            return File.ReadAllText(Application.streamingAssetsPath + "/" + filePath + 1 + ".txt");
        }

        Debug.Log("Cant get " + levelNum + " level");
        return string.Empty;
    }
}
