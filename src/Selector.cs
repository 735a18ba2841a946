/*
 * Queries the field's cells by role. All methods except GetGoalBlockingGlobalPositions filter the
 * local cell set, while that one draws from all cells. Results are lazy LINQ sequences that are
 * re-evaluated on each enumeration, except GetMatchableLocalCells, which builds a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;

public class Selector
{
	private Field field;

	public Selector(Field field)
	{
		this.field = field;
	}

	public IEnumerable<Cell> GetChocolatePositions ()
	{
		// A cell qualifies if any layer in OrderedCells is a ChocolateStackableCell, not only the
		// top one.
		return field.GetLocalCells ().Where (p => p.OrderedCells.Any (x => x is ChocolateStackableCell));
	}

	public IEnumerable<Cell> GetGoalBlockingLocalPositions ()
	{
		return field.GetLocalCells ().Where (p => p.IsBlockingGoals);
	}

	public IEnumerable<Cell> GetLocalMovesBlockingPositions ()
	{
		return field.GetLocalCells ().Where (p => p.IsBlockingMoves);
	}

	public IEnumerable<Cell> GetItemsLocalPositions ()
	{
		return field.GetLocalCells ().Where (x => x.CurrentItem != null);
	}

	/// <summary>
	/// Gets the matchable local cells.
	/// </summary>
	/// <returns>The matchable local cells.</returns>
	public List<Assets.Scripts.Gameplay.Position> GetMatchableLocalCells ()
	{
		return field.GetLocalCells ().Where (x => x.IsMatchable).Select (x => x.Position).ToList ();
	}

	public IEnumerable<Assets.Scripts.Gameplay.Position> GetGoalBlockingGlobalPositions ()
	{
		return field.GetAllCells ().Where (p => p.IsBlockingGoals).Select (p => p.Position);
	}

	public IEnumerable<Cell> GetMatchableCells ()
	{
		// This is stricter than GetMatchableLocalCells: the cell must also hold an item whose type
		// is not ItemType.None.
		return field.GetLocalCells ().Where (
			p => p.CurrentItem != null && p.CurrentItem.Type != ItemType.None && p.IsMatchable);
	}
}
