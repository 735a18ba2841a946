/// <summary>
/// Goal check outcome; Achieved is another name for TotallyAchieved, both 0, and
/// IGoal.CheckIfAchieved returns it.
/// </summary>
public enum CheckGoalAchievedResult
{
    TotallyAchieved,
    Achieved = TotallyAchieved,
    LocallyAchieved,
    NotAchieved
}
