/// <summary>
/// Same values as GK_TimeSpan, TODAY 0 to ALL_TIME 2, declared in reverse.
/// </summary>
public enum GPBoardTimeSpan
{
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
}
