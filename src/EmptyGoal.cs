/*
 * Is the goal used when a level has no real objective. Every counter is zero, it never reports
 * being achieved, and its result carries no score or texts.
 */
using Assets.Scripts.Gameplay;

public class EmptyGoal : IGoal
{
    public EmptyGoal()
    {
    }

    public int GoalCounter
    {
        get { return 0; }
    }

    public int MaxGoalCounter
    {
        get { return 0; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.Empty; }
    }

    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        return CheckGoalAchievedResult.NotAchieved;
    }

    public void ChangeGoalsCount(object param = null)
    {
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
    }

    public GameResult GetResult(int score, bool isWin)
    {
        // The given score is ignored, and 0 is reported for both score and goal achievement.
        return new GameResult(isWin, 0, 0, new GoalInfo(GoalInfo.GoalType.Empty, string.Empty, string.Empty, 0, 0));
    }

    public int GoalLeft
    {
        get { return 0; }
    }
}
