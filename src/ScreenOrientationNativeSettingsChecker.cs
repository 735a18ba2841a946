/*
 * Keeps the device's auto-rotation permissions and the screen resolution consistent with the
 * current orientation. Awake enables the component only where the platform supports these
 * settings, installs the checker and applies the rotation flags. In non-debug builds, FixedUpdate
 * then repeats this roughly once per second and swaps width and height when they don't match the
 * orientation. The static forceLockRotation overrides the checker and turns all rotation off.
 */
using UnityEngine;

public class ScreenOrientationNativeSettingsChecker : SSingleton<ScreenOrientationNativeSettingsChecker>
{
    /// <summary>
    /// Source of the answer to whether the system currently permits auto-rotation.
    /// </summary>
    public interface IChecker
    {
        bool CheckIfAutoRotationAllowed();
    }

    private class DumbChecker : IChecker
    {
        public bool CheckIfAutoRotationAllowed() { return true; }
    }

    private IChecker checker;
    private float timer;

    /// <summary>
    /// Static, so it applies to every instance; when true, all four auto-rotate flags are cleared
    /// and Screen.orientation is left as it is.
    /// </summary>
    public static bool forceLockRotation;

    protected virtual void Awake()
    {
        // Setting enabled to false stops FixedUpdate, so an unsupported platform gets no periodic
        // checks and no checker.
        enabled = PlatformSpecificFactory.ScreenOrientationNativeSettingsEnabled();

        if (!enabled) { return; }

        if (checker == null) { InitChecker(); }
        UpdateAutoRotationSettings();
    }

    void FixedUpdate()
    {
        if (!Debug.isDebugBuild)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so this counts game time;
            // resetting to 0 drops any overshoot past one second.
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer = 0;
                UpdateAutoRotationSettings();
                UpdateResolution();
            }
        }
    }

    public void UpdateAutoRotationSettings()
    {
        if (forceLockRotation)
        {
            Screen.autorotateToPortrait             = false;
            Screen.autorotateToPortraitUpsideDown   = false;
            Screen.autorotateToLandscapeLeft        = false;
            Screen.autorotateToLandscapeRight       = false;
            return;
        }

        bool rotationAllowed                    = IsAutoRotationAllowed();
        // Portrait is always allowed; the other three orientations follow the checker, and when
        // rotation is disallowed the screen is forced back to Portrait.
        Screen.autorotateToPortrait             = true;
        Screen.autorotateToPortraitUpsideDown   = rotationAllowed;
        Screen.autorotateToLandscapeLeft        = rotationAllowed;
        Screen.autorotateToLandscapeRight       = rotationAllowed;

        // Pins Screen.orientation to the physical orientation; FaceUp, FaceDown and Unknown leave
        // it unchanged.
        if (rotationAllowed) { CheckIfDeviceOrientationChanged(); }
        else
        {
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
    }

    public bool IsAutoRotationAllowed()
    {
        return checker.CheckIfAutoRotationAllowed();
    }

    public void InitChecker()
    {
        checker = new AndroidScreenOrientationSettingsChecker();
        UpdateAutoRotationSettings();
    }

    private void CheckIfDeviceOrientationChanged()
    {
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft   ) { Screen.orientation = ScreenOrientation.LandscapeLeft;    }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight  ) { Screen.orientation = ScreenOrientation.LandscapeRight;  }
        else if (Input.deviceOrientation == DeviceOrientation.Portrait        ) { Screen.orientation = ScreenOrientation.Portrait;        }
        else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) { Screen.orientation = ScreenOrientation.PortraitUpsideDown; }
    }

    private void UpdateResolution()
    {
        // Example: in Portrait with the platform reporting 1920x1080, this asks for 1080x1920;
        // since that differs, SetResolution is called, and a matching size makes no call.
        Resolution resolution = GetResolution(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown);

        if (resolution.width != PlatformSpecificFactory.GetScreenWidth() || resolution.height != PlatformSpecificFactory.GetScreenHeight())
        {
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        }
    }

    /// <summary>
    /// Only reorders the platform's two dimensions; it never scales them.
    /// </summary>
    private Resolution GetResolution(bool isPortrait)
    {
        Resolution resolution;
        resolution  = new Resolution();
        int w = PlatformSpecificFactory.GetScreenWidth();
        int h = PlatformSpecificFactory.GetScreenHeight();
        if (isPortrait)
        {
            resolution.width    = Mathf.Min(w, h);
            resolution.height   = Mathf.Max(w, h);
        }
        else 
        {
            resolution.width    = Mathf.Max(w, h);
            resolution.height   = Mathf.Min(w, h);
        }

        return resolution;
    }
}
