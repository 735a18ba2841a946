/*
 * Pre-level popup showing earned stars, the level goal and a leaderboard widget chosen by screen
 * orientation, with start boosters to pick. Start either sends the player to the lives window when
 * no lives are available or closes the window, applies the boosters and loads the Game scene; Exit
 * discards the selection. The leaderboard setter is built in Awake, and its widgets are created in
 * InitializeView before OnResolutionChanged picks one.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public sealed class StartLevelWindow : BaseWindow
{
	/// <summary>
	/// Maps a goal name, taken from the level goal's first line and refined by GetGoalName, to its
	/// localization key; a name missing here leaves the goal text null.
	/// </summary>
	private static readonly Dictionary<string, string> GOAL_LOCALIZATION_BY_GOAL_NAME = new Dictionary<string, string>
	{
		{ "Bear", "start_screen.find_rabbit_goal" },
		{ "Bottle", "start_screen.destroy_thimble_goal" },
		{ "BlackChocolate", "start_screen.eat_yellow_sponge_goal" },
		{ "WhiteChocolate", "start_screen.eat_blue_sponge_goal" },
		{ "Chocolate", "start_screen.eat_sponges_goal" },
		{ "HoneyBear", "start_screen.find_bee_goal" },
		{ "Bubble", "start_screen.lift_bubbles_goal" },
		{ "Spread", "start_screen_spread_spreaders_goal" },
		{ "Score", "start_screen_achieve_score_goal" },
	};

	[SerializeField]
	private ScreenTypeDrivenPosition positionChanger;
	[SerializeField]
	private RectTransform _leaderBoardHorizontalRoot;

	[SerializeField]
	private RectTransform _leaderBoardVerticalRoot;

	public Localize HatLabel;
	[SerializeField]
	private Transform goalIcons;
	[SerializeField]
	private TextMeshProUGUI goalInfo;
	[SerializeField]
	private GameObject[] stars;
	[SerializeField]
	private StartBoosters startBoosters;

	private LeaderBoardWidgetSetter leaderBoardWidgetSetter;

	private LeaderBoardWidget CurrentLeaderBoardWidget
	{
		get
		{
			// Any screen type other than Vertical uses the horizontal widget.
			return leaderBoardWidgetSetter.GetWidget(SSingleton<ScreenController>.Instance.ScreenType != ScreenType.Vertical);
		}
	}

	private void Awake()
	{
		leaderBoardWidgetSetter = new LeaderBoardWidgetSetter(this, _leaderBoardVerticalRoot, _leaderBoardHorizontalRoot);
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Removed again in OnDisable, so only enabled windows react to orientation changes.
		ScreenController.ScreenTypeChanged_Event += OnResolutionChanged;
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		Exit(false);
	}

	public override void OnDisable()
	{
		base.OnDisable();

		ScreenController.ScreenTypeChanged_Event -= OnResolutionChanged;
	}

	private void OnResolutionChanged(ScreenType type)
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		// The argument is ignored; orientation is read again from ScreenController.
		leaderBoardWidgetSetter.SwitchLeaderBoardWidget(SSingleton<ScreenController>.Instance.ScreenType != ScreenType.Vertical);

		if (CurrentLeaderBoardWidget != null)
		{
			CurrentLeaderBoardWidget.Init(() => { });
		}
	}

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		startBoosters.Init(ShowedAs);
		MapManager.PlayNextLevel = false;
		BuyHelpersSuggester.GetGoldPackToSuggest();

		leaderBoardWidgetSetter.CreateLeaderBoardWidgets();

		OnResolutionChanged(SSingleton<ScreenController>.Instance.ScreenType);

		// The position changer is enabled only when some leaderboard widget is active.
		positionChanger.SetActive(leaderBoardWidgetSetter.IsAnyWidgetActive);

		SaveManager.AddSessionLevelTries(PlayerProfile.CurrentLevel());

		int stars = PlayerProfile.GetLevelStars(PlayerProfile.CurrentLevel());
		// One star object per earned star: 2 stars light the first two of three.
		for(int i = 0; i < this.stars.Length; i++)
		{
			this.stars[i].SetActive(i < stars);
		}
		fParse();
		SoundController.PlaySound(AudioClipName.optn_wnd_open);
	}

	public override void Purge()
	{
		SoundController.PlaySound(AudioClipName.optn_wnd_close);

		StopAllCoroutines();

		leaderBoardWidgetSetter.Purge();
	}

	public void StartLevel()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);

		// Lives are missing only when energy is zero or less, no holiday level is being played and
		// unlimited lives have ended; then GetLivesWindow opens in sequence with this window.
		if(PlayerProfile.Energy <= 0 && !SSingleton<HolidayController>.I.PlayingHolidayLevel && SaveManager.GetUnlimitedLivesEndDate() < System.DateTime.UtcNow)
		{
			SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.GetLivesWindow, PopupType.StartLevelWindow, null, BUTTON_ACTION_DELAY);
		}
		else
		{
			SSingleton<WindowController>.Instance.CloseWindow(() =>
			{
				// Runs after the window has closed: input is blocked, selected boosters are
				// applied, the add-moves purchase flag is reset and the Game scene loads behind an
				// alpha fade.
				SetInputActive(false);

				startBoosters.ApplySelected();
				startBoosters.ClearButtonsSelection();
				SaveManager.SetAddMovesBought(false);
				SingleScript<SceneLoader>.I.ShowThroughAlpha(() => SceneLoader.LoadScene(Scenes.Game,
					new ISceneLoadAffecter[] { SSingleton<WindowController>.Instance },
					false));
			}, BUTTON_ACTION_DELAY);
		}
	}

	public void Exit()
	{
		Exit(true);
	}

	public void Exit(bool withSound)
	{
		// Exiting drops the selected boosters without applying them.
		startBoosters.ClearSelected();
		startBoosters.ClearButtonsSelection();

		if(withSound)
			SoundController.PlaySound(AudioClipName.btn_click);
		SSingleton<WindowController>.Instance.CloseWindow(null, BUTTON_ACTION_DELAY);
	}

	private void fParse()
	{
		foreach (Transform goalIcon in goalIcons)
		{
			goalIcon.gameObject.SetActive(false);
		}
		// The level number is appended after localization finishes, shown one-based, so level
		// index 4 reads as 5.
		HatLabel.SetAfterLocalizationEvent(() =>
		                                   {
			HatLabel.Text.text += " " + (PlayerProfile.CurrentLevel()+1);
		});
		HatLabel.DoLocalize(true);
		Assets.Scripts.Gameplay.Models.LevelModel levelModel = PlatformSpecificFactory.GetLevelModelProvider().Provide(PlayerProfile.CurrentGameInfoStateLevel()+ 1);
		string goal = levelModel.Goal;
		// Lines are split on newlines, trimmed, and empty ones dropped; "Score\n 5000 \n" gives
		// ["Score", "5000"], so the Score text is formatted with 5000.
		string[] goalStrings = (from s in goal.Split('\n') select s.Trim() into l where !string.IsNullOrEmpty(l) select l).ToArray();
		string goalName = GetGoalName(goalStrings.First());
		// goalIcons needs a child named exactly after the goal.
		goalIcons.FindChild(goalName).gameObject.SetActive(true);

		string goalLocalizationKey;
		GOAL_LOCALIZATION_BY_GOAL_NAME.TryGetValue(goalName, out goalLocalizationKey);
		if(goalLocalizationKey != null)
		{
			goalLocalizationKey = Localization.Value(goalLocalizationKey, !goalName.Equals("Score"));
		}

		if(goalLocalizationKey != null && goalName.Equals("Score"))
		{
			goalLocalizationKey = string.Format(goalLocalizationKey, goalStrings[goalStrings.Length - 1]);
		}
		goalInfo.text = goalLocalizationKey;
	}

	private string GetGoalName(string firstLineOfGoal)
	{
		if(string.IsNullOrEmpty(firstLineOfGoal))
		{
			return "None";
		}
		if(firstLineOfGoal == "Chocolate")
		{
			Assets.Scripts.Gameplay.Models.LevelModel levelModel = PlatformSpecificFactory.GetLevelModelProvider().Provide(PlayerProfile.CurrentGameInfoStateLevel()+ 1);
			// Chocolate is refined from the level layout: "|B" with "|W" stays Chocolate, "|B"
			// alone is BlackChocolate, and no "|B" is WhiteChocolate.
			if(levelModel.Level.Contains("|B"))
			{
				return levelModel.Level.Contains("|W") ? "Chocolate" : "BlackChocolate";
			}
			return "WhiteChocolate";
		}
		return firstLineOfGoal;
	}
}
