using System;
using System.Linq;
using Assets.Scripts.Platform;
using UnityEngine;

/// <summary>
/// The factory's picks whose classes need the profile, the windows and the welcome scene.
/// </summary>
public static partial class PlatformSpecificFactory
{
    private static IGoldPriceSetter goldPriceSetter;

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
        if (Application.isEditor)
            return new LaunchLevelGameStarter();
        return new GameStarter();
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

    /// <summary>
    /// Builds pay through the store's billing; the editor's DebugPayments, alone, grants packs for free.
    /// </summary>
    public static IPayments CreatePaymentSystem()
    {
        if (Application.isEditor)
            return new DebugPayments();
        return new MobilePayments();
    }

    /// <summary>
    /// Prices come from the store's product list on every platform; where there is no store, no
    /// pack has a price.
    /// </summary>
    public static IGoldPriceSetter GetGoldPriceSetter()
    {
        return goldPriceSetter ?? (goldPriceSetter = new MobileGoldPriceSetter());
    }

    public static bool IsPaymentSystemAvailable()
    {
        return SSingleton<PaymentsMaker>.I.IsAvailable;
    }

    /// <summary>
    /// The game's page in the platform's store, by the app's bundle identifier.
    /// </summary>
    public static string GetStoreURL()
    {
        if (IsIPhone)
            return "itms-apps://itunes.apple.com/app/" + Application.bundleIdentifier;
        return "market://details?id=" + Application.bundleIdentifier;
    }

    /// <summary>
    /// Where a rating is written: the App Store's review page, Google Play's store page.
    /// </summary>
    public static string GetRateAppURL()
    {
        if (IsIPhone)
            return GetStoreURL() + "?action=write-review";
        return GetStoreURL();
    }

    public static PopupType GetSettingsWindowType()
    {
        return PopupType.SettingsWindow;
    }

    /// <summary>
    /// Opens InviteFriendsWindow with the player's Facebook friends who do not play yet; the friends
    /// picked there are sent the Facebook request. With no social network there is no one to invite.
    /// </summary>
    public static void InviteButtonAction()
    {
        if ((IsAndroid || IsIPhone) && SSingleton<FacebookController>.I.IsFbLoggedIn)
        {
            Action<FB_Result> onLoaded = null;
            onLoaded = result =>
            {
                SPFacebook.OnInvitableFriendsDataLoadCompleteAction -= onLoaded;
                var data = new InviteFriendsWindow.Data
                {
                    Friends = SPFacebook.Instance.InvitableFriendsList.Select(friend => new FBUser { Id = friend.Id, Name = friend.Name }).ToList(),
                    InviteAction = ids => SPFacebook.Instance.AppRequest(
                        Localization.Value("invite_friends.fb_message"),
                        ids.ToArray(),
                        null,
                        null,
                        null,
                        string.Empty,
                        Localization.Value("invite_friends.fb_title"))
                };
                SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.InviteFriendsWindow, WindowController.CurrentWindowType, data, BaseWindow.BUTTON_ACTION_DELAY);
            };
            SPFacebook.OnInvitableFriendsDataLoadCompleteAction += onLoaded;
            SPFacebook.Instance.LoadInvitableFriendsInfo();
            return;
        }
        new EmptyFriendsInviter().ShowInviteFriendsDialog();
    }

    /// <summary>
    /// Whether the game service (Google Play Games) has the player signed in.
    /// </summary>
    public static bool GetGameServiceIsConnected()
    {
        return GooglePlayConnection.IsConnected;
    }

    public static void GameServiceShowAchievements()
    {
        GooglePlayManager.Instance.ShowAchievementsUI();
    }
}
