/*
 * Holds the outcome of a match check: matched position groups, a flat list of all matched
 * positions, respawned item states and score labels.
 */
using System.Collections.Generic;

using Assets.Scripts.Gameplay;

public class CheckMatchesResult
{
	public List<Position> MatchedItems { get; private set; }
	public List<ItemInfoState> RespawnedItems { get; set; }
	public List<List<Position>> MatchedItemsGroups { get; private set; }
	public List<ScoreLabel> ScoreLabels;

	public CheckMatchesResult()
	{
		MatchedItems = new List<Position>();
		MatchedItemsGroups = new List<List<Position>>();
		RespawnedItems = new List<ItemInfoState>();
		ScoreLabels = new List<ScoreLabel>();
	}

	/// <summary>
	/// Empty groups are ignored. The list is stored by reference and its positions are also copied
	/// into MatchedItems, so a position in two groups appears there twice.
	/// </summary>
	public void AddMatchedItemsGroup(List<Position> group)
	{
		if (group.Count == 0)
			return;
		MatchedItemsGroups.Add(group);
		foreach (var position in group)
		{
			MatchedItems.Add(position);
		}
	}
}
