/*
 * Tracks how many bottles are still to be destroyed. The count starts at the constructor value and
 * drops by one per ChangeGoalsCount call, stopping at zero. CheckIfAchieved compares this counter
 * with the bottles still on the board, and GetResult reports it as what remains.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using System.Linq;

public class DestroyBottlesGoal : IGoal, IGoalWithBottles
{
    private int bottlesCount;
    private int maxbottlesCount;

    public DestroyBottlesGoal(int bottlesCount, float minBottlePercent, float maxBottlePercent)
    {
        this.bottlesCount = bottlesCount;
        maxbottlesCount = bottlesCount;
        this.minBottlePercent = minBottlePercent;
        this.maxBottlePercent = maxBottlePercent;
    }

    public float minBottlePercent { get; private set; }
    public float maxBottlePercent { get; private set; }

    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        // No bottles are left on the board but the counter is above zero, so the board is cleared
        // only for now. checkOnly has no effect here.
        if (!gameBoardAbstraction.GetBottlePositions().ToList().Any() && bottlesCount != 0)
            return CheckGoalAchievedResult.LocallyAchieved;

        return bottlesCount == 0 ? CheckGoalAchievedResult.Achieved : CheckGoalAchievedResult.NotAchieved;
    }

    public int GoalCounter
    {
        get { return bottlesCount; }
    }

    public int MaxGoalCounter
    {
        get { return maxbottlesCount; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.Bottle; }
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
    }

    /// <summary>
    /// Each call removes one bottle. At zero the call is ignored, so the counter never goes
    /// negative.
    /// </summary>
    public void ChangeGoalsCount(object param = null)
    {
        if (bottlesCount == 0)
        {
            return;
        }
        bottlesCount--;
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        int goalAchievement = StarsCalculator.Calculate(scoreValue);
        // GoalLeft is passed for both of the last two GoalInfo arguments.
        return new GameResult(isWin, scoreValue, goalAchievement, new GoalInfo(GoalInfo.GoalType.Bottle,
            Localization.Value("goal_screen.destroy_thimble_goal", true), Localization.Value("end_notification_screen.destroy_thimble_goal_done", true), GoalLeft, GoalLeft));
    }

    public int GoalLeft
    {
        get { return bottlesCount; }
    }
}
