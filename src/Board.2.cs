using System.Linq;

public partial class Board
{
	/// <summary>
	/// Called when a check found nothing matched. A requested end-of-turn check ends the turn once
	/// every item has come to rest; while items still fall, the request stays for a later frame.
	/// Bombs waiting for their second blast go off first, and the turn goes on while any bomb is still
	/// between or in its blasts.
	/// </summary>
	void CheckEndOfTurn()
	{
		if (!_shouldCheckEOT || _items.Any(x => x.IsMoving)) {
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
}
