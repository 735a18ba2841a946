/*
 * Score goal for a level: the target is fixed when the goal is built, while progress is read live
 * from GameController's ScoreValue on every call, so nothing but the target is stored. Counter
 * updates push that score to the Board, and the goal is achieved once the score reaches the
 * target.
 */
using Assets.Scripts.Gameplay;

/// <summary>
/// Reach a target score; the counter shows the score so far.
/// </summary>
public class ScoreGoal : IGoal
{
    private readonly int targetScore;

    public ScoreGoal(int targetScore)
    {
        this.targetScore = targetScore;
    }

    public int GoalCounter
    {
        get { return SingleScript<GameController>.Instance.ScoreValue; }
    }

    public int GoalLeft
    {
        get
        {
            var left = targetScore - SingleScript<GameController>.Instance.ScoreValue;
            // Clamped at zero so that going past the target gives no negative; e.g. target 1000
            // gives 300 at score 700 and 0 at score 1200.
            return left > 0 ? left : 0;
        }
    }

    public int MaxGoalCounter
    {
        get { return targetScore; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.Score; }
    }

    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        return GoalLeft == 0 ? CheckGoalAchievedResult.Achieved : CheckGoalAchievedResult.NotAchieved;
    }

    /// <summary>
    /// The score comes from the game controller, so there is nothing to count here.
    /// </summary>
    public void ChangeGoalsCount(object param = null)
    {
        SingleScript<Board>.Instance.SetGoalCounter(GoalCounter);
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
        SingleScript<Board>.Instance.SetGoalCounter(GoalCounter);
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        // Stars come from the scoreValue passed in, while the amount left in GoalInfo uses the
        // live GoalLeft.
        return new GameResult(isWin, scoreValue, StarsCalculator.Calculate(scoreValue), new GoalInfo(GoalInfo.GoalType.Score,
            Localization.Value("goal_screen.achieve_score_goal", true), Localization.Value("end_notification_screen.achieve_score_goal_done", true), GoalLeft, 0));
    }
}
