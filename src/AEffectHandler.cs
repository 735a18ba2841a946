/*
 * Base Unity script for board effects that sweep over a set of positions. Init stores the effect's
 * position, item type and optional match modificators. Start then builds a ScoreLabel from them,
 * and OnDestroy hands that label to the Board. Subclasses pass positions to SearchItemsAndCells,
 * which collects affected items and empty cells and calls the abstract EnteredItem and EnteredCell
 * hooks. The three instance collections remember everything already hit, so later calls on the
 * same handler skip those items and cells. If Init has not run by Start, the label uses a fresh
 * Position and the default item type.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;

public abstract class AEffectHandler : Script
{
	protected Position EffectPosition;
	protected ScoreLabel ScoreLabel;
	protected List<IMatchModificator> StartMatchModificators;

	private ItemType type;

	/// <summary>
	/// Items found at a position that belong to no cell, each with the position where it was found;
	/// consulted by CanActivate.
	/// </summary>
	private Dictionary<Item, Position> collidedItemsWithoutCell = new Dictionary<Item, Position>();
	/// <summary>
	/// Items already handled that belong to a cell; kept for the handler's lifetime.
	/// </summary>
	private List<Item> collidedItemsWithCell = new List<Item>();
	/// <summary>
	/// Empty cells already handled; kept for the handler's lifetime.
	/// </summary>
	private List<Cell> collidedCells  = new List<Cell>();

	protected abstract void EnteredItem(Item item);
	protected abstract void EnteredCell(Cell cell);
	protected abstract IEnumerable<IMatchModificator> GetMatchModificatorsForPosition(Position pos);

	protected virtual void EffectStart()
	{
		if (EffectPosition == null)
			EffectPosition = new Position();

		ScoreLabel = new ScoreLabel(EffectPosition, type, matchType: ScoreLabel.MatchType.SpecialMatch);
	}

	void Start()
	{
		EffectStart();
	}

	protected void Init(Position position, ItemType type, IEnumerable<IMatchModificator> matchModificators = null)
	{
		EffectPosition = position;
		this.type = type;
		if (matchModificators != null)
			StartMatchModificators = (matchModificators as IMatchModificator[] ?? matchModificators.ToArray()).ToList();
	}

	protected virtual void EnteredItemWithoutCell(Item item, Position pos)
	{
		EnteredItem(item);

		// After the subclass hook, the modificators chosen for this position are applied to the
		// board cell at that position.
		SingleScript<Board>.I.GetCell(pos).ApplyMatchModificators(GetMatchModificatorsForPosition(pos));
	}

	protected void AddCellTypeToLabel(Cell cell)
	{
		if (cell == null)
			return;
		// Takes the topmost layer whose cell type counts as matchable; when there is none the
		// label is left unchanged.
		var t = cell.GetTopCellType(e => MatchThreeGame.IsAffectedCellMatchable(e.GetCellType()));
		if (t != null)
			ScoreLabel.AddCellType(t.Value);
	}

	/// <summary>
	/// Gathers the item the board reports at the position plus the cell's current, incoming and
	/// outgoing items, skipping duplicates and items that cannot be affected. An empty result
	/// becomes a single null entry, so the caller's loop still runs once for the position and can
	/// reach the cell.
	/// </summary>
	private List<Item> CollidedItems(Position position, Cell cell)
	{
		List<Item> result = new List<Item>();

		Item item = SingleScript<Board>.Instance.GetItemByPosition(position);
		if (item != null && item.CanBeAffectedByEffect && !result.Contains(item))
			result.Add(item);
		if (cell != null)
		{
			item = cell.CurrentItem;
			if (item != null && item.CanBeAffectedByEffect && !result.Contains(item))
				result.Add(item);
			item = cell.IncomingItem;
			if (item != null && item.CanBeAffectedByEffect && !result.Contains(item))
				result.Add(item);
			item = cell.OutgoingItem;
			if (item != null && item.CanBeAffectedByEffect && !result.Contains(item))
				result.Add(item);
		}

		if (result.Count == 0)
			result.Add(null);

		return result;
	}

	/// <summary>
	/// A cell counts as hit only when it has no current item; otherwise its item is handled
	/// instead.
	/// </summary>
	private Cell CollidedCell(Position pos)
	{
		Cell result = SingleScript<Board>.Instance.GetCell(pos);
		if (result != null && result.CurrentItem == null)
			return result;
		return null;
	}

	protected void SearchItemsAndCells(List<Position> positions)
	{
		List<Cell>cells = new List<Cell>();
		List<Item>items = new List<Item>();
		Dictionary<Item, Position>collidedItems = new Dictionary<Item, Position>();

		for (int i = 0; i < positions.Count; i++)
		{
			Position pos = positions[i];
			// Positions outside the local board are skipped.
			if (!SingleScript<Board>.I.IsPositionLocal(pos))
				continue;

			Cell collidedCell = CollidedCell(pos);
			
			List<Item>collidedItemsList = CollidedItems(pos, collidedCell);

			for (int j = 0; j < collidedItemsList.Count; j++)
			{
				Item collidedItem = collidedItemsList[j];

				Cell c = SingleScript<Board>.Instance.GetCellByItem(collidedItem);
				if (c != null)
				{
					if (CanActivate(collidedItem))
					{
						// Recording the item here, before any hook runs, makes CanActivate reject
						// it on this and every later call.
						collidedItemsWithCell.Add(collidedItem);

						items.Add(collidedItem);
					}
				} else {
					if (collidedItem != null)
					{
						if (CanActivate(collidedItem))
						{
							// Dictionary.Add throws on a repeated key. The CanActivate check above
							// rejects an item already recorded, so an item met at two positions is
							// added only once.
							collidedItemsWithoutCell.Add(collidedItem, pos);

							collidedItems.Add(collidedItem, pos);
						}
					}
					// The empty cell is considered only on this branch, that is when the collided
					// item has no cell.
					if (collidedCell != null)
					{
						if (CanActivate(collidedCell))
						{
							collidedCells.Add(collidedCell);

							cells.Add(collidedCell);
						}
					}
				}
			}
		}

		// Hooks run only after the scan: first cell-less items, then items in cells, then empty
		// cells.
		foreach (KeyValuePair<Item, Position>kvp in collidedItems)
		{
			EnteredItemWithoutCell(kvp.Key, kvp.Value);
		}
		items.ForEach(EnteredItem);
		cells.ForEach(EnteredCell);
	}

	private bool CanActivate(Cell cell)
	{
		return !collidedCells.Contains(cell);
	}

	private bool CanActivate(Item item)
	{
		return !collidedItemsWithoutCell.ContainsKey(item) && !collidedItemsWithCell.Contains(item);
	}

	/// <summary>
	/// The label is submitted to the Board only if EffectStart created one.
	/// </summary>
	private void OnDestroy()
	{
		if (ScoreLabel != null)
			SingleScript<Board>.Instance.ScoreLabelEffect(ScoreLabel);
	}
}
