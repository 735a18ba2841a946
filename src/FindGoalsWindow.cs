/*
 * Shows the level's goal as a popup that closes itself after a set time. InitializeView turns on
 * the one goal icon that matches the goal type. It also picks start or finish text, the rays and a
 * sound, and resets the countdown. Update then counts that down each frame and calls Exit once it
 * reaches zero. When the popup is shown at level start, the game theme begins just before it
 * closes, and Purge shows the booster buttons again.
 */
using TMPro;
using UnityEngine;

public class FindGoalsWindow : BaseWindow
{
    const float VIEW_TIME_EXIT_AT_START_LEVEL = 2f;
    public const float VIEW_TIME_EXIT_AT_FINISH_LEVEL = 2f;
    const float START_PLAYING_GAME_THEME_TIME = 0.2f;

    public Transform GoalIcons;
    public TextMeshProUGUI GoalText;
    public GameObject Rays;

    /// <summary>
    /// Seconds left before the window closes itself. InitializeView resets it to 2 and Update
    /// subtracts the frame time.
    /// </summary>
    private float viewTimeExit = VIEW_TIME_EXIT_AT_START_LEVEL;
    private bool showingAtStart;
    /// <summary>
    /// Update keeps calling Exit on every frame after the countdown passes zero, so this flag makes
    /// sure the deferred close is scheduled only once.
    /// </summary>
    private bool closed;
    private bool musicPlayed;

    #region implemented abstract members of BaseWindow

    public override void InitializeView(WindowTransitionInfo transitionInfo, object goalInfo)
    {
        GoalInfo gi = goalInfo as GoalInfo;

        if (gi == null)
        {
            Debug.LogError("Got goal info null in find goals window");
            return;
        }

        closed = false;
        musicPlayed = false;

        foreach (Transform icon in GoalIcons)
            icon.gameObject.SetActive(false);

        // Each child object must be named exactly as the enum value's ToString, e.g. a child
        // called "Score" for GoalType.Score.
        GoalIcons.FindChild(gi.GameGoalType.ToString()).gameObject.SetActive(true);

        // Update uses this to start the music and Purge uses it to show the booster buttons; both
        // act only on the start-of-level display.
        showingAtStart = !gi.Finished;

        if (gi.Finished)
        {
            GoalText.text = gi.GameGoalDone;
            viewTimeExit = VIEW_TIME_EXIT_AT_FINISH_LEVEL;
            Rays.SetActive(true);

            SoundController.PlaySound(AudioClipName.goal_bears);
        }
        else
        {
            GoalText.text = gi.GameGoalInfo;
            viewTimeExit = VIEW_TIME_EXIT_AT_START_LEVEL;
            Rays.SetActive(false);

            SoundController.PlaySound(AudioClipName.level_start);
        }
    }

    public override void Purge()
    {
        if (showingAtStart)
        {
            if (SceneGuiGame.Instance != null)
                SceneGuiGame.Instance.ShowBoostersButtons(true);
        }
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
    }

    #endregion

    private void Update()
    {
        viewTimeExit -= Time.deltaTime;

        if (viewTimeExit <= 0f)
            Exit();

        // With the 2-second start view, this fires on the first frame where less than 0.2 s
        // remains, about 1.8 s after the view is initialized. musicPlayed stops it from firing
        // again.
        if (!musicPlayed && showingAtStart && viewTimeExit < START_PLAYING_GAME_THEME_TIME)
        {
            musicPlayed = true;
            SoundController.PlayMusic(AudioClipName.game_theme);
        }
    }

    #region Private methods

    private void Exit()
    {
        if (!closed)
        {
            closed = true;

            if (WindowController.Exists)
            {
                RunDeferred(BUTTON_ACTION_DELAY, instance.CloseWindow);
            }
        }
    }

    #endregion
}
