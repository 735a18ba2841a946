using UnityEngine;

public static partial class PlatformSpecificFactory
{
    private static LevelsProvider levelsProvider;

    /// <summary>
    /// The editor reads the level designer's files in StreamingAssets as they are saved; builds read
    /// the cached, then downloaded, then bundled levels.
    /// </summary>
    public static LevelModelProvider GetLevelModelProvider()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return new StreamingAssetsLevelModelProvider();
        }
        return new DefaultLevelModelProvider();
    }

    /// <summary>
    /// No platform downloads levels, so every platform plays the bundled ones.
    /// </summary>
    public static LevelsProvider GetLevelsProvider()
    {
        return levelsProvider ?? (levelsProvider = new EmptyLevelsProvider());
    }
}
