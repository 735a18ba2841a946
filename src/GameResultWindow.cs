/*
 * The end-of-level result screen. PreInitialize and InitializeView both call InitLayout. On a win,
 * InitLayout shows the rating panel, gives back a life, and plays staggered star animations and a
 * score count-up. On a loss, it shows a lives icon, the failed goal and its message, plays a
 * delayed failure sound and adds an achievement step. The leaderboard widget for the current
 * screen orientation is created on view init and swapped when the orientation changes while
 * enabled. Retry either restarts the board behind a fade or, with no lives left, returns to the
 * map. Next and Exit close the window, fade, and load the map or holiday scene.
 */
using System;
using UnityEngine;

public sealed class GameResultWindow : BaseWindow
{
    /// <summary>
    /// Seconds between consecutive star animations. Star i starts at i * 0.45 s, so the third star
    /// starts 0.9 s after the first.
    /// </summary>
    public const float STARS_SPEED = 0.45f;

    [SerializeField] private ScreenTypeDrivenPosition positionChanger;
    
    [SerializeField] private RectTransform _leaderBoardHorizontalRoot;
    [SerializeField] private RectTransform _leaderBoardVerticalRoot;
    [SerializeField] private GameObject NextView;
    [SerializeField] private GameObject RetryView;
    [SerializeField] private Animator[] Stars;
    [SerializeField] private ScoreAnimator ScoreAnimator;

    [SerializeField] private Transform GoalIcons;
    [SerializeField] private Localize GoalText;

    [SerializeField] private GameObject MinusLiveIcon;
    [SerializeField] private GameObject NoMinusLiveIcon;
    [SerializeField] private GameObject UnlimitedLivesIcon;

    [SerializeField] private StartBoosters startBoosters;

    [SerializeField] private RateLevelPanel rateLevelPanel;

    /// <summary>
    /// Created in Awake from the vertical and horizontal roots. Holds the widgets and reports which
    /// one is in use.
    /// </summary>
    private LeaderBoardWidgetSetter leaderBoardWidgetSetter;

    /// <summary>
    /// Every screen type other than Vertical uses the horizontal widget.
    /// </summary>
    private LeaderBoardWidget CurrentLeaderBoardWidget { get { return leaderBoardWidgetSetter.GetWidget(ScreenController.instance.ScreenType != ScreenType.Vertical); }}

    /// <summary>
    /// Kept between calls so that InitLayout can reuse the previous result when it is called again
    /// with a null parameter.
    /// </summary>
    private GameResult _gameResult;

    private void Awake()
    {
        leaderBoardWidgetSetter = new LeaderBoardWidgetSetter(this, _leaderBoardVerticalRoot, _leaderBoardHorizontalRoot);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable, so orientation changes are tracked only while
        // the window is enabled.
        ScreenController.ScreenTypeChanged_Event += UpdateOrientation;
        startBoosters.Init(ShowedAs);
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        // The escape button behaves like Exit, but without the click sound.
        Exit(false); 
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ScreenController.ScreenTypeChanged_Event -= UpdateOrientation;
    }

    private void UpdateOrientation(ScreenType type)
    {
        if (gameObject.activeSelf == false)
            return;

        // Switches to the widget for the new orientation and initializes it with an empty
        // callback.
        leaderBoardWidgetSetter.SwitchLeaderBoardWidget(ScreenController.instance.ScreenType != ScreenType.Vertical);
        if (CurrentLeaderBoardWidget != null)
            CurrentLeaderBoardWidget.Init(() => { });
    }

    public override void PreInitialize(object param)
    {
        InitLayout(param);
    }

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        leaderBoardWidgetSetter.CreateLeaderBoardWidgets();
        
