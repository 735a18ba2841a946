/*
 * A match modificator that spreads spreader layers. Extract reports whether a matchable cell
 * without a rubber item already holds a spreader, and Apply adds a fresh spreader layer to a
 * target cell.
 */
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;

public class SpreaderMatchModificator : IMatchModificator
{
    public MatchModificatorType GetMatchModificatorType
    { get { return MatchModificatorType.Spreader; } }

    public bool Extract(Cell cell)
    {
        if (!CanExtract(cell)) return false;

        // CanExtract alone is not enough; the cell must also contain a spreader.
        return cell.ContainsCellType(CellType.Spreader);
    }

    public void Apply(Cell cell)
    {
        var stackableCells = cell.OrderedCells;
        
        bool rubberInCell = cell.CurrentItem != null && cell.CurrentItem.SpecialType == SpecialItemType.Rubber;
		// No layer is added when any layer blocks matching, a spreader is already present, or the
		// cell holds a rubber item.
		if (stackableCells.Any(x => x.IsBlockingMatch()) || stackableCells.Any(x => x.GetCellType() == CellType.Spreader || rubberInCell)) return;
        
        var newSpreaderCell = new SpreaderStackableCell();
        
        // Inserted just before the last entry of OrderedCells, so that last entry stays at the
        // end.
        stackableCells.Insert(stackableCells.Count - 1, newSpreaderCell);

        // Drawing waits for the effect callback, so the new layer is drawn only when the effect
        // runs it.
        Board.Instance.Effect(EffectType.SpreaderEffect, cell.Position, () => { newSpreaderCell.Draw(cell.Position); });

		// Refreshes goal counts after adding a spreader layer.
		Board.I.Goal.ChangeGoalsCount();
    }

    public bool CanExtract(Cell cell)
    {
        return cell.IsMatchable && (cell.CurrentItem == null || cell.CurrentItem.SpecialType != SpecialItemType.Rubber);
    }
}
