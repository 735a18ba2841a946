using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

/// <summary>
/// Lift the bubbles up to the ropes: each bottle broken raises the water a row (Item.ActivateItem),
/// pieces in the water float up, and a bubble that comes to rest on a rope cell is taken off the
/// board and counts. Bottles may fall meanwhile, within the level's percentages.
/// </summary>
public class LiftBubblesGoal : IGoal, IGoalWithBottles
{
    private readonly List<Position> ropePositions;
    private readonly int cameraFollowerType;
    private readonly int maxBubblesCount;
    private int bubblesCount;

    public LiftBubblesGoal(List<Position> ropePositions, List<Item> bubbles, List<Position> cameraPositions, int cameraFollowerType,
        float minBottlePercent, float maxBottlePercent)
    {
        this.ropePositions = ropePositions;
        this.cameraFollowerType = cameraFollowerType;
        bubblesCount = bubbles.Count(x => x != null);
        maxBubblesCount = bubblesCount;
        this.minBottlePercent = minBottlePercent;
        this.maxBottlePercent = maxBottlePercent;
        CameraPosition = cameraPositions != null && cameraPositions.Any() ? cameraPositions.Last() : new Position(0, 0);
    }

    public float minBottlePercent { get; private set; }

    public float maxBottlePercent { get; private set; }

    /// <summary>
    /// Top-left cell of the 9 by 9 window that follows the bubbles on a tall board.
    /// </summary>
    public Position CameraPosition { get; private set; }

    public int GoalCounter
    {
        get { return bubblesCount; }
    }

    public int GoalLeft
    {
        get { return bubblesCount; }
    }

    public int MaxGoalCounter
    {
        get { return maxBubblesCount; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.Bubble; }
    }

    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        return bubblesCount == 0 ? CheckGoalAchievedResult.Achieved : CheckGoalAchievedResult.NotAchieved;
    }

    public void ChangeGoalsCount(object param = null)
    {
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
        foreach (var position in gameBoardAbstraction.GetGlobalBubblesPositions().ToList())
        {
            var bubble = SingleScript<Board>.I.GetItemByPosition(position);
            if (!ropePositions.Contains(position) || bubble.IsMoving || bubblesCount == 0)
            {
                continue;
            }
            bubblesCount--;
            SingleScript<Board>.Instance.DeleteBubbleEffect(position);
        }
    }

    /// <summary>
    /// Follower type 0 keeps the lowest bubble in the middle of the window, any other the highest.
    /// </summary>
    public void UpdateCameraPosition(List<Position> bubblesPositions, List<Position> cameraPositions)
    {
        if (!bubblesPositions.Any())
        {
            return;
        }
        var row = cameraFollowerType == 0 ? bubblesPositions.Max(x => x.Row).Row : bubblesPositions.Min(x => x.Row).Row;
        row -= Field.MAX_VISIBLE_ROWS_COUNT / 2;
        CameraPosition = new Position(CameraPosition.Col, row > 0 ? row : 0);
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        return new GameResult(isWin, scoreValue, StarsCalculator.Calculate(scoreValue), new GoalInfo(GoalInfo.GoalType.Bubble,
            Localization.Value("goal_screen.lift_bubbles_goal", true), Localization.Value("end_notification_screen.lift_bubbles_goal_done", true), GoalLeft, GoalLeft));
    }
}
