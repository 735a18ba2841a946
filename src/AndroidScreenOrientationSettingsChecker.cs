/*
 * Reads the Android system setting "accelerometer_rotation" through JNI to tell whether the user
 * allows auto-rotation. The activity, content resolver and Settings.System class are looked up on
 * first use and cached in fields for later calls. If any of them cannot be obtained, the method
 * returns true.
 */
using UnityEngine;

public class AndroidScreenOrientationSettingsChecker : ScreenOrientationNativeSettingsChecker.IChecker
{
    AndroidJavaObject currentActivity;
    AndroidJavaObject contentResolver;
    AndroidJavaClass settingsClass;
    public bool CheckIfAutoRotationAllowed()
    {
        if (currentActivity == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            if (currentActivity == null)
            {
                return true;
            }
        }
        if (contentResolver == null)
        {
            contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
            if (contentResolver == null)
            {
                return true;
            }
        }
        if (settingsClass == null)
        {
            settingsClass = new AndroidJavaClass("android.provider.Settings$System");
            if (settingsClass == null)
            {
                return true;
            }
        }
        // getInt falls back to 0, so a device without this setting counts as rotation not allowed.
        // Only a stored value of exactly 1 returns true.
        return settingsClass.CallStatic<int>("getInt", contentResolver, "accelerometer_rotation", 0) == 1;
    }
}