        UpdateOrientation(ScreenController.instance.ScreenType);
        // positionChanger is active only when a leaderboard widget is active.
        positionChanger.SetActive(leaderBoardWidgetSetter.IsAnyWidgetActive);
        Debug.Log("Init game result");
        InitLayout (param);
    }

    private void PlayLevelFailedSound()
    {	
        SoundController.PlaySound(AudioClipName.level_failed);
    }

    public override void Purge ()
    {
        SetStarsAnimatorsState(false);
        StopAllCoroutines ();
        leaderBoardWidgetSetter.Purge();
    }

    private void InitLayout (object param)
    {
		foreach(Transform obj in GoalIcons)
			obj.gameObject.SetActive(false);

		// A null parameter keeps the stored result. A non-null parameter that isn't a GameResult
		// throws InvalidCastException at this cast.
		_gameResult = (GameResult)param ?? _gameResult;
        
        PlayerProfile.SetLastLevelWin(_gameResult.IsWin);

        NextView.SetActive(_gameResult.IsWin);
        RetryView.SetActive(!_gameResult.IsWin);
                
        // On a loss, all three life icons are hidden first and then exactly one is shown.
        if (!_gameResult.IsWin)
        {
			UnlimitedLivesIcon.SetActive (false);
            MinusLiveIcon.SetActive(false);
            NoMinusLiveIcon.SetActive(false);
            rateLevelPanel.gameObject.SetActive(false);
             
			// Order of checks: active unlimited lives shows the unlimited icon, otherwise a
			// holiday level shows the no-life-lost icon, otherwise the minus-life icon is shown.
			if (SaveManager.GetUnlimitedLivesEndDate() > DateTime.UtcNow) {
				UnlimitedLivesIcon.SetActive (true);
			} else if (HolidayController.I.PlayingHolidayLevel)
            {
                NoMinusLiveIcon.SetActive(true);
            }
            else
            {
                MinusLiveIcon.SetActive(true);
            }



			if (_gameResult.GoalInfo != null)
			{
				GoalIcons.FindChild(_gameResult.GoalInfo.GameGoalType.ToString()).gameObject.SetActive(true);
				GoalText.ResetLocalizationText(LevelFailedLocalizationKeyByGoalType(_gameResult.GoalInfo.GameGoalType));
			}

            // Invoke finds the method by this name string after 0.25 s, so PlayLevelFailedSound
            // must keep that name.
            Invoke("PlayLevelFailedSound", 0.25f);


            GameService.instance.IncreaseAchievementByType(AchievementType.Optimist, 1);
        }
        else
        {
            rateLevelPanel.Init();

			// A win adds a life back only on a non-holiday level with unlimited lives expired.
			if (!HolidayController.I.PlayingHolidayLevel && SaveManager.GetUnlimitedLivesEndDate() < DateTime.UtcNow)
			{
				PlayerProfile.IncreaseEnergy(1);
			}

            InitViewStars(_gameResult.Stars);
            InitScore(_gameResult.Score);
        }
    }

    private void InitViewStars(int stars)
    {
        for (int i = 0; i < Stars.Length; i++)
        {
            // A for-loop variable is shared across iterations, so it is copied here. Each deferred
            // lambda then gets its own index and animator. The state name is 1-based: index 0
            // plays "star_1_animation".
            int starIndex = i;
            Animator startAnimator = Stars[starIndex];
            // Every star starts hidden, and only the first `stars` of them are revealed, each at
            // its own delay.
            startAnimator.gameObject.SetActive(false);

            if (i < stars)
            {
                RunDeferred(i * STARS_SPEED, () =>
                {
                    SoundController.PlaySound(AudioClipName.win_wnd_star_achieved);
                    startAnimator.gameObject.SetActive(true);
                    startAnimator.enabled = true;
                    startAnimator.Play("star_" + (starIndex + 1) + "_animation");
                });
            }
        }
    }

    private void SetStarsAnimatorsState(bool state)
    {
        for (int i = 0; i < Stars.Length; i++)
            Stars[i].enabled = state;
    }

    private void InitScore(int score)
    {
        this.ScoreAnimator.AddScore (score, true);
    }

    public void Retry()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);

        instance.CloseWindow(() =>
        {
            // Close, then fade in, then the update check, and only then the restart or scene
            // change.
            SceneLoader.I.ShowThroughAlpha(() =>
            {
                VersionUpdater.Instance.DoIfNoRequiredUpdates(() =>
                {
                    // Retry goes back to the map, with the no-lives flag set, only when unlimited
                    // lives have expired, energy is zero or below, and the level is not a holiday
                    // level.
                    if (SaveManager.GetUnlimitedLivesEndDate() < DateTime.UtcNow && PlayerProfile.Energy <= 0 &&
                        !HolidayController.I.PlayingHolidayLevel)
                    {
                        MapManager.SetParameters(false, true, BuyHelpersSuggester.GoldPackSuggesterCanBeOpened(false));
                        LoadAdventureScene();
                    }
                    else
                    {
                        if (this.startBoosters != null)
                            this.startBoosters.ApplySelected();

                        // Selected boosters are applied before the restart. The fade is lifted
                        // BUTTON_ACTION_DELAY after the restart.
                        Board.I.Restart();
						DeferredRun.Run(BUTTON_ACTION_DELAY, () =>
						{
							SceneLoader.I.HideThroughAlpha();
						}); 

                    }
                });
            });
        }
        , BUTTON_ACTION_DELAY);
    }

    public void Next()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);
        GoToAdvScene(true, false);
    }

    public void Exit()
    {
        Exit(true);
    }

    void Exit(bool withSound)
    {
        if (withSound)
            SoundController.PlaySound(AudioClipName.btn_click);

        GoToAdvScene(false, false);
    }

    void GoToAdvScene(bool playNextLevel, bool openNoLivesWindow)
    {
        // Leaving for the map drops the booster choices, while Retry applies them instead.
        this.startBoosters.ClearSelected();
        this.startBoosters.ClearButtonsSelection();

        instance.CloseWindow(() =>
        {
            SceneLoader.I.ShowThroughAlpha(() =>
            {
                VersionUpdater.Instance.DoIfNoRequiredUpdates(() =>
                {
                    SetInputActive(false);

                    // Next passes true for playing the next level and Exit passes false. The gold
                    // pack suggester check uses this result's win flag.
                    MapManager.SetParameters(playNextLevel, openNoLivesWindow, BuyHelpersSuggester.GoldPackSuggesterCanBeOpened(_gameResult.IsWin));

                    // Holiday levels return to the holiday scene instead of the adventure map.
                    if (!HolidayController.I.PlayingHolidayLevel)
                        LoadAdventureScene();
                    else
                        SceneLoader.LoadScene(Scenes.HolidayScene);
                });
              
            });
        }
        , BUTTON_ACTION_DELAY);
    }

    private void LoadAdventureScene()
    {
		// The Facebook controller instance is passed to LoadScene along with the adventure scene.
		SceneLoader.LoadScene(Scenes.AdventureScene, new[] { FacebookController.instance });
    }

    /// <summary>
    /// Maps a failed goal type to its localization key. A type not listed returns the enum name
    /// followed by " failed".
    /// </summary>
    string LevelFailedLocalizationKeyByGoalType(GoalInfo.GoalType goalType)
    {
        switch (goalType)
        {
            case GoalInfo.GoalType.Bear:                return "level_end_screen.you_didnt_find_rabbits";
            case GoalInfo.GoalType.HoneyBear:           return "level_end_screen.you_didnt_find_all_the_bees";
            case GoalInfo.GoalType.Bottle:              return "level_end_screen.you_didnt_find_all_the_thimbles";
            case GoalInfo.GoalType.Bubble:              return "level_end_screen.you_didnt_accompany_all_the_needle_bar";
            case GoalInfo.GoalType.WhiteChocolate:      return "level_end_screen.you_didnt_destroyed_all_the_yellow_sponge";
            case GoalInfo.GoalType.BlackChocolate:      return "level_end_screen.you_didnt_destroyed_all_the_blue_sponge";
            case GoalInfo.GoalType.Chocolate:           return "level_end_screen.you_didnt_destroyed_all_the_sponges";
            case GoalInfo.GoalType.Spread:              return "level_end_screen.you_didnt_spread_spreaders";
            case GoalInfo.GoalType.Score:               return "level_end_screen.you_didnt_achieve_target_score";
            default:                                    return goalType + " failed";
        }
    }
}
