/*
 * Runs the daily-bonus fortune wheel. On open it initializes the bonus manager, the gold labels
 * and the rotator, and half a second later it picks a random pack and starts the spin. The twist
 * button stops the wheel on that pack's sector. The stop callback then grants the bonus and either
 * opens or refreshes the jackpot content window, or shows an in-window reward panel. Pressing the
 * same button again closes the window after the panel's disappear animation. A rewarded ad grants
 * the pack again and sets the static AdSeen flag, which doubles the shown amounts.
 */
using UnityEngine;
using TMPro;
using System;

public class FortuneWheelWindow : BaseWindow
{
    private const string GET_REWARD_KEY = "fortune_wheel.get_reward";
    private const string STOP_ROLLING_KEY = "fortune_wheel.stop_wheel";

    /// <summary>
    /// One label per day of the streak. On open, every label before the last counted day is lit;
    /// ShowRewards lights that last one.
    /// </summary>
    [SerializeField][Space]
    private FWDayLabel[] sequenceDayLabels;
    [SerializeField]
    private FWRotator wheelRotator;
    [SerializeField]
    private Localize twistButton;

    [SerializeField][Space]
    private Animator infoButtonAnimator;

    [SerializeField][Space]
    private TextMeshProUGUI gold1Count;
    [SerializeField]
    private TextMeshProUGUI gold3Count;

    [SerializeField][Space]
    private GameObject rewardContent;
    [SerializeField]
    private RectTransform alphaForReward;
    [SerializeField]
    private Localize rewardDescription;
    [Space]
    [SerializeField]
    private RewardItem[] rewardItems;
    [SerializeField]
    private TextMeshProUGUI rewardValueText;
    [SerializeField]
    private TextMeshProUGUI rewardMeasuretext;

    /// <summary>
    /// This animator and the canvas transform are cached in InitializeView, after the reward panel
    /// is hidden.
    /// </summary>
    private Animator rewardcontentAnimator;
    private RectTransform canvasRectTransform;
    /// <summary>
    /// Stays false until ShowRewards runs. It switches TwistButton from stopping the wheel to
    /// closing the window.
    /// </summary>
    private bool rewardShown;

    /// <summary>
    /// SpinTheWheel chooses this pack before the rotation starts. The stop sector, the bonus
    /// granted and the content displayed all read it.
    /// </summary>
    private DailyBonusPackType bonusPack;

    [SerializeField]
    private RectTransform showAdBtn;
    /// <summary>
    /// Static so that FortuneWheelContentWindow can read it when multiplying jackpot amounts. It is
    /// reset to false on each open.
    /// </summary>
    public static bool AdSeen = false;
    

    /// <summary>
    /// Indexed by GetPackIndex(bonusPack) in InitRewardContent, so the order of the entries must
    /// match the manager's pack indices.
    /// </summary>
    private readonly string[] REWARDS_KEYS = new string[]
    {
        "fortune_wheel.reward.butterfly",
        "fortune_wheel.reward.color_bomb",
        "fortune_wheel.reward.lollipop",
        "fortune_wheel.reward.gold3",
        "fortune_wheel.reward.universal_bomb",
        "fortune_wheel.reward.lollipopx",
        "fortune_wheel.reward.gold1",
        string.Empty
    };

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        SoundController.PlaySound(AudioClipName.msg_wnd_open);

        // Purge removes both handlers, so they don't pile up across repeated opens.
        ScreenController.ResolutionChanged_Event += OnResolutionChanged;
        wheelRotator.OnNewSectorEnter += NewSectorEnterSound;

        DailyBonusManager.instance.Init();
        InitLabels();
        wheelRotator.Init();

        rewardContent.SetActive(false);
        canvasRectTransform = transform.parent.GetComponent<RectTransform>();
        rewardcontentAnimator = rewardContent.GetComponent<Animator>();

        int daysInSequence = DailyBonusManager.instance.DaySequenceLength;
        for (int i = 0; i < sequenceDayLabels.Length; i++)
        {
            // Example: a sequence length of 3 lights labels 0 and 1. Label 2, at index length
            // minus 1, is lit later in ShowRewards.
            SetDayInSequenceActive(i, i < daysInSequence - 1);
        }

