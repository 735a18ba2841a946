using System.Collections.Generic;

/// <summary>
/// The part of UISpreader its own file calls and does not hold: the threads between spreaders.
/// </summary>
public partial class UISpreader
{
	/// <summary>
	/// Shows the thread towards each line neighbour that is an active spreader and hides the rest.
	/// </summary>
	void UpdateUI()
	{
		var linkedDirections = new List<Direction>();
		foreach (var pos in SingleScript<Board>.I.GetLineNeighbourPositions(parentCell.Position))
		{
			if (activeSpreaders.ContainsKey(pos))
				linkedDirections.Add(GetSpreadDirection(pos));
		}
		foreach (var direction in spreaderThreadByDirection.Keys)
			spreaderThreadByDirection[direction].SetState(linkedDirections.Contains(direction));
	}
}
