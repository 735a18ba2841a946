/// <summary>
/// Lowercase statistic event names, blocker_opened 0 to game_loaded 4.
/// </summary>
public enum GameStatisticsType
{
    blocker_opened,
    gold_spent,
    level_started,
	level_finished,
    game_loaded
}
