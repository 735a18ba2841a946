/*
 * Thin wrappers that route level loading and queries to SceneManager. LoadedLevelName is the
 * active scene, which after an additive load can differ from the scene just loaded. LevelCount
 * counts the scenes in Build Settings, not the loaded ones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class UnityVersionDependent
{
    public static string LoadedLevelName
    {
        get {  return SceneManager.GetActiveScene().name;}
    }

    public static int LevelCount
    {
        get { return SceneManager.sceneCountInBuildSettings; }
    }

    public static void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    public static void LoadLevel(int ind)
    {
        SceneManager.LoadScene(ind);
    }

    public static AsyncOperation LoadLevelAsync(int ind)
    {
        return SceneManager.LoadSceneAsync(ind);
    }

    public static AsyncOperation LoadLevelAsync(string name)
    {
        return SceneManager.LoadSceneAsync(name);
    }
}
