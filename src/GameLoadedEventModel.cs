/// <summary>
/// Builds a game_loaded event with a NotificationType attribute and a LoadingTime int metric. One
/// constructor takes a LocalNotificationType and stores its member name. The other stores a
/// notification string as given under the same key, so both produce events of the same shape.
/// </summary>
public class GameLoadedEventModel : AnalyticsEventModel
{
    public string NotificationType;
    public int LoadingTime;

    public GameLoadedEventModel(int loadingTime, LocalNotificationType notification)
    {
        EventName = AnalyticsEventName.game_loaded;
        SetAttribute(ref NotificationType, AnalyticsEventModelParameterName.NotificationType.ToString(), notification.ToString());
        SetMetric(ref LoadingTime, AnalyticsEventModelParameterName.LoadingTime.ToString(), loadingTime);
    }

    public GameLoadedEventModel(int loadingTime, string notification)
    {
        EventName = AnalyticsEventName.game_loaded;
        SetAttribute(ref NotificationType, AnalyticsEventModelParameterName.NotificationType.ToString(), notification);
        SetMetric(ref LoadingTime, AnalyticsEventModelParameterName.LoadingTime.ToString(), loadingTime);
    }
}