        // The button starts in its stop-the-wheel text. InitRewardContent switches it to the
        // get-reward text.
        twistButton.ResetLocalizationText(STOP_ROLLING_KEY);

        RunDeferred(0.5f, SpinTheWheel);

        AdSeen = false;
        rewardShown = false;

        
    }

    private void InitView_Ad()
    {
        showAdBtn.gameObject.SetActive(false);
        // The button stays hidden until the ping action runs. It is shown only if the moves ad is
        // available and no ad has been seen yet this open.
        RequestController.PingWithAction(() =>
        {
            AppodealController.AdAvailability adAvailability = AppodealController.instance.IsMovesAddAdAvailable();
            if (adAvailability != AppodealController.AdAvailability.Available || AdSeen)
            {
                showAdBtn.gameObject.SetActive(false);
            }
            else
            {
                showAdBtn.gameObject.SetActive(true);
            }
        });
    }

    public override void Purge()
    {
        wheelRotator.OnNewSectorEnter -= NewSectorEnterSound;
        ScreenController.ResolutionChanged_Event -= OnResolutionChanged;
        SoundController.PlaySound(AudioClipName.msg_wnd_close);
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
    }

    [UICallback]
    public void InfoButton()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        // While the wheel is slowing to a stop, the info popup cannot be opened.
        if (!wheelRotator.IsStopping)
        {
            instance.OpenWindowInSequence(PopupType.FortuneWheelContentWindow, ShowedAs, null, BUTTON_ACTION_DELAY);
        }
    }

    [UICallback]
    public void TwistButton()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        if (!rewardShown)
        {
            // Input stays off until ShowRewards turns it back on, so the button cannot start a
            // second stop.
            EventSystemController.SetInputEnabled(false);
            // The rotator gets the sector index of the pack chosen before the spin, so the outcome
            // is fixed before the wheel stops.
            wheelRotator.StopRotation(DailyBonusManager.instance.GetPackIndex(bonusPack), ShowRewards);
        }
        else
        {
            rewardcontentAnimator.SetBool("Closing", true);
            // The close is delayed by the length of the "reward_disappear" clip, so the panel's
            // closing animation can play first.
            instance.CloseWindow(null, rewardcontentAnimator.GetAnimationClipLength("reward_disappear"));
        }
    }

    [UICallback]
    public void ExitButton()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        
        // Closing is ignored while the wheel is rolling.
        if (!wheelRotator.IsRolling)
        {
            instance.CloseWindow();
        }
        
    }

    private void InitLabels()
    {
        gold3Count.text = DailyBonusManager.instance.GetPackByType(DailyBonusPackType.Gold3).Gold.ToString();
        gold1Count.text = DailyBonusManager.instance.GetPackByType(DailyBonusPackType.Gold1).Gold.ToString();
    }

    private void SetDayInSequenceActive(int index, bool value)
    {
        sequenceDayLabels[index].Init(value);
    }

    private void SpinTheWheel()
    {
        bonusPack = DailyBonusManager.instance.GetRandomPack();
        wheelRotator.StartRotation();

    }

    private void ShowRewards()
    {
        SoundController.PlaySound(AudioClipName.prize);
        EventSystemController.SetInputEnabled(true);
        rewardShown = true;

        // Lights the last day label, the one left off in InitializeView.
        SetDayInSequenceActive(DailyBonusManager.instance.DaySequenceLength - 1, true);

        GetReward();
        ShowRewardWindow();
    }

    private void ShowRewardWindow()
    {
        InitView_Ad();
        // A jackpot goes to the separate content window. If that window is already current, for
        // example opened through the info button, its amounts are refreshed in place instead of
        // opening another.
        if (bonusPack == DailyBonusPackType.Jackpot)
        {
            DailyBonusPack jackpotPack = DailyBonusManager.instance.GetPackByType(bonusPack);

            if (WindowController.CurrentWindowType == PopupType.FortuneWheelContentWindow)
            {
                FortuneWheelContentWindow.runtime.UpdateRewardWindow(jackpotPack);
            }
            else
            {
                instance.OpenWindow(PopupType.FortuneWheelContentWindow, jackpotPack, BUTTON_ACTION_DELAY);
            }

            // When the ad button is visible, it is moved under the content window's adBtnParent
            // and given unit scale and zero local position.
            if (showAdBtn.gameObject.activeSelf)
            {
                showAdBtn.SetParent(FortuneWheelContentWindow.runtime.adBtnParent);
                showAdBtn.localScale = Vector3.one;
                showAdBtn.localPosition = Vector3.zero;
            }
        }
        else
        {
            InitRewardContent();
        }
    }

    private void InitRewardContent()
    {
        int type = DailyBonusManager.instance.GetPackIndex(bonusPack);

        twistButton.ResetLocalizationText(GET_REWARD_KEY);
        rewardDescription.ResetLocalizationText(REWARDS_KEYS[type]);

        rewardContent.SetActive(true);

        for (int i = 0; i < rewardItems.Length; i++)
        {
            rewardItems[i].SetActive(bonusPack == rewardItems[i].type);
        }

        int val = DailyBonusManager.instance.GetValueFromPack(bonusPack);
        if (AdSeen)
        {
            val *= 2;
        }
        
        rewardValueText.text = val.ToString();
        // The number is hidden when the value is 1, except for Gold1, where it is always shown.
        // With AdSeen, a value of 1 becomes 2 and is shown.
        rewardValueText.gameObject.SetActive(val != 1 || bonusPack == DailyBonusPackType.Gold1);

        SetBackSize();
    }

    private void SetBackSize()
    {
        // The scale is reset first so that lossyScale reflects only the parents' scaling. The next
        // line divides that out and multiplies by the canvas scale: a parent lossy scale of 0.5
        // with a canvas scale of 1 gives a local scale of 2.
        alphaForReward.transform.localScale = Vector3.one;

        alphaForReward.transform.localScale = new Vector3(1f / alphaForReward.transform.lossyScale.x * canvasRectTransform.localScale.x
            , 1f / alphaForReward.transform.lossyScale.y * canvasRectTransform.localScale.y
            , 1f);

        // Sizes the backdrop to the canvas rect's width and height.
        alphaForReward.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, canvasRectTransform.rect.width);
        alphaForReward.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, canvasRectTransform.rect.height);
    }

    /// <summary>
    /// An inspector-set link between a pack type and the object that shows it. InitRewardContent
    /// activates only the items whose type matches the chosen pack.
    /// </summary>
    [Serializable]
    public class RewardItem
    {
        public string Name;
        public DailyBonusPackType type;
        public GameObject gObject;

        public void SetActive(bool value)
        {
            gObject.SetActive(value);
        }
    }

    private void GetReward()
    {
        DailyBonusManager.instance.GiveDailyBonus(bonusPack);
    }

    [UICallback]
    public void ShowAd()
    {
        if (AppodealController.instance.ShowVideo())
        {
            // Success and failure go to the same handler, so either outcome grants the pack again,
            // sets AdSeen and redraws the reward.
            AppodealController.instance.event_RewardedVideoFinished_Success += AdShowed_Success;
            AppodealController.instance.event_RewardedVideoFinished_Fail += AdShowed_Success;
            EventSystemController.SetInputEnabled(false);
        }
    }

    private void AdShowed_Success()
    {
        // Both subscriptions are removed first, so later video results don't call this handler
        // again.
        AppodealController.instance.event_RewardedVideoFinished_Success -= AdShowed_Success;
        AppodealController.instance.event_RewardedVideoFinished_Fail -= AdShowed_Success;
        EventSystemController.SetInputEnabled(true);
        DailyBonusManager.instance.GiveDailyBonus(bonusPack);
        AdSeen = true;
        ShowRewardWindow();
    }

    private void OnResolutionChanged()
    {
        // SetBackSize runs on the next frame rather than inside the resolution event.
        DeferredRun.RunNextFrame_s(SetBackSize);
    }
    private void NewSectorEnterSound()
    {
        SoundController.PlaySound(AudioClipName.wheel_fort);
    }
}
