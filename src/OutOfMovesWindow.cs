/*
 * Shows the out-of-moves dialog, which offers extra moves for gold or for a rewarded video, or
 * ends the level. InitializeView takes a GameOverReason, or reuses the one stored in a field. It
 * fills in the price, header, description and matching icon, then shows the paid layout and
 * switches to the ad layout only if a ping succeeds and an ad is available. Paying goes through
 * AddMovesBoost: it checks gold, disables input and, once the gold panel has closed, calls
 * AddMoves to charge, activate the booster and close the window. ActivateRetryGame closes the
 * window and passes the stored reason to Board.GameOver.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//Окно диалога спрашивающее ножно ли увеличить количество ходов (мы должны знать что за предмет мы добавляем).
public class OutOfMovesWindow : BaseWindow
{
	public TextMeshProUGUI[] PriceLables;
	public TextMeshProUGUI DescriptionLable;
	public TextMeshProUGUI HeaderLabel;
	
    [SerializeField]
    private RectTransform descriptionContentRoot_Paid;
    [SerializeField]
    private RectTransform descriptionContentRoot_Not_Paid;

    [SerializeField]
    private RectTransform btns_Paid;
    [SerializeField]
    private RectTransform btns_Not_Paid;
    [SerializeField]
    private RectTransform btn_ad_available;
    [SerializeField]
    private TextMeshProUGUI description_ad;
    [SerializeField]
    private RectTransform descriptionContent;

    [SerializeField]
    private Transform gameOverReasonIconsRoot;

    /// <summary>
    /// Icons keyed by the names of the children under gameOverReasonIconsRoot;
    /// GameOverReason.IconName must match one of these names, or the lookup in InitializeView
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> gameOverReasonIcons = new Dictionary<string, GameObject>();

    /// <summary>
    /// Private token passed to SoundController as the sender, so that ActivateRetryGame can stop
    /// the show sound started in InitializeView.
    /// </summary>
    private object soundSender = new object();

    /// <summary>
    /// The last reason received. It lets a reopen with a missing param show the same data, and the
    /// buy and retry paths read it.
    /// </summary>
    private GameOverReason gameOverReason;

    private void Awake()
    {
        foreach(Transform child in gameOverReasonIconsRoot)
        {
            // Dictionary.Add throws on a repeated key, so each icon child needs a unique name.
            gameOverReasonIcons.Add(child.name, child.gameObject);
        }
    }

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
        GoldPanel.Show();
        SoundController.StopMusic(AudioClipName.game_theme, true);
        SoundController.PlaySound(soundSender, AudioClipName.no_moves_wnd_show);

        // The as cast gives null when param is absent or of another type; in that case the stored
        // reason is used, otherwise the new one replaces it.
        var gameOverReason = param as GameOverReason;

        if (gameOverReason == null)
        {
            gameOverReason = this.gameOverReason;
        }
        else
        {
            this.gameOverReason = gameOverReason;
        }

        PriceLables.Do(a => a.text = gameOverReason.BribeCost.ToString());
        // The labels receive localization keys rather than display text, and each label's Localize
        // component is reset after its key is written.
        DescriptionLable.text = gameOverReason.DescriptionLocalizeKey;
        DescriptionLable.GetComponent<Localize>().ResetLocalizationText();
        HeaderLabel.text = gameOverReason.HeaderLocalizeKey;
        HeaderLabel.GetComponent<Localize>().ResetLocalizationText();

        // All icons are hidden first so that only the one named by the current reason stays
        // visible.
        foreach (GameObject go in gameOverReasonIcons.Values)
        {
            go.SetActive(false);
        }
        gameOverReasonIcons[gameOverReason.IconName].SetActive(true);

        InitAdView();
    }

    private void InitAdView()
    {
        // The paid layout is applied first, so the window is usable while the check runs. It stays
        // in that layout if the ad was already watched on this board, the ping does not run its
        // action, or no ad is available.
        InitViewNoAvailableAd();

        if (Board.I.isAddMovesAdWatched)
            return;

        // The availability check runs only inside the ping's action; null is passed as the second
        // action, so nothing else switches the layout.
        RequestController.PingWithAction(() =>
        {
            var adAvailability = AppodealController.I.IsMovesAddAdAvailable();
            if (adAvailability == AppodealController.AdAvailability.Available)
            {
                InitViewHasAvailableAd();
            }
        },
        null);
    }

    private void InitViewNoAvailableAd()
    {
        // Moves the shared description block under the paid root; resetting scale and position
        // after reparenting keeps it at unit scale, centred on the new parent.
        descriptionContent.SetParent(descriptionContentRoot_Paid);
        descriptionContent.localScale = Vector3.one;
        descriptionContent.localPosition = Vector3.zero;

        btns_Paid.gameObject.SetActive(true);
        btns_Not_Paid.gameObject.SetActive(false);
        description_ad.gameObject.SetActive(false);
    }

    private void InitViewHasAvailableAd()
    {
        // Same reparenting as the paid layout, but under the ad root, with the ad buttons and ad
        // description shown.
        descriptionContent.SetParent(descriptionContentRoot_Not_Paid);
        descriptionContent.localScale = Vector3.one;
        descriptionContent.localPosition = Vector3.zero;

        btns_Paid.gameObject.SetActive(false);
        btns_Not_Paid.gameObject.SetActive(true);
        description_ad.gameObject.SetActive(true);
    }

	public override void Purge()
	{

	}

	public override void OnPhysicsEscapeButtonClicked()
	{
        // Escape behaves like the retry button and ends the level.
        ActivateRetryGame();
	}

    [UICallback]
    public void AddMovesBoost()
    {
        AddMovesBoost(false);
    }

    public void AddMovesBoost(bool byAd)
    {
        GoldPanel.Hide();
		SoundController.PlaySound(AudioClipName.btn_click_2);

        // The ad path skips the gold check because watching the video is the payment.
        if (!byAd)
        {
            var hardCost = this.gameOverReason.BribeCost;

            if (!PlayerProfile.EnoughGold(hardCost))
            {
				// With too little gold the shop window opens and this method returns, leaving this
				// window open and charging nothing.
				BuyGoldWindow.TryOpen(ShowedAs, GoldPanel.CloseTimeForWindows);
                return;
            }
        }

        // Input is disabled for the delayed grant that follows; AddMoves disables it again and
        // does not re-enable it here.
        EventSystemController.SetInputEnabled(false);

        // The first delegate delays the continuation by CloseTimeForWindows so the gold panel can
        // finish hiding; the third and fourth delegates both call AddMoves(byAd), so the grant
        // runs in either of those outcomes.
        InternetConnection.DoWithInternet(
            callback => DeferredRun.Run(GoldPanel.CloseTimeForWindows, callback),
            null,
            () =>
            {
                this.AddMoves(byAd);
			},
            () =>
            {
                this.AddMoves(byAd);
			},
            null,
            ShowedAs);
    }

    private void AddMoves()
    {
        AddMoves(false);
    }

    private void AddMoves(bool byAd)
    {
        // Game music, stopped in InitializeView, restarts half a second later.
        DeferredRun.Run(0.5f, PlayGameTheme);

        if (!byAd)
        {
            var hardCost = this.gameOverReason.BribeCost;

            int prev;
            int next;
            // Gold is charged only on the paid path; the prev and next balances go to
            // ReportGoldSpent.
            PlayerProfile.DecreaseGold(hardCost, out prev, out next);
            RequestController.PostPurchaseSave(this.gameOverReason.BribePurchaseType, hardCost);
            RequestController.ReportGoldSpent(this.gameOverReason.BribeBoosterType, prev, next, 0);
            SaveManager.SetAddMovesBought(true);
        }

        // The booster is activated on both the paid and the ad path.
        Board.Instance.ActivateBoost(gameOverReason.BribeBoosterType, false);
        EventSystemController.SetInputEnabled(false);
        // Booster buttons and bonus generators come back after the panel close time plus 0.4
        // seconds, which outlasts the window close.
        DeferredRun.Run(GoldPanel.CloseTimeForWindows + 0.4f,
            () =>
            {
                SceneGuiGame.Instance.ShowBoostersButtons();
                Board.I.SetBonusGeneratorsActive(true);
            });

        WindowController.I.CloseWindow();
    }

    [UICallback]
    public void ActivateRetryGame()
    {
        // The same sender token stops the sound started when the window opened.
        SoundController.StopSound(soundSender, AudioClipName.no_moves_wnd_show);
        SoundController.PlaySound(AudioClipName.btn_click);
        GoldPanel.Hide();
        EventSystemController.SetInputEnabled(false);
        // UI blockers go up at once; the window close and the game over wait until the gold panel
        // has hidden.
        SceneGuiGame.Instance.SetUIBlockersActive(true, true, true);
        DeferredRun.Run(GoldPanel.CloseTimeForWindows,
            () =>
            {
                WindowController.Instance.CloseWindow(null, BUTTON_ACTION_DELAY);
                Board.Instance.GameOver(this.gameOverReason);
            });
    }

    private void PlayGameTheme()
    {
        SoundController.PlayMusic(AudioClipName.game_theme, false, true);
    }

    [UICallback]
    public void ShowAd()
    {
        // The handlers are attached and input is disabled only when ShowVideo returns true;
        // otherwise nothing changes.
        if (AppodealController.I.ShowVideo())
        {
            AppodealController.I.event_RewardedVideoFinished_Success += AdShowed_Success;
            AppodealController.I.event_RewardedVideoFinished_Fail += AdShowed_Success;
            EventSystemController.SetInputEnabled(false);
        }
    }

    private void AdShowed_Success()
    {
        // Unsubscribing first keeps this handler from firing again for later videos.
        AppodealController.I.event_RewardedVideoFinished_Success -= AdShowed_Success;
        AppodealController.I.event_RewardedVideoFinished_Fail -= AdShowed_Success;
        EventSystemController.SetInputEnabled(true);
        AddMovesBoost(true);
        // Set after the grant so that InitAdView offers no more ads on this board.
        Board.I.isAddMovesAdWatched = true;
        PlayerProfile.Ad_AddMovesWatchedCount++;
    }
}
