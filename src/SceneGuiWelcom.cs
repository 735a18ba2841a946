/*
 * Runs the welcome screen. Awake disables UI input, hides the button panel, raises
 * WelcomeSceneLoaded and fades the loader overlay when arriving from another scene. Start
 * subscribes to the SPFacebook init and auth events, the FacebookController logout event and the
 * escape button, then sets the login button label. On a cold start, where PrevScene is None, it
 * preloads windows before dismissing the progress screen. Once ProgressScreen reports the game
 * loaded, the buttons appear and input returns after 0.1 s.
 */
using System;
using Assets.Scripts.System;
using UnityEngine;

public class SceneGuiWelcom : SceneGui<SceneGuiWelcom>
{
    private ISceneLoadAffecter[] mAffecters;

    [SerializeField]
    private Localize _facebookButtonLocalize;

	[SerializeField]
    private GameObject buttonsRoot;

    public static event Action WelcomeSceneLoaded;

    /// <summary>
    /// Reads activeSelf, so a hidden parent object is not taken into account.
    /// </summary>
    public bool ButtonsIsActive
    {
        get { return buttonsRoot.activeSelf; }
        set { buttonsRoot.SetActive(value); }
    }
    

    /// <summary>
    /// Removes the handlers attached in Start, so the static events do not keep calling into a
    /// destroyed scene object.
    /// </summary>
    protected override void OnDestroy()
	{
        base.OnDestroy();
        if (SingleScript<InputController>.Instance != null)
        {
            SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked -= OnPhysicsMenuButtonClicked;
        }
        if (SPFacebook.instance != null)
        {
            SPFacebook.OnInitCompleteAction -= OnFacebookInited;
            SPFacebook.OnAuthCompleteAction -= OnFacebookAuthed;
            FacebookController.I.OnLogOutEvent -= OnFacebookLogouted;
        }
    }

    void Awake()
    {
        // Waits for the EventSystemController to exist before switching input off, because it may
        // not have been created yet during Awake.
        DeferredRun.Run(() => SingleScript<EventSystemController>.Exists, () => EventSystemController.SetInputEnabled(false));
        InitInstance(false);
        buttonsRoot.SetActive(false);
        if (WelcomeSceneLoaded != null)
        {
            WelcomeSceneLoaded();
        }
        // Only a transition from another scene fades the loader overlay; a cold start keeps the
        // progress screen instead.
        if (SceneLoader.PrevScene != Scenes.None)
        {
            SingleScript<SceneLoader>.I.HideThroughAlpha();
        }
        MapManager.SetParameters(false, false, false);
    }


    void Start()
    {
        PlatformSpecificFactory.CreateExternalAsynchCall().Execute("ShowCanvasAfterLoading");
        SetState();
        fInitOnStartApp();
        SPFacebook.OnInitCompleteAction += OnFacebookInited;
        SPFacebook.OnAuthCompleteAction += OnFacebookAuthed;
        FacebookController.I.OnLogOutEvent += OnFacebookLogouted;
        SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked += OnPhysicsMenuButtonClicked;
        // Waits until the progress screen reports the game loaded, then shows the buttons and
        // sends the load statistics.
        RunDeferred(() => ProgressScreen.IsGameLoaded(), () => fInitOnSceneLoaded());
        if (GoogleAnalyticsV4.instance != null)
        {
            string markedId = PlatformSpecificFactory.GetMarketPlatform().ToString();
            // A social-login user with id 42 yields "FB_42"; anyone else gets the market platform
            // name as the prefix.
            string userId = (FacebookController.PlayerPrefsIsFbUser ? "FB_" : markedId + "_") + PlayerProfile.PlayerPrefsUserId;
            GoogleAnalyticsV4.instance.LogEvent("Game Launch", "Game Launch", "User Id: " + userId, 1);
        }
    }

    private void fInitOnSceneLoaded()
    {
        EntrypointLoader.I.UnlockOrientation();
        buttonsRoot.SetActive(true);
        if (SceneLoader.PrevScene == Scenes.None)
        {
            // The push-notification source takes precedence; the local-notification source is
            // reported only when it is null or empty.
            if (!String.IsNullOrEmpty(Entrypoint.PushNotificationLoadedBy))
            {
                RequestController.PostStatisticsLog(new GameLoadedEventModel(Entrypoint.LoadingTime, Entrypoint.PushNotificationLoadedBy), AnalyticsReportType.BasicEvent);
            }
            else
            {
                RequestController.PostStatisticsLog(new GameLoadedEventModel(Entrypoint.LoadingTime, Entrypoint.LocalNotificationLoadedBy), AnalyticsReportType.BasicEvent);
            }
            QuestsManager.I.Init();
        }
        // Re-enables input 0.1 s later, undoing the disable done in Awake.
        DeferredRun.Run(0.1f, () => EventSystemController.SetInputEnabled(true));
    }

