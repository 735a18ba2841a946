/// <summary>
/// What a level's goal is and how much of it is left, as shown by the goal and result windows.
/// </summary>
public class GoalInfo
{
    public enum GoalType
    {
        Bear,
        HoneyBear,
        Bottle,
        Bubble,
        Chocolate,
        WhiteChocolate,
        BlackChocolate,
        Spread,
        Score,
        Gum,
        Empty
    }

    public GoalInfo(GoalType gameGoalType, string gameGoalInfo, string gameGoalDone, int goalCountLeft, int goalBlockersCountLeft)
    {
        GameGoalType = gameGoalType;
        GameGoalInfo = gameGoalInfo;
        GameGoalDone = gameGoalDone;
        GoalCountLeft = goalCountLeft;
        GoalBlockersCountLeft = goalBlockersCountLeft;
    }

    public GoalType GameGoalType { get; private set; }

    /// <summary>
    /// Text shown while the goal is still to be reached.
    /// </summary>
    public string GameGoalInfo { get; private set; }

    /// <summary>
    /// Text shown once the goal is reached.
    /// </summary>
    public string GameGoalDone { get; private set; }

    public int GoalCountLeft { get; private set; }

    public int GoalBlockersCountLeft { get; private set; }

    public bool Finished { get; set; }
}
