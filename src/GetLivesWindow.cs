/*
 * Shows the lives popup. One page is picked from the unlimited-lives end date and the player's
 * energy, alongside refill timers, energy labels, hint texts and an optional rewarded-ad button.
 * InitializeView subscribes StuffUpdHandler to PlayerProfile.StuffUpd_Event and Purge removes it,
 * so each profile update while the window is open re-runs SetUpTimers, UpdateEnergyLabels and
 * SetPages. Buying lives checks gold first and opens the gold shop when it is short; otherwise
 * RefillLives runs through InternetConnection.DoWithInternet. A watched ad adds one life and then
 * re-checks whether the ad button may show again.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GetLivesWindow : BaseWindow
{
    [SerializeField] private GameObject _page0;
    [SerializeField] private GameObject _pageGreater0;
    [SerializeField] private GameObject _pageMax;
    [SerializeField] private GameObject _pageUnlimited;
    [SerializeField] private TextMeshProUGUI[] TimeLabels;
    [SerializeField] private TextMeshProUGUI[] EnergyLabels;
    [SerializeField] private TextMeshProUGUI PriceLabel;
    [SerializeField] private TimerUI[] TimeBars;
    [SerializeField] private TimerUI UnlimitedLivesTimeBar;
    [SerializeField] private Localize[] _hintLocalizers;
    [SerializeField] private DependentLoginButton[] _dependentLoginButtons;
    [SerializeField] private RectTransform showAdBtn;
    /// <summary>
    /// Lets only the first buy tap go through; it is cleared only in InitializeView, so it resets
    /// each time the window is opened.
    /// </summary>
    private bool onBuyLivesClicked;

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        SoundController.PlaySound(AudioClipName.msg_wnd_open);    

        // RefillLives also removes this handler before raising energy, so a purchase does not
        // re-run SetPages on the closing window.
        PlayerProfile.StuffUpd_Event += StuffUpdHandler;
        UpdateEnergyLabels();
        SetUpTimers();
        SetPages();

        onBuyLivesClicked = false;

        // Logged-in or saved players are told to ask friends and others to log in; OnFriendsClick
        // makes the same split.
        for (int i = 0; i < _hintLocalizers.Length; i++)
        {
            var localizer = _hintLocalizers[i];
            localizer.ResetLocalizationText(AuthProvider.IsLoggedInOrSaved ? "no_more_lives.hint_ask" : "no_more_lives.hint_login");
        }

        for (int i = 0; i < _dependentLoginButtons.Length; i++)
        {
            var button = _dependentLoginButtons[i];
            button.SetState("no_more_lives.button_ask", "no_more_lives.button_login");
        }

        InitView_Ad();
    }

    void InitView_Ad()
    {
        // Hidden until the ping callback decides. It is shown only when an ad is available, energy
        // is not full and unlimited lives are off, and only if its parent is active in the
        // hierarchy, that is, the page holding it is visible.
        showAdBtn.gameObject.SetActive(false);
        RequestController.PingWithAction( () => {
            AppodealController.AdAvailability availability = SSingleton<AppodealController>.I.IsLivesAddAdAvailable();
            if(availability == AppodealController.AdAvailability.Available && !PlayerProfile.EnergyIsFull && !PlayerProfile.UnlimitedEnergy )
            {
                if(showAdBtn.parent.gameObject.activeInHierarchy)
                    showAdBtn.gameObject.SetActive(true);
            }
            else
            {
                showAdBtn.gameObject.SetActive(false);  
            }
        } );
    }

    private void UpdateEnergyLabels()
    {
        foreach (var label in EnergyLabels)
            label.text = PlayerProfile.Energy.ToString();
    }

    private void SetUpTimers()
    {
        for (int i = 0; i < TimeBars.Length; i++)
        {
			// HeartRespTime is multiplied by 60 before being passed with GoneTime in seconds; for
			// example, 30 becomes 1800.
			TimeBars[i].SetTimer(SSingleton<DynamicVariables>.Instance.HeartRespTime * 60, SingleScript<ResourcesManager>.Instance.GoneTime.TotalSeconds, "no_more_lives.text_");
			TimeBars[i].SetTickSound(AudioClipName.blocker_timer);
        }

        var unlimitedLivesEndDate = SaveManager.GetUnlimitedLivesEndDate();
        // The unlimited bar is set only while the end date is still in the future; otherwise it is
        // left as it was.
        if (unlimitedLivesEndDate > DateTime.UtcNow)
        {
            UnlimitedLivesTimeBar.SetTimer(DateTime.UtcNow, unlimitedLivesEndDate, "no_more_lives.text_");
			UnlimitedLivesTimeBar.SetTickSound(AudioClipName.blocker_timer);
		}
    }

    public override void Purge()
    {
        SoundController.PlaySound(AudioClipName.msg_wnd_close); 

        PlayerProfile.StuffUpd_Event -= StuffUpdHandler;
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        OnExitClick(false);
    }

    public void OnBuyLivesClick()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);
        // Input is turned off on every tap, repeated ones included; the flag below lets only the
        // first tap continue.
        SetInputActive(false);
        if (onBuyLivesClicked) return;
        onBuyLivesClicked = true;

        GoldPanel.Hide();
        // When gold is short, the gold shop opens from this window and the method stops with the
        // flag still set, so later buy taps in this window do nothing.
        if (PlayerProfile.EnoughGold(SSingleton<DynamicVariables>.Instance.HeartPrice) == false)
        {
            BuyGoldWindow.TryOpen(ShowedAs, GoldPanel.CloseTimeForWindows);
            return;
        }

        // The first delegate defers its callback by the gold panel's close time. The other two
        // delegates either close this window in sequence and then refill, or refill directly, as
        // DoWithInternet chooses.
        InternetConnection.DoWithInternet(callback => {

            DeferredRun.Run(GoldPanel.CloseTimeForWindows, callback);

        }, null, () => {

            SSingleton<WindowController>.I.CloseWindowInSequence(null, null, 0f);
            RefillLives();

        }, RefillLives, null, ShowedAs, true);
    }

    private void RefillLives()
    {
        PlayerProfile.StuffUpd_Event -= StuffUpdHandler;                    // 1.вырубаем обработчик обновления сердец (иначе оно будет вызвано методом увеличения энергии - а SetPages нам сейчас не нужен).
        // Adds exactly the missing amount so energy lands on HeartsMax; for example, a maximum of
        // 5 with 2 left adds 3.
        PlayerProfile.IncreaseEnergy(SSingleton<DynamicVariables>.Instance.HeartsMax - PlayerProfile.Energy);   // 2.повышаем энергию игрока
        
        int beforePurchaise, afterPurchaise;
        // DecreaseGold returns the balances before and after, which feed the gold-spent report
        // below.
        PlayerProfile.DecreaseGold(SSingleton<DynamicVariables>.Instance.HeartPrice, out beforePurchaise, out afterPurchaise);  // 3.списываем с игрока стоимость покупки  
        RequestController.PostPurchaseSave(PurchaseType.RefillLives, SSingleton<DynamicVariables>.Instance.HeartPrice);
        RequestController.ReportGoldSpent(BoosterType.RefillLives, beforePurchaise, afterPurchaise, 0);    

        GoldPanel.Hide();
    }


    public void OnFriendsClick()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);

        // Both branches hide the gold panel. A player who is not logged in gets the connection
        // window chained to this one. A logged-in player gets the ask-friends window with a new
        // LivesAskers, returning to GetLivesWindow.
        if (AuthProvider.IsLoggedInOrSaved == false)
        {
            GoldPanel.Hide();

            // Попросить сделать вход в аккаунт
            SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.SocialNetworkConnectionWindow, ShowedAs, null, GoldPanel.CloseTimeForWindows);
            return;
        }
        else
        {
            GoldPanel.Hide();

            // Аскаем друзей
            SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.AskFriendsWindow, PopupType.GetLivesWindow, new LivesAskers(), GoldPanel.CloseTimeForWindows);
            return;
        }
    }




    /// <summary>
    /// Parameterless overload for the UI button, which plays the click sound; the escape key calls
    /// the overload with false.
    /// </summary>
    public void OnExitClick()
    {
        OnExitClick(true);
    }

    public void OnExitClick(bool withSound)
    {
        if (withSound) SoundController.PlaySound(AudioClipName.btn_click);
        GoldPanel.Hide();
        SSingleton<WindowController>.Instance.CloseWindow(null, GoldPanel.CloseTimeForWindows);
    }


    /// <summary>
    /// While unlimited lives run, only the unlimited page shows. Otherwise the three energy pages
    /// follow NoEnergy, partial energy and EnergyIsFull, and the gold panel with the heart price
    /// appears only on the no-energy page.
    /// </summary>
    void SetPages()
    {
        var unlimitedLivesEndDate = SaveManager.GetUnlimitedLivesEndDate();
        if (unlimitedLivesEndDate > DateTime.UtcNow)
        {
            _page0.SetActive(false);
            _pageGreater0.SetActive(false);
            _pageMax.SetActive(false);
            _pageUnlimited.SetActive(true);
            GoldPanel.Hide();
        }
        else
        {
            _pageUnlimited.SetActive(false);
            _page0.SetActive(PlayerProfile.NoEnergy);
            _pageGreater0.SetActive(PlayerProfile.Energy > 0 && !PlayerProfile.EnergyIsFull);
            _pageMax.SetActive(PlayerProfile.EnergyIsFull);
            if(PlayerProfile.NoEnergy)
            {
                PriceLabel.text = SSingleton<DynamicVariables>.Instance.HeartPrice.ToString();
                GoldPanel.Show();
            }
            else
            {
                GoldPanel.Hide();
            }
        }
    }

    void StuffUpdHandler()
    {
        SetUpTimers();
        UpdateEnergyLabels();
        SetPages();
    }

    [UICallback]
    public void ShowAd()
    {
        // Handlers are attached and input disabled only when ShowVideo reports that a video
        // started; AdShowed_Success turns input back on.
        if(SSingleton<AppodealController>.I.ShowVideo())
        {
            EventSystemController.SetInputEnabled(false);

            SSingleton<AppodealController>.I.event_RewardedVideoFinished_Success += AdShowed_Success;
            SSingleton<AppodealController>.I.event_RewardedVideoFinished_Fail += AdShowed_Success; // In Appodeal API callbacks for Showed && Failed are ambiguous! In some cases Failed is called after Showed is done
        }
    }

    /// <summary>
    /// Both handlers are detached first, so a reward is granted once even when both events fire for
    /// one video. It then restores input, counts the watch, adds one life and re-checks the ad
    /// button.
    /// </summary>
    void AdShowed_Success()
    {
        SSingleton<AppodealController>.I.event_RewardedVideoFinished_Success -= AdShowed_Success;
        SSingleton<AppodealController>.I.event_RewardedVideoFinished_Fail -= AdShowed_Success;

        EventSystemController.SetInputEnabled(true);

        PlayerProfile.Ad_AddLivesWatchedCount++;
        PlayerProfile.IncreaseEnergy(1);

        InitView_Ad();
    }
}
