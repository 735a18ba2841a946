using Assets.Scripts.Platform;
using Assets.Scripts.System;
using UnityEngine;

/// <summary>
/// Gives the project's platform-specific classes and settings, chosen by Application.platform:
/// Android, iPhone, or the editor.
/// </summary>
public static partial class PlatformSpecificFactory
{
    private static LocalizationsProvider localizationsProvider;
    private static AnalyticsReporter analyticsReporter;

    private static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    private static bool IsIPhone
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer; }
    }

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

    public static IEntrypointPreparer GetEntrypointPreparer()
    {
        return new DefaultEntrypointPreparer();
    }

    public static IConfig CreateConfig()
    {
        if (IsAndroid)
            return new AndroidConfig();
        if (IsIPhone)
            return new IOSConfig();
        return new EmptyConfig();
    }

    /// <summary>
    /// Builds keep gold, lives and boosters on the backend too; the editor keeps them on the
    /// device only.
    /// </summary>
    public static SyncResType GetSyncResType()
    {
        if (IsAndroid || IsIPhone)
            return SyncResType.Gold | SyncResType.Lives | SyncResType.Boosters;
        return 0;
    }

    public static AnalyticsReporter GetAnalyticsReporter()
    {
        if (analyticsReporter == null)
            analyticsReporter = IsAndroid || IsIPhone ? new MobileAnalyticsReporter() : new EmptyAnalyticsReporter();
        return analyticsReporter;
    }

    public static LocalizationsProvider GetLocalizationsProvider()
    {
        return localizationsProvider ?? (localizationsProvider = new EmptyLocalizationsProvider());
    }

    /// <summary>
    /// The editor never asks the backend for a newer client.
    /// </summary>
    public static bool IsVersionUpdaterEnabled()
    {
        return IsAndroid || IsIPhone;
    }

    public static string GetApiCallGetClientVersion()
    {
        return "/api/ClientVersion/Get" + GetPlatformName();
    }

    public static string GetApiCallGetClientVersionRequired()
    {
        return "/api/ClientVersion/GetRequired" + GetPlatformName();
    }

    public static string GetApiCallLoadLevels()
    {
        return "/api/Level/GetAll";
    }

    public static string GetApiCallLoadLocalizations()
    {
        return "/api/Localization/GetAll";
    }

    public static string GetApiCallVerifyPurchase()
    {
        return "/api/Purchase/Verify" + GetPlatformName();
    }

    /// <summary>
    /// Facebook logins are told apart by the platform whose app id masks the user id.
    /// </summary>
    public static string GetLoginFBMethodPostfix()
    {
        return GetPlatformName();
    }

    private static string GetPlatformName()
    {
        if (IsIPhone)
            return "IOS";
        return "Android";
    }

}
