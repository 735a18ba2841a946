/*
 * Shows one of two icons depending on whether the game runs full screen, chosen once at Init; the
 * click hook does nothing.
 */
using UnityEngine;

public class FullScreenSettingPanel : ISettingPanel
{
    [SerializeField]
    private GameObject toFullScreen;
    [SerializeField]
    private GameObject toSmallScreen;

    public override void Init()
    {
        SetEnable(Screen.fullScreen);
    }

    protected override void fOnClick()
    {
    }

    public override void SliderUpdate()
    {
        
    }

    protected override void SetEnable(bool value)
    {
        toFullScreen.SetActive(!value);
        toSmallScreen.SetActive(value);
    }

    void fSwitchScreen()
    {
        bool isFullScreenMode = Screen.fullScreen;
        // Leaving full screen sets a fixed 760x730 window, while entering it uses the monitor's
        // current resolution; the new mode flag is the inverse of the current one.
        Resolution resolution = isFullScreenMode ? new Resolution() { width = 760, height = 730, }: Screen.currentResolution;
        Screen.SetResolution(resolution.width, resolution.height, !isFullScreenMode);
    }
}
