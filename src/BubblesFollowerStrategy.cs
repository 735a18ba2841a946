/*
 * Base for camera-follow strategies that track a set of board items. UpdateCameraPosition drops
 * destroyed items and skips the subclass Update when the items' cells match those recorded after
 * the last update. After Update runs, it records the current cells, so the subclass runs only
 * after a move or a change in count.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

public abstract class BubblesFollowerStrategy
{
	private List<Item> bubbles;
	private List<Position> cameraPositions;

	private List<Position> prevBubblesPositions = new List<Position>();

	public BubblesFollowerStrategy(List<Item> bubbles, List<Position> cameraPositions)
	{
		this.bubbles = bubbles;
		this.cameraPositions = cameraPositions;
	}

	public void UpdateCameraPosition()
	{
		bubbles = bubbles.Where(item => item != null).ToList();

		if(BubblesStayOnTheSamePlace(bubbles.Select(x => SingleScript<Board>.I.GetPositionByItem(x).Copy()).ToList()))
		{
			return;
		}

		Update(bubbles, cameraPositions);

		prevBubblesPositions.Clear();
		bubbles.ForEach(x => prevBubblesPositions.Add(SingleScript<Board>.I.GetPositionByItem(x).Copy()));
	}

	public abstract Position GetCameraPosition();

	protected abstract void Update(List<Item> bubbles, List<Position> cameraPositions);

	private bool BubblesStayOnTheSamePlace(List<Position> positions) // compare with prevBubblesPositions
	{
		if(positions.Count != prevBubblesPositions.Count)
		{
			return false;
		}

		// A match needs only that each current cell appears somewhere in the previous list, so the
		// item order does not matter.
		var couencidedPositionsCount = positions.Count(pos => prevBubblesPositions.Any(p => p.Col == pos.Col && p.Row == pos.Row));

		return couencidedPositionsCount == positions.Count;
	}
}
