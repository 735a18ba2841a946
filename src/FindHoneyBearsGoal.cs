/*
 * Goal that tracks bee positions. AddBear records each bee and raises the maximum.
 * CheckUiGoalItemsActions frees every bee whose position the board's selector no longer reports as
 * goal-blocked, removing it from the list and the board. CheckIfAchieved compares the bees that
 * remain with the cells now visible.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

/// <summary>
/// Free the bees stuck in single cells: a bee is freed once nothing on its cell blocks the goal.
/// </summary>
public class FindHoneyBearsGoal : IGoal
{
    /// <summary>
    /// Positions of the bees still stuck. The list only shrinks through CheckUiGoalItemsActions.
    /// </summary>
    private readonly List<Position> bears = new List<Position>();
    private int maxGoalCounter;

    public void AddBear(Position position)
    {
        bears.Add(position);
        ++maxGoalCounter;
    }

    public int GoalCounter
    {
        // GoalCounter and GoalLeft are both the bees still stuck; MaxGoalCounter keeps the total
        // that was ever added.
        get { return bears.Count; }
    }

    public int GoalLeft
    {
        get { return bears.Count; }
    }

    public int MaxGoalCounter
    {
        get { return maxGoalCounter; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.HoneyBear; }
    }

    /// <summary>
    /// Bees left but none of them on a visible cell counts as met only locally.
    /// </summary>
    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        if (!bears.Any())
        {
            return CheckGoalAchievedResult.Achieved;
        }
        var positions = gameBoardAbstraction.GetLocalCells().Select(cell => cell.Position).ToList();
        // Example: with bees at (1,1) and (5,5) and only (5,5) among the local cells, the result
        // is NotAchieved; with neither visible, it is LocallyAchieved.
        return bears.Any(positions.Contains) ? CheckGoalAchievedResult.NotAchieved : CheckGoalAchievedResult.LocallyAchieved;
    }

    public void ChangeGoalsCount(object param = null)
    {
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
        var blocked = SingleScript<Board>.I.Selector.GetGoalBlockingGlobalPositions().ToList();
        // The loop walks a copy, because bees are removed from the list inside it.
        foreach (var bear in bears.ToList())
        {
            if (blocked.Contains(bear))
            {
                continue;
            }
            bears.Remove(bear);
            SingleScript<Board>.Instance.DeleteHoneyBear(bear);
        }
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        return new GameResult(isWin, scoreValue, StarsCalculator.Calculate(scoreValue), new GoalInfo(GoalInfo.GoalType.HoneyBear,
            Localization.Value("goal_screen.find_bee_goal", true), Localization.Value("end_notification_screen.find_bee_goal_done", true), GoalLeft, GoalLeft));
    }
}
