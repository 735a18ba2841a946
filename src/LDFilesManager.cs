using System;
using Assets.Scripts.Gameplay.Models;
using UnityEngine;
using System.IO;
using LitJson;

public class LDFilesManager : NSSingleton<LDFilesManager>
{
		public LDFilesManager ()
		{
		}

    public void SaveLevel(string path, int levelNumber, LevelModel levelModel) {

        path = CorrectPath(path);

        // A write failure leaves the files before it saved and the ones after it unwritten.
        try
        {
            File.WriteAllText(path + "Level" + levelNumber + ".txt", levelModel.Level);
            File.WriteAllText(path + "Goal" + levelNumber + ".txt", levelModel.Goal);
            File.WriteAllText(path + "LevelOptions" + levelNumber + ".txt", levelModel.Options);
            File.WriteAllText(path + "Pathways" + levelNumber + ".txt", levelModel.Pathways);
        }
        catch (Exception ioExp)
        {
            Debug.LogError(ioExp.Message);
            throw;
        }

    }

    public LevelModel LoadLevel(string path, int levelNumber) {

        path = CorrectPath(path);

        LevelModel levelModel = new LevelModel();

        // Files are read in order and the first failure stops the rest and is thrown on, so no
        // half-filled model is returned.
        try
        {
            levelModel.Level = File.ReadAllText(path + "Level" + levelNumber + ".txt");
            levelModel.Goal = File.ReadAllText(path + "Goal" + levelNumber + ".txt");
            levelModel.Options = File.ReadAllText(path + "LevelOptions" + levelNumber + ".txt");
            levelModel.Pathways = File.ReadAllText(path + "Pathways" + levelNumber + ".txt");
        }
        catch (Exception ioExp)
        {
            Debug.LogError(ioExp.Message);
            throw;
        }

        return levelModel;
    }

    private string CorrectPath(string path) {
        // Only the platform separator is checked, so a path ending in the other separator still
        // gets one appended. An empty path becomes just the separator, which points the files at
        // the root.
        if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            path += Path.DirectorySeparatorChar;
        }
        return path;
    }
}
