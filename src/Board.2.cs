using System.Linq;

public partial class Board
{
	/// <summary>
	/// Called when a check found nothing matched. A requested end-of-turn check ends the turn once
	/// every item has come to rest; while items still fall, the request stays for a later frame.
	/// </summary>
	void CheckEndOfTurn()
	{
		if (!_shouldCheckEOT || _items.Any(x => x.IsMoving)) {
			return;
		}
		_shouldCheckEOT = false;
		EndOfTurn();
	}
}
