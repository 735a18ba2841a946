using System;

/// <summary>
/// Rewarded video ads. There is no ad network behind this build: no video is ever available, so
/// the windows that offer an ad show their paid layout only, and ShowVideo shows nothing.
/// </summary>
public class AppodealController : SSingleton<AppodealController>
{
    public enum AdAvailability
    {
        Available,
        NotLoaded
    }

    public event Action event_RewardedVideoFinished_Success;
    public event Action event_RewardedVideoFinished_Fail;

    public AdAvailability IsLivesAddAdAvailable()
    {
        return AdAvailability.NotLoaded;
    }

    public AdAvailability IsMovesAddAdAvailable()
    {
        return AdAvailability.NotLoaded;
    }

    /// <summary>
    /// Returns whether a video started; none can, so neither event is raised.
    /// </summary>
    public bool ShowVideo()
    {
        return false;
    }
}
