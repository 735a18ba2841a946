/*
 * Drives the match-3 game HUD, mirroring every update onto two layout panels (landscape and
 * portrait) so whichever one is shown stays current. Board, input, profile and quest events push
 * data in: score, moves, goal counters, star thresholds, booster stock and notifications. Booster
 * buttons slide in and out through delayed animator states, gated by a blocker counter that other
 * code raises and lowers. The settings window and booster purchase window are opened with delays
 * sized so the booster buttons can hide first. Subscriptions made in Awake and OnEnable are undone
 * in OnDestroy and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Assets.Scripts.Gameplay;

public class SceneGuiGame : SceneGui<SceneGuiGame>
{
	private const float VERTICAL_PROGRESS_BAR_WIDTH_MIN = 0.0f;
	private const float VERTICAL_PROGRESS_BAR_WIDTH_MAX = 196.0f;
	private const float HORIZONTAL_PROGRESS_BAR_WIDTH_MIN = 0.0f;
	private const float HORIZONTALPROGRESS_BAR_WIDTH_MAX = 196.0f;
	private const float TIME_TO_CHANGE_STATE_QUEST_COMPLETED_NOTIFICATION = 0.75f;
	private const float DELAY_BEFORE_HIDE_QUEST_COMPLETED_NOTIFICATION = 2f;

	public OrientationPanel LandscapePanel;
	public OrientationPanel PortraitPanel;
	public Localize[] levelNums;

	/// <summary>
	/// Square and vertical-square screens use the portrait layout; every other screen type uses the
	/// landscape one.
	/// </summary>
	public Transform GoalsEffectObject
	{
		get
		{
			switch (SSingleton<ScreenController>.Instance.ScreenType)
			{
				case ScreenType.Square:
				case ScreenType.SquareVertical:
					return PortraitPanel.GoalsEffectObject;

				default:
					return LandscapePanel.GoalsEffectObject;
			}
		}
	}

	private int goalsCount;

	[SerializeField] private List<Animator> _goalsAnimators = new List<Animator>();
	[SerializeField] private GameObject[] _hide;
	[SerializeField] private List<GameObject> _tickGoals = new List<GameObject>();
	[SerializeField] private Sprite starAchievedSprite;
	[SerializeField] private Sprite starNotAchievedSprite;
	[SerializeField] private GameNotificationsPanel gameNotificationsPanel;
	[SerializeField] private BoosterButton[] _boosterButtons;
	private ScreenOrientationPanel screenOrientationPanel;

	/// <summary>
	/// Subscribes to profile and input events that OnDestroy unsubscribes, and fades out the
	/// loading overlay immediately (zero duration).
	/// </summary>
	private void Awake()
	{
		InitInstance();
		InitPanels();

		screenOrientationPanel = GetComponent<ScreenOrientationPanel>();

		UpdateBoostersAmountLabels();
		PlayerProfile.StuffUpd_Event += UpdateBoostersAmountLabels;
		SingleScript<InputController>.Instance.PhysicsMenuButtonClicked += OnPhysicsMenuButtonClicked;
		SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked += OnPhysicsEscapeButtonClicked;

		SceneLoader.I.HideThroughAlpha(null, 0f);
	}

	void Update()
	{
		CheckBoosterRootButtonsAnimation();
	}

	/// <summary>
	/// Rebuilds the level label after each localization pass and resets all stars; the star loop
	/// runs over the landscape star count, so the portrait panel needs at least as many stars.
	/// </summary>
	private void InitPanels()
	{
		LandscapePanel.Score.ResetScore();
		PortraitPanel.Score.ResetScore();

		foreach (var levelNum in levelNums)
		{
			// Copy captured by the localization callback, which rebuilds the label text each time
			// localization is applied.
			var lvlNum = levelNum;
			levelNum.SetAfterLocalizationEvent(() =>
			{
				// The level index is shown one-based (index 4 reads as 5), and as 0 when the board
				// was not entered through the entry point.
				lvlNum.Text.text = Localization.Value("macth_3_scene.level_number")
				+ " " + (Board.FromEntrypoint ? (PlayerProfile.CurrentLevel() + 1).ToString() : "0");
			}).ResetLocalizationText();
		}

		LandscapePanel.starAchieved = new bool[3];
		PortraitPanel.starAchieved = new bool[3];

		for (int i = 0; i < LandscapePanel._stars.Length; i++)
		{
			this.MakeStarNotAchieved(LandscapePanel, i);
			this.MakeStarNotAchieved(PortraitPanel, i);
		}
	}

	/// <summary>
	/// Only booster types keyed in the landscape panel's BoosterAmounts are updated; the portrait
	/// panel is assumed to hold the same keys.
	/// </summary>
	private void UpdateBoostersAmountLabels()
	{
		var boosterTypes = Enum.GetValues(typeof(BoosterType));
		foreach (BoosterType boosterType in boosterTypes)
		{
			if (LandscapePanel.BoosterAmounts.Keys.Contains(boosterType))
			{
				if (Board.FromEntrypoint)
				{
					SetBoostersAmount(LandscapePanel, boosterType, PlayerProfile.GetBoostersAmount(boosterType));
					SetBoostersAmount(PortraitPanel, boosterType, PlayerProfile.GetBoostersAmount(boosterType));
				}
				else
				{
					// Outside an entry-point launch every booster shows a fixed stock of 10.
					SetBoostersAmount(LandscapePanel, boosterType, 10);
					SetBoostersAmount(PortraitPanel, boosterType, 10);
				}
			}
		}
	}
	/// <summary>
	/// A positive amount shows the number and hides the plus icon; zero or a negative amount hides
	/// the number and shows the plus, which invites a purchase.
	/// </summary>
	private void SetBoostersAmount(OrientationPanel panel, BoosterType boosterType, int amount)
	{
		if (amount > 0)
		{
			panel.BoosterAmounts[boosterType].gameObject.SetActive(true);
			panel.BoosterAmounts[boosterType].text = amount.ToString();
			panel.BoosterPluses[boosterType].SetActive(false);
		}
		else
		{
			panel.BoosterAmounts[boosterType].gameObject.SetActive(false);
			panel.BoosterPluses[boosterType].SetActive(true);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();


		PlayerProfile.StuffUpd_Event -= UpdateBoostersAmountLabels;
		// Guards against the input controller no longer existing during teardown.
		if (SingleScript<InputController>.Instance != null)
		{
			SingleScript<InputController>.Instance.PhysicsMenuButtonClicked -= OnPhysicsMenuButtonClicked;
			SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked -= OnPhysicsEscapeButtonClicked;
		}
	}

	public void SetScore(int value) {
		LandscapePanel.Score.SetScore(value);
		PortraitPanel.Score.SetScore(value);
	}

	public void ResetScore()
	{
		// Clears every outstanding booster-button blocker along with the score.
		showingBoostersButtonBlockersCount = 0;

		LandscapePanel.Score.ResetScore();
		PortraitPanel.Score.ResetScore();
	}

	public void SetMoves(int value, bool animate = false) {
		LandscapePanel.Moves.Set(value.ToString(), animate);
		PortraitPanel.Moves.Set(value.ToString(), animate);
	}

	/// <summary>
	/// The text and the tick depend on the goal type. Chocolate goals show the raw count and tick
	/// at zero or below. Spread shows "count/max" and ticks when count equals max. Score shows only
	/// the max and ticks once count reaches it. Other goals show progress: max 20, count 5 gives
	/// "15/20", ticking at zero.
	/// </summary>
	public void SetGoals(int value) {
		goalsCount = value;
		switch (SingleScript<Board>.I.Goal.GoalType)	{
			case GoalInfo.GoalType.Chocolate:
			case GoalInfo.GoalType.WhiteChocolate:
			case GoalInfo.GoalType.BlackChocolate:
				SetGoals(goalsCount.ToString());
				SetTickGoalState(goalsCount <= 0);
				break;
			case GoalInfo.GoalType.Spread:
				SetGoals(goalsCount + "/" + SingleScript<Board>.Instance.Goal.MaxGoalCounter);
				SetTickGoalState(goalsCount == SingleScript<Board>.I.Goal.MaxGoalCounter);
				break;
			case GoalInfo.GoalType.Score:
				SetGoals(SingleScript<Board>.Instance.Goal.MaxGoalCounter.ToString());
				SetTickGoalState(goalsCount >= SingleScript<Board>.I.Goal.MaxGoalCounter);
				break;
			default:
				var counter = SingleScript<Board>.Instance.Goal.MaxGoalCounter - goalsCount;

				SetGoals(counter + "/" + SingleScript<Board>.Instance.Goal.MaxGoalCounter);
				SetTickGoalState(goalsCount <= 0);
				break;

		}
	}

	private	void SetGoals(string value) {
		LandscapePanel.Goals.GetComponent<ITextable>().text = PortraitPanel.Goals.GetComponent<ITextable>().text = value;
	}

	/// <summary>
	/// Displays the decremented value clamped at zero through the type-aware SetGoals(int).
	/// Settings and lollipop blockers turn on only at the step that reaches exactly 0, so further
	/// calls do not trigger them again.
	/// </summary>
	public void DecreaseGoals()
	{
		goalsCount--;
		SetGoals(Mathf.Max(goalsCount, 0));
		if (goalsCount == 0)
		{
			SetUIBlockersActive(true, true, true);
		}
	}

	public void SetGoalIcon(GoalInfo.GoalType type) {
		LandscapePanel.GoalsEffectObject.GetComponent<SuitableItemActivator>().ActivateSuitableGoalSprite(type);
		PortraitPanel.GoalsEffectObject.GetComponent<SuitableItemActivator>().ActivateSuitableGoalSprite(type);
	}

	/// <summary>
	/// The lollipop blockers belong to the orientation controller; the settings blocker is set on
	/// both panels, so reading one panel is enough in SettingsButtonBlocked.
	/// </summary>
	public void SetUIBlockersActive(bool settings, bool lollipop, bool lollipopX)
	{
		screenOrientationPanel.SetUIBlockerActive(lollipop, lollipopX);

		LandscapePanel.settingsUIBlocker.SetActive(settings);
		PortraitPanel.settingsUIBlocker.SetActive(settings);
	}

	private bool SettingsButtonBlocked()
	{
		return LandscapePanel.settingsUIBlocker.activeSelf;
	}

	/// <summary>
	/// The tick objects and the goal counter are mutually exclusive: the tick shows when the goal
	/// is met and the counter shows otherwise.
	/// </summary>
	public void SetTickGoalState(bool state = true)
	{
		foreach (var it in _tickGoals)
		{
			it.SetActive(state);
		}
		LandscapePanel.Goals.SetActive(!state);
		PortraitPanel.Goals.SetActive(!state);
	}

	public void ShowGameMessage(GameNotificationType message)
	{
		gameNotificationsPanel.ShowMessage(message);
	}

	public void ShowGameMessage(int matchesInRow, bool shouldShowSomethingAnyway = false)
	{
		gameNotificationsPanel.ShowMessage(matchesInRow, shouldShowSomethingAnyway);
	}

	public bool ShowingGameMessage()
	{
		return gameNotificationsPanel.ShowingMessage;
	}

	/// <summary>
	/// Places the first- and second-star markers along the score bar as fractions of the third-star
	/// score. For example, thresholds 1000 and 2000 out of 4000 on a bar 200 units tall put the
	/// markers 50 and 100 units above the bottom point. Each panel uses its own bar height.
	/// </summary>
	public void SetLinesByScore()
	{
		Vector3 bottomPos = LandscapePanel.line_bottomPos.localPosition;
		float height = LandscapePanel.line_topPos.localPosition.y - LandscapePanel.line_bottomPos.localPosition.y;

		float val1 = (float)SingleScript<Board>.I.curGameInfoState.LevelOptionsInfo.FirstStarScore / SingleScript<Board>.I.curGameInfoState.LevelOptionsInfo.ThirdStarScore;
		float val2 = (float)SingleScript<Board>.I.curGameInfoState.LevelOptionsInfo.SecondStarScore / SingleScript<Board>.I.curGameInfoState.LevelOptionsInfo.ThirdStarScore;
		LandscapePanel._lines[0].transform.localPosition = bottomPos + new Vector3(0, val1 * height, 0);
		LandscapePanel._lines[1].transform.localPosition = bottomPos + new Vector3(0, val2 * height, 0);

		bottomPos = PortraitPanel.line_bottomPos.localPosition;
		height = PortraitPanel.line_topPos.localPosition.y - PortraitPanel.line_bottomPos.localPosition.y;

		PortraitPanel._lines[0].transform.localPosition = bottomPos + new Vector3(0, val1 * height, 0);
		PortraitPanel._lines[1].transform.localPosition = bottomPos + new Vector3(0, val2 * height, 0);
	}

	public void OnSetClick() {
        OnSetClick(true);
    }

    /// <summary>
    /// Ignored while the settings blocker is active. Hides the booster buttons before opening the
    /// window and passes a delay of 0.1 plus 0.1 or 0.4 seconds, the larger value when any booster
    /// light is on.
    /// </summary>
    public void OnSetClick(bool withSound)
	{
		if (SettingsButtonBlocked())
		{
			return;
		}

		if (withSound)
		{
			SoundController.PlaySound(AudioClipName.btn_click_2);
		}

		SingleScript<Board>.Instance.ItemUnselect();

		ShowBoostersButtons(false);
		// While a booster is active its picked sound is stopped and resumed by
		// SettingsWindowHiddenEventHandler when a window is hidden.
		if (SingleScript<Board>.Instance.CurrentBooster != BoosterType.None)
		{
			SingleScript<Board>.Instance.StopLollypopPickedSound();

			WindowController.Hide_Event += SettingsWindowHiddenEventHandler;
		}

		var settingsWindow = PlatformSpecificFactory.GetSettingsWindowType();
		SSingleton<WindowController>.Instance.OpenWindow(settingsWindow, null, ShowBoostersButtonsTimeForWindowsMin + ShowBoostersButtonsTimeForWindowsByState);
	}

	private void OnPhysicsMenuButtonClicked()
	{
		if (!SSingleton<WindowController>.Instance.IsActiveUI)
		{
			OnSetClick(false);
		}
	}

	private void OnPhysicsEscapeButtonClicked()
	{
		if (!SSingleton<WindowController>.Instance.IsActiveUI)
		{
			OnSetClick(false);
		}
	}

	private void SettingsWindowHiddenEventHandler(object obj)
	{
		// Unsubscribes on its first call, so the sound resumes once per settings opening.
		WindowController.Hide_Event -= SettingsWindowHiddenEventHandler;

		SingleScript<Board>.Instance.PlayLollypopPickedSound();
	}

	/// <summary>
	/// Clicks are ignored while any effect is still alive. With booster stock, or during the
	/// booster tutorial, the booster is activated; otherwise the buttons hide and the booster
	/// purchase window opens for that type.
	/// </summary>
	public void OnBoosterClick(int type) {
		SoundController.PlaySound(AudioClipName.btn_click_2);
		if (!SingleScript<EffectsCreator>.I.AllEffectsDestroied())
			return;
		var boosterType = (BoosterType)type;

		if (PlayerProfile.GetBoostersAmount(boosterType) > 0 || SingleScript<Board>.Instance.BoosterTutorialEnabled)
		{
			SingleScript<Board>.Instance.ActivateBoost(boosterType, false);
		}
		else
		{
			ShowBoostersButtons(false);
			SSingleton<WindowController>.Instance.OpenWindow(PopupType.BoosterWindow, new BoosterWindow.BoosterWindowParam
			{
				TargetBoosterType = boosterType,
				IsSuggester = false
			}
			, ShowBoostersButtonsTimeForWindowsMin + ShowBoostersButtonsTimeForWindowsByState);
		}
	}

	/// <summary>
	/// Maps a 0..1 fill to a bar length: (196 - 0) * 0.5 gives 98.
	/// </summary>
	private float ProgressBarWidthByFillAmount(float fillAmount, bool vertical)
	{
		return ((vertical ? VERTICAL_PROGRESS_BAR_WIDTH_MAX : HORIZONTALPROGRESS_BAR_WIDTH_MAX) -
			(vertical ? VERTICAL_PROGRESS_BAR_WIDTH_MIN : HORIZONTAL_PROGRESS_BAR_WIDTH_MIN)) * fillAmount;
	}

	public void FillProgressBar(OrientationPanel panel, float fillAmount) {
		var rectTransform = panel._progBar.rectTransform;
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ProgressBarWidthByFillAmount(fillAmount, true));
	}

	private void MakeStarNotAchieved(OrientationPanel panel, int index)
	{
		panel._stars[index].sprite = starNotAchievedSprite;
		panel.starAchieved[index] = false;
	}

	/// <summary>
	/// Does nothing if the star is already achieved. On a visible panel the star is hidden while a
	/// star effect plays in its place at 1.65 scale. When the effect finishes, the star is shown
	/// again and the effect is destroyed. A hidden panel only swaps the sprite.
	/// </summary>
	public void MakeStarAchieved(OrientationPanel panel, int index)
	{
		if (panel.starAchieved[index])
		{
			return;
		}

		panel.starAchieved[index] = true;
		panel._stars[index].sprite = starAchievedSprite;

		SetStarToTop(panel, index);

		if (screenOrientationPanel.PanelIsActive(panel))
		{
			panel._stars[index].gameObject.SetActive(false);
			panel._stars[index].sprite = starAchievedSprite;

			var starEffect = SingleScript<EffectsCreator>.Instance.InstantiateEffect(EffectType.StarAchieved);

			starEffect.gameObject.SetActive(true);
			starEffect.transform.SetParent(panel._stars[index].transform.parent);
			starEffect.transform.localScale = Vector3.one * 1.65f;
			starEffect.transform.position = panel._stars[index].transform.position;

			starEffect.GetComponent<EffectController>().Init();
			starEffect.GetComponent<EffectController>().AssociateFinishedAction(() =>
			{
				panel._stars[index].gameObject.SetActive(true);
				Destroy(starEffect.gameObject);
			});
		}
	}

	/// <summary>
	/// Restores the stars' parents to their index order, then moves the chosen one to the last
	/// sibling slot so it draws above the others.
	/// </summary>
	private void SetStarToTop(OrientationPanel panel, int index)
	{
		for (int i = 0; i < panel._stars.Length; ++i)
		{
			panel._stars[i].transform.parent.SetSiblingIndex(i);
		}

		panel._stars[index].transform.parent.SetSiblingIndex(panel._stars.Length - 1);
	}

	public void ResetAchievedStars()
	{
		for (int i = 0; i < 3; i++)
		{
			LandscapePanel._stars[i].sprite = starNotAchievedSprite;
			LandscapePanel.starAchieved[i] = false;

			PortraitPanel._stars[i].sprite = starNotAchievedSprite;
			PortraitPanel.starAchieved[i] = false;
		}
	}

	#region left_moves_feature
	public void LeftMovesCountTo0(int startVal, float timeSeconds)
	{
		StartCoroutine(LeftMovesCountTo0Coroutine(startVal, timeSeconds));
	}

	/// <summary>
	/// Counts down evenly over the given time: 10 moves over 2 seconds shows one step every 0.2
	/// seconds. The first value is set without animation; each following step is animated.
	/// </summary>
	IEnumerator LeftMovesCountTo0Coroutine(int startVal, float timeSeconds)
	{
		SetMoves(startVal);
		int counts = startVal;
		var coutingDelay = (timeSeconds / counts);
		while (counts != 0)
		{
			yield return new WaitForSeconds(coutingDelay);
			counts--;
			SetMoves(counts, true);
		}
	}
	#endregion

	/// <summary>
	/// Only animators whose objects are active in the hierarchy receive the trigger.
	/// </summary>
	public void ActivateGoalAnimators()
	{
		foreach (var animator in _goalsAnimators)
		{
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetTrigger("Activate");
			}
		}
	}

	public void SetBoosterLightEffectState(BoosterType boosterType, bool state)
	{
		foreach (BoosterButton btn in _boosterButtons)
		{
			// At most one light, the one matching the booster type, can end up on; every other
			// button's light is switched off.
			btn.LightEffectController.SetState(btn.LightEffectController.Type == boosterType && state, true);
		}
	}

	#region ShowHideBoosterButtons

	public const float ShowBoostersButtonsMaxTime = 0.5f;
	public const float ShowBoostersButtonsTimeForWindowsMin = 0.1f;
	public const float ShowBoostersButtonsTimeForWindowsMax = 0.4f;

	/// <summary>
	/// Window-open delay allowing for the buttons' hide: 0.4 seconds if any booster light is on,
	/// otherwise 0.1.
	/// </summary>
	public float ShowBoostersButtonsTimeForWindowsByState => _boosterButtons.Any(t => t.LightEffectController.CurrentState) ? ShowBoostersButtonsTimeForWindowsMax : ShowBoostersButtonsTimeForWindowsMin;

	private int showingBoostersButtonBlockersCount = 0;
	/// <summary>
	/// Works as a counter: each false assignment adds a blocker and each true assignment removes
	/// one, and buttons may be shown only while the count is zero or below. Callers pair their
	/// false and true assignments.
	/// </summary>
	public bool CanShowBoostersButtons
	{
		private get { return showingBoostersButtonBlockersCount <= 0; }
		set
		{
			if (value)
			{
				showingBoostersButtonBlockersCount--;
			}
			else
			{
				showingBoostersButtonBlockersCount++;
			}
		}
	}

	bool _showBoosterButtonsLastState;

	/// <summary>
	/// Skipped while blocked or when already in the requested state. Each button switches its
	/// animator state (1 for show, 2 for hide) after a delay. Hiding a lit button waits 0.5
	/// seconds. Hiding while any button is lit waits a random 0.2–0.3 seconds. Otherwise the
	/// lollipop button moves at once and the others after 0.1 seconds.
	/// </summary>
	public void ShowBoostersButtons(bool state = true)
	{
		if (!CanShowBoostersButtons)
		{
			return;
		}
		if (_showBoosterButtonsLastState == state)
		{
			return;
		}
		_showBoosterButtonsLastState = state;

		// Captured before the loop calls SetState(false) on each button during a hide.
		var showBoosterButtonsAnyActiveEffect = _boosterButtons.Any(button => button.LightEffectController.CurrentState);

		for (int i = 0; i < _boosterButtons.Length; i++)
		{
			BoosterButton button = _boosterButtons[i];

			if (!state)
			{
				button.LightEffectController.SetState(false);
			}

			Action targetAction = () =>
			{
				button.AnimatorCustomInfo.do_state = state ? 1 : 2;
				if (button.AnimatorCustomInfo.animator.gameObject.activeSelf)
				{
					SoundController.PlaySound(state ? AudioClipName.UI_box_close : AudioClipName.UI_box_open);
				}
			};

			var startDelay = 0f;

			if (!state && button.LightEffectController.CurrentState)
			{
				startDelay = ShowBoostersButtonsMaxTime;
			}
			else if (!state && showBoosterButtonsAnyActiveEffect)
			{
				startDelay = Random.Range(0.2f, 0.3f);
			}
			else if (!state)
			{
				startDelay = button.LightEffectController.Type == BoosterType.LollipopBoost ? 0f : ShowBoostersButtonsTimeForWindowsMin;
			}
			else
			{
				// On show, each button's current light state is reapplied after its start delay
				// plus 0.3 seconds, clamped to at most 0.5; that is 0.3 seconds for the lollipop
				// and 0.4 for the rest.
				startDelay = button.LightEffectController.Type == BoosterType.LollipopBoost ? 0f : ShowBoostersButtonsTimeForWindowsMin;

				DeferredRun.Run(Mathf.Clamp(startDelay + 0.3f, 0f, 0.5f), () =>
					button.LightEffectController.SetState(button.LightEffectController.CurrentState));
			}
			DeferredRun.Run(startDelay, () =>
			{
				targetAction();
			});
		}

		CheckBoosterRootButtonsAnimation();
	}

	/// <summary>
	/// Runs every frame from Update as well as after each show/hide request.
	/// </summary>
	private void CheckBoosterRootButtonsAnimation()
	{
		for (int i = 0; i < _boosterButtons.Length; ++i)
		{
			var info = _boosterButtons[i].AnimatorCustomInfo;
			info.CheckParams();
		}
	}

	#endregion

	/// <summary>
	/// The board camera's viewport rect is normalized, so its center minus the anchor is scaled by
	/// the canvas size. A full-screen camera with anchor (0.5, 0.5) gives (0, 0).
	/// </summary>
	public Vector2 GetScreenBoardCenter(Vector2 anchor)
	{
		var pos = new Vector3(SingleScript<Board>.I.BoardCamera.rect.x + SingleScript<Board>.I.BoardCamera.rect.width / 2 - anchor.x,
			SingleScript<Board>.I.BoardCamera.rect.y + SingleScript<Board>.I.BoardCamera.rect.height / 2 - anchor.y);

		var canvasRectTransform = SSingleton<WindowController>.I.CanvasTransform as RectTransform;

		pos.x *= canvasRectTransform.sizeDelta.x;
		pos.y *= canvasRectTransform.sizeDelta.y;

		return pos;
	}

	#region quest_completed_notification

	[ContextMenu("QuestCompletedNotification")]
	public void ShowQuestCompletedNotification()
	{
		LandscapePanel.QuestCompletedNotification.Show();
		PortraitPanel.QuestCompletedNotification.Show();

		UpdateQuestCompletedNotificationsScales();
	}

	/// <summary>
	/// Deferred to the end of the frame, so each notification copies its panel's scale after this
	/// frame's other updates, including on resolution changes.
	/// </summary>
	private void UpdateQuestCompletedNotificationsScales()
	{
		DeferredRun.RunAtEoF(() =>
		{
			LandscapePanel.QuestCompletedNotification.transform.localScale = LandscapePanel.transform.localScale;
			PortraitPanel.QuestCompletedNotification.transform.localScale = PortraitPanel.transform.localScale;
		});
	}

	#endregion

	private void OnEnable()
	{
		QuestsManager.QuestCompletedEvent += ShowQuestCompletedNotification;
		ScreenController.ResolutionChanged_Event += UpdateQuestCompletedNotificationsScales;
	}

	private void OnDisable()
	{
		QuestsManager.QuestCompletedEvent -= ShowQuestCompletedNotification;
		ScreenController.ResolutionChanged_Event -= UpdateQuestCompletedNotificationsScales;
	}
}
