using UnityEngine;

/// <summary>
/// The factory's picks whose classes need the profile, the windows and the welcome scene.
/// </summary>
public static partial class PlatformSpecificFactory
{
    public static IEntrypointLoadedEventHandler GetEntrypointLoadedEventHandler()
    {
        if (IsAndroid)
            return new AndroidEntrypointLoadedEventHandler();
        return new DefaultEntrypointLoadedEventHandler();
    }

    /// <summary>
    /// Phones schedule local notifications; the editor has none.
    /// </summary>
    public static INotificationController CreateNotificationController()
    {
        if (IsAndroid || IsIPhone)
            return SSingleton<MobileNotificationController>.I;
        return new EmptyNotificationController();
    }

    /// <summary>
    /// The editor may start a chosen level (LaunchLevelGameStarter); builds start as players do.
    /// </summary>
    public static GameStarter GetGameStarter()
    {
        if (IsAndroid || IsIPhone)
            return new GameStarter();
        return new LaunchLevelGameStarter();
    }

    public static ITokenSource CreateTicketSource()
    {
        if (IsAndroid)
            return new GPTokenSource();
        if (IsIPhone)
            return new IOSTokenSource();
        return new EmptyTokenSource();
    }

    public static AuthProvider.MarketPlatformType GetMarketPlatform()
    {
        if (IsAndroid)
            return AuthProvider.MarketPlatformType.GP;
        if (IsIPhone)
            return AuthProvider.MarketPlatformType.IOS;
        return AuthProvider.MarketPlatformType.NULL;
    }

    public static IGetAsyncCall CreateGetAsyncCall()
    {
        return WebGetAsyncCall.Init();
    }

    public static IPostAsyncCall CreatePostAsyncCall()
    {
        return StandalonePostAsyncCall.Init();
    }

    public static ExternalAsynchCall CreateExternalAsynchCall()
    {
        return new ExternalAsynchCall();
    }

    public static IAudioClipsProvider GetAudioClipsProvider()
    {
        return new ResourcesAudioClipsProvider();
    }
}
