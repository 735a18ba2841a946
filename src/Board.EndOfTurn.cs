using System.Linq;

public partial class Board
{
	/// <summary>
	/// Called when a check found nothing matched. A requested end-of-turn check ends the turn once
	/// every item has come to rest, no emptied cell waits for one and every effect has finished (a
	/// flying butterfly still hits its target); until then the request stays for a later frame.
	/// Bombs waiting for their second blast go off first, and the turn goes on while any bomb is still
	/// between or in its blasts.
	/// </summary>
	void CheckEndOfTurn()
	{
		if (!_shouldCheckEOT || _items.Any(x => x.IsMoving) || ItemIsAboutToFall() || !SingleScript<EffectsCreator>.I.AllEffectsDestroied()) {
			return;
		}
		activatingBombsSecondTime = GetReadyForActivateItems();
		activatingBombsSecondTime.ForEach(x => ActivateItem(x, false, false, true));
		if (activatingBombsSecondTime.Count > 0 || _items.Any(x => x.IsBombing)) {
			return;
		}
		_shouldCheckEOT = false;
		EndOfTurn();
	}

	/// <summary>
	/// An empty cell that the next pull fills, from a resting item before it or from its generator.
	/// </summary>
	bool ItemIsAboutToFall()
	{
		System.Func<Cell, bool> canGive = x => x != null && x.CanPushItem() && !x.CurrentItem.IsDestroying && x.CurrentItem.CanMove;
		return _cells.Values.Any(c => c.CanPullItem() && (c.ShouldPullThroughHighPriority() ? canGive(c.PrevHighPriorityCell) : c.PrevLowPriorityCells.Any(canGive)))
			|| _generators.Any(x => x.currentItem == null && x.Enabled && x.CurCell().CanPullItem());
	}
}
