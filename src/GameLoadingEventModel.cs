/// <summary>
/// Builds a game_loading progress event with two int metrics, TimeFromStart and LoadedPercent, and
/// no attributes beyond the base InitiateDate.
/// </summary>
public class GameLoadingEventModel : AnalyticsEventModel
{
    public int TimeFromStart;
    public int LoadedPercent;

    public GameLoadingEventModel(int timeFromStart, int loadedPercent)
    {
        EventName = AnalyticsEventName.game_loading;
        
        SetMetric(ref TimeFromStart, AnalyticsEventModelParameterName.TimeFromStart.ToString(), timeFromStart);
        SetMetric(ref LoadedPercent, AnalyticsEventModelParameterName.LoadedPercent.ToString(), loadedPercent);
    }
}
