using UnityEngine;

/// <summary>
/// Gives the project's platform-specific classes and settings, chosen by Application.platform:
/// Android, iPhone, or the editor.
/// </summary>
public static class PlatformSpecificFactory
{
    /// <summary>
    /// Only Android has a native auto-rotation setting to follow (AndroidScreenOrientationSettingsChecker).
    /// </summary>
    public static bool ScreenOrientationNativeSettingsEnabled()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static int GetScreenWidth()
    {
        return Screen.width;
    }

    public static int GetScreenHeight()
    {
        return Screen.height;
    }

}
