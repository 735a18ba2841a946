/*
 * A popup with two modes, chosen by its parameter. With no DailyBonusPack it shows localized info
 * text. With a pack it shows jackpot text and the pack's rewards, multiplied by the current day
 * multiplier. Each instance stores itself in a static property on Awake, so FortuneWheelWindow can
 * refresh the amounts through UpdateRewardWindow. It also exposes a parent transform that the
 * wheel window can move its ad button into.
 */
using UnityEngine;


public class FortuneWheelContentWindow : BaseWindow
{
    /// <summary>
    /// Awake sets this to the newest instance. Only this class can set it, and nothing here clears
    /// it.
    /// </summary>
    static public FortuneWheelContentWindow runtime { get; private set; }

    private const string INFO_TITLE_KEY = "fortune_wheel.info_title";
    private const string JACKPOT_TITLE_KEY = "fortune_wheel.jackpot_title";
    private const string INFO_DESCRIPTION_KEY = "fortune_wheel.info_description";
    private const string JACKPOT_DESCRIPTION_KEY = "fortune_wheel.jackpot_description";

    [SerializeField][Space]
    private GameObject infoContent;
    [SerializeField]
    private GameObject jackpotContent;
    [Space]
    [SerializeField]
    private Localize title;
    [SerializeField]
    private Localize description;
    [Space]
    [SerializeField]
    private TMPro.TextMeshProUGUI goldCount;
	[SerializeField]
	private TMPro.TextMeshProUGUI unlimitedLivesCount;
	[SerializeField]
	private TMPro.TextMeshProUGUI lollypopXCount;
    [SerializeField]
    private TMPro.TextMeshProUGUI universalBombCount;

    public RectTransform adBtnParent;

    private void Awake()
    {
        runtime = this;
    }
    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        SoundController.PlaySound(AudioClipName.msg_wnd_open);

        // Any parameter that isn't a DailyBonusPack, including null, leads to the info view.
        DailyBonusPack jackpotPack = param as DailyBonusPack;
        // Both panels are hidden first so that only the chosen one ends up active.
        infoContent.SetActive(false);
        jackpotContent.SetActive(false);

        if (jackpotPack == null)
        {
            InitInfoWindow();
        }
        else
        {
            InitRewardWindow(jackpotPack);
        }
    }

    public override void Purge()
    {
        SoundController.PlaySound(AudioClipName.msg_wnd_close);
    }
    public override void OnPhysicsEscapeButtonClicked()
    {
        ExitButton();
    }

    [UICallback]
    public void ExitButton()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        
        instance.CloseWindowInSequence(null, null, BUTTON_ACTION_DELAY);
    }

    private void InitInfoWindow()
    {
        infoContent.SetActive(true);
        title.ResetLocalizationText(INFO_TITLE_KEY);
        description.ResetLocalizationText(INFO_DESCRIPTION_KEY);
    }

    private void InitRewardWindow(DailyBonusPack jackpotPack)
    {
        jackpotContent.SetActive(true);
        title.ResetLocalizationText(JACKPOT_TITLE_KEY);
        description.ResetLocalizationText(JACKPOT_DESCRIPTION_KEY);

        // Example: a day multiplier of 3 with an ad watched gives 6, so a pack with 50 gold shows
        // 300.
        int daysMultiplier = DailyBonusManager.instance.GetCurDayMultiplier();
        if (FortuneWheelWindow.AdSeen)
        {
            daysMultiplier *= 2;
        }

        goldCount.text = (jackpotPack.Gold * daysMultiplier).ToString();
        // The lives duration is shown in minutes. TotalMinutes is a double, so a fractional
        // duration prints with decimals.
        unlimitedLivesCount.text = (jackpotPack.UnlimitedLivesDuration.TotalMinutes * daysMultiplier).ToString();
        lollypopXCount.text = (jackpotPack.LollipopX * daysMultiplier).ToString();
        universalBombCount.text = (jackpotPack.UniversalBomb * daysMultiplier).ToString();

    }

    /// <summary>
    /// Lets the wheel window refresh the amounts in place, for example after AdSeen turns on
    /// doubling.
    /// </summary>
    public void UpdateRewardWindow(DailyBonusPack jackpotPack)
    {
        InitRewardWindow(jackpotPack);
    }
}
