/// <summary>
/// Builds a level_started event with LevelVersion and HolidayType as string attributes and the
/// level number as an int metric; unlike the finished event, the version arrives already as text.
/// </summary>
public class LevelStartedEventModel : AnalyticsEventModel
{
    public string LevelVersion;
    public string HolidayType;
    public int Level;

    public LevelStartedEventModel(string levelVersion, int level, string holidayType)
    {
        EventName = AnalyticsEventName.level_started;

        SetAttribute(ref LevelVersion, AnalyticsEventModelParameterName.LevelVersion.ToString(), levelVersion);
        SetAttribute(ref HolidayType, AnalyticsEventModelParameterName.HolidayType.ToString(), holidayType);
        SetMetric(ref Level, AnalyticsEventModelParameterName.Level.ToString(), level);
    }
}