    private void fInitOnStartApp()
    {
        if (SceneLoader.PrevScene == Scenes.None)
        {
            // Waits in two stages: first for the window container, then until the preload popups
            // are loaded and no UI bundle clients remain. It then waits one more frame before
            // hiding the progress screen.
            DeferredRun.Run(() => SingleScript<WindowsContainer>.Exists, () =>
            {
                WindowController.I.PreloadAllWindows();
                DeferredRun.Run(() => WindowController.I.preloadAnywayPopupsLoaded && WindowController.I.uiBundleClientsCount == 0, () =>
                {
                    RunNextFrame(() => HideProgressScreen());
                });
            });

            // The session counter, notification refresh and sales data run once per app launch,
            // not on returns from other scenes.
            NotificationController.Instance.RefreshLocalNotification(LocalNotificationType.ComeBack);
            SaveManager.AddSessionNum();
            SalesInfo.Init();
            SalesInfo.TryGetImages();
        }
    }

    private void HideProgressScreen()
    {
        const ProgressBar.ProgressFillingSpeed progressFillingSpeed = ProgressBar.ProgressFillingSpeed.Fast;
        // Shader warm-up waits for the progress screen to close; PreloadShaders unsubscribes
        // itself, so it runs once for each subscription.
        ProgressScreen.event_screenClosed += PreloadShaders;
        ProgressScreen.GameLoaded(progressFillingSpeed);
        buttonsRoot.SetActive(true);
    }

    private void PreloadShaders()
    {
        DeferredRun.Run(0.1f, () => 
        { 
            ShaderVariantCollection svc = Resources.Load("ShadersCollection_Android") as ShaderVariantCollection; 
            svc.WarmUp(); 
        });
        ProgressScreen.event_screenClosed -= PreloadShaders;
    }       

    private void OnPhysicsMenuButtonClicked()
    {
        // Escape opens the exit confirmation only when no other UI window is active.
        if (!WindowController.Instance.IsActiveUI)
        {
            WindowController.Instance.OpenWindow(PopupType.ApplicationExitWindow, null, 0.1f);
        }
    }

    public void OnPlayClick()
    {
        // Taps are ignored while the social controller is blocked by progress.
        if (!FacebookController.Instance.IsBlockedByProgress)
        {            
            if (Entrypoint.FirstLaunch)
            {
                RequestController.PostStatisticsLog(new ButtonPressedEvent(ButtonNames.Play_Welcome.ToString()), AnalyticsReportType.BasicEvent);
            }
            SoundController.PlaySound(AudioClipName.btn_click_2);
            EventSystemController.SetInputEnabled(false);
            if (!FacebookController.Instance.IsBlockedByProgress)
            {
                // The guest prompt appears once. After it is marked as opened, later taps start
                // the game directly, even without a login.
                if (FacebookController.I.IsLoggedInOrSaved || SaveManager.GetGuestWindowWasOpened())
                {
                    PlatformSpecificFactory.GetGameStarter().StartGame();
                }
                else
                {
                    SaveManager.SetGuestWindowOpened();
                    WindowController.Instance.OpenWindow(PopupType.GuestWindow, null, 0.1f);
                }
            }
        }
    }

    public void OnFacebookClick()
    {
        if (!FacebookController.Instance.IsBlockedByProgress)
        {            
            if (Entrypoint.FirstLaunch)
            {
                RequestController.PostStatisticsLog(new ButtonPressedEvent(ButtonNames.Login_Welcome.ToString()), AnalyticsReportType.BasicEvent);
            }
            SoundController.PlaySound(AudioClipName.btn_click_2);
            WindowController.Instance.OpenWindow(PopupType.SocialNetworkConnectionWindow, null, 0.1f);
        }
    }

    /// <summary>
    /// Picks the button label from the login state. It runs at start and after social init or auth
    /// completes, while logout sets the logged-out label directly.
    /// </summary>
    private void SetState()
    {
        if (FacebookController.I.IsLoggedInOrSaved)
        {
            SetLoggedIn();
        }
        else
        {
            SetLoggedOut();
        }
    }

    private void OnFacebookInited()
    {
        SetState();
    }

    private void OnFacebookAuthed(FB_Result result)
    {
        SetState();
    }

    private void OnFacebookLogouted()
    {
        SetLoggedOut();
    }

    private void SetLoggedIn()
    {
        _facebookButtonLocalize.ResetLocalizationText("main_screen.button_log_out");
    }

    private void SetLoggedOut()
    {
        _facebookButtonLocalize.ResetLocalizationText("main_screen.button_connect");
    }
}
