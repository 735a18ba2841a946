/*
 * Two plain value records for a finished level. LevelFinishedReport carries one play's result,
 * including moves given and bought, goal progress, lives and completion time. LevelFinishedInfo
 * drops the per-play fields and adds loss counters and a start time.
 */
using System;

public struct LevelFinishedReport {
	public int Level;
	public int LevelVersion;
	public int Score;
	public int Stars;
	public int Moves;
	public int UsedBooster1;
	public int UsedBooster2;
	public int UsedBoosterColorBomb;
	public int UsedBoosterUnivBomb;
	public int UsedBoosterButterfly;
	public int GoalCount;
	public int GoalBlockersCount;

	public int MovesGiven { get; set; }
	public int GoalAchieved { get; set; }
	public int MovesBoughtTimes { get; set; }
	public int Lives { get; set; }
	public int TimeCompleted { get; set; }
}

public struct LevelFinishedInfo {
	public int Level;
	public int LevelVersion;
	public int Score;
	public int Stars;
	public int UsedBooster1;
	public int UsedBooster2;
	public int UsedBoosterColorBomb;
	public int UsedBoosterUnivBomb;
	public int UsedBoosterButterfly;
	/// <summary>
	/// Loss counters hold a total and two counts split by cause: running out of moves, or a bomb
	/// exploding.
	/// </summary>
	public int LosesCount;
	public int LosesCountOutOfMoves;
	public int LosesCountBombsExploded;
	public int GoalCount;
	public int GoalBlockersCount;

	public int MovesGiven { get; set; }
	public int MovesBoughtTimes { get; set; }
	public int TimerBombTicksBoughtTimes { get; set; }
	/// <summary>
	/// As a struct member this defaults to DateTime.MinValue until it is set.
	/// </summary>
	public DateTime TimeStarted { get; set; }
}
