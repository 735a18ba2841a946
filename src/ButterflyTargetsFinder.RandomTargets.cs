using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

/// <summary>
/// The random picks GetButterflyTarget falls back on: each takes a random local cell of its kind
/// that is not excluded, or null when there is none.
/// </summary>
public static partial class ButterflyTargetsFinder
{
	private static Cell GetRandomBottlePosition(List<Cell> excluded = null)
	{
		return SingleScript<Board>.I.GetBottleLocalCells()
			.Where(x => excluded == null || !excluded.Contains(x))
			.RandomElement();
	}

	/// <summary>
	/// A cell whose obstacle stands between the player and the goal (see Cell.IsBlockingGoals).
	/// </summary>
	private static Cell GetRandomBlockingGoalPosition(List<Cell> excluded = null)
	{
		return GetRandomLocalCell(excluded, x => x.IsBlockingGoals);
	}

	private static Cell GetRandomMovesBlockingPosition(List<Cell> excluded = null)
	{
		return GetRandomLocalCell(excluded, x => x.IsBlockingMoves);
	}

	/// <summary>
	/// Items already being destroyed are left out, as on a bubble's way.
	/// </summary>
	private static Cell GetRandomItemPosition(List<Cell> excluded = null)
	{
		return GetRandomLocalCell(excluded, x => x.CurrentItem != null && !x.CurrentItem.IsDestroying);
	}

	private static Cell GetRandomLocalCell(List<Cell> excluded, System.Func<Cell, bool> suits)
	{
		return SingleScript<Board>.I.Game.field.GetLocalCells()
			.Where(x => (excluded == null || !excluded.Contains(x)) && suits(x))
			.RandomElement();
	}
}
