using Assets.Scripts.Gameplay;

/// <summary>
/// Spread the spreader over every cell of the board; the counter shows the cells covered so far.
/// </summary>
public class SpreadGoal : IGoal
{
    private int cellsToSpread;
    private readonly int maxCellsToSpread;

    public SpreadGoal(int spreadCellsCount, int cellsCount)
    {
        cellsToSpread = cellsCount - spreadCellsCount;
        maxCellsToSpread = cellsToSpread;
    }

    public int GoalCounter
    {
        get { return maxCellsToSpread - cellsToSpread; }
    }

    public int GoalLeft
    {
        get { return cellsToSpread; }
    }

    public int MaxGoalCounter
    {
        get { return maxCellsToSpread; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.Spread; }
    }

    /// <summary>
    /// Every visible cell covered while others remain counts as met only locally.
    /// </summary>
    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        if (cellsToSpread == 0)
        {
            return CheckGoalAchievedResult.Achieved;
        }
        return gameBoardAbstraction.AnyLocalCellCanBeSpreaded() ? CheckGoalAchievedResult.NotAchieved : CheckGoalAchievedResult.LocallyAchieved;
    }

    /// <summary>
    /// Called once per newly spread cell.
    /// </summary>
    public void ChangeGoalsCount(object param = null)
    {
        if (cellsToSpread == 0)
        {
            return;
        }
        cellsToSpread--;
        SingleScript<Board>.Instance.SetGoalCounter(GoalCounter);
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        return new GameResult(isWin, scoreValue, StarsCalculator.Calculate(scoreValue), new GoalInfo(GoalInfo.GoalType.Spread,
            Localization.Value("goal_screen.spread_spreaders_goal", true), Localization.Value("end_notification_screen.spread_spreaders_goal_done", true), GoalLeft, 0));
    }
}
