/// <summary>
/// Builds a level_rated event with the rate text as a LevelRate attribute and the level number as
/// an int metric.
/// </summary>
public class LevelRatedEventModel : AnalyticsEventModel
{
   public int Level;
   public string LevelRate;

   public LevelRatedEventModel(int level, string levelRate)
   {
      EventName = AnalyticsEventName.level_rated;

      SetAttribute(ref LevelRate, AnalyticsEventModelParameterName.LevelRate.ToString(), levelRate);
      SetMetric(ref Level, AnalyticsEventModelParameterName.Level.ToString(), level);
   }
}
