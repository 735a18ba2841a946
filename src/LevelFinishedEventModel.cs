/// <summary>
/// Builds a level_finished event by copying a LevelFinishedReport, plus a holiday type, into fields
/// and dictionaries. The level version is turned into text with ToString and stored with the
/// holiday type as the two attributes beside InitiateDate. Sixteen report values become int
/// metrics: level, score, moves, stars, five booster usage counts, moves given, goal achieved,
/// moves bought times, lives, time completed, goal count and goal blockers count. Each key is a
/// distinct AnalyticsEventModelParameterName member name, which matters because a repeated key
/// would make the dictionary Add throw.
/// </summary>
public class LevelFinishedEventModel : AnalyticsEventModel
{
   public string LevelVersion;
   public string HolidayType;

   public int Level;
   public int Score;
   public int Moves;

   public int GoalCount;
   public int GoalBlockersCount;
   public int Stars;

   public int UsedBooster1;
   public int UsedBooster2;
   public int UsedBoosterColorBomb;
   public int UsedBoosterUnivBomb;
   public int UsedBoosterButterfly;

   public int MovesGiven;
   public int GoalAchieved;
   public int MovesBoughtTimes;
   public int Lives;
   public int TimeCompleted;
   
   public LevelFinishedEventModel(LevelFinishedReport report, string holidayType)
   {
      EventName = AnalyticsEventName.level_finished;

      SetAttribute(ref LevelVersion, AnalyticsEventModelParameterName.LevelVersion.ToString(), report.LevelVersion.ToString());
      SetAttribute(ref HolidayType, AnalyticsEventModelParameterName.HolidayType.ToString(), holidayType);

      SetMetric(ref Level, AnalyticsEventModelParameterName.Level.ToString(), report.Level);
      SetMetric(ref Score, AnalyticsEventModelParameterName.Score.ToString(), report.Score);
      SetMetric(ref Moves, AnalyticsEventModelParameterName.Moves.ToString(), report.Moves);
      SetMetric(ref Stars, AnalyticsEventModelParameterName.Stars.ToString(), report.Stars);

      SetMetric(ref UsedBooster1, AnalyticsEventModelParameterName.UsedBooster1.ToString(), report.UsedBooster1);
      SetMetric(ref UsedBooster2, AnalyticsEventModelParameterName.UsedBooster2.ToString(), report.UsedBooster2);
      SetMetric(ref UsedBoosterUnivBomb, AnalyticsEventModelParameterName.UsedBoosterUnivBomb.ToString(), report.UsedBoosterUnivBomb);
      SetMetric(ref UsedBoosterColorBomb, AnalyticsEventModelParameterName.UsedBoosterColorBomb.ToString(), report.UsedBoosterColorBomb);
      SetMetric(ref UsedBoosterButterfly, AnalyticsEventModelParameterName.UsedBoosterButterfly.ToString(), report.UsedBoosterButterfly);

      SetMetric(ref MovesGiven, AnalyticsEventModelParameterName.MovesGiven.ToString(), report.MovesGiven);
      SetMetric(ref GoalAchieved, AnalyticsEventModelParameterName.GoalAchieved.ToString(), report.GoalAchieved);
      SetMetric(ref MovesBoughtTimes, AnalyticsEventModelParameterName.MovesBoughtTimes.ToString(), report.MovesBoughtTimes);
      SetMetric(ref Lives, AnalyticsEventModelParameterName.Lives.ToString(), report.Lives);
      SetMetric(ref TimeCompleted, AnalyticsEventModelParameterName.TimeCompleted.ToString(), report.TimeCompleted);

      SetMetric(ref GoalCount, AnalyticsEventModelParameterName.GoalCount.ToString(), report.GoalCount);
      SetMetric(ref GoalBlockersCount, AnalyticsEventModelParameterName.GoalBlockersCount.ToString(), report.GoalBlockersCount);
   }
}
