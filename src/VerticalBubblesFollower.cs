/*
 * Places the camera from the tracked items, preferring those on local positions. The column is the
 * largest camera-position column left of the position Min picks by Row, or 0 if there is none. The
 * row is two above that position's row, clamped at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

internal class VerticalBubblesFollower : BubblesFollowerStrategy
{
	private Position cameraPosition = new Position();

	public VerticalBubblesFollower(List<Item> bubbles, List<Position> cameraPositions) : base(bubbles, cameraPositions)
	{ }

	public override Position GetCameraPosition()
	{
		return cameraPosition;
	}

	protected override void Update(List<Item> bubbles, List<Position> cameraPositions)
	{
		var positions = bubbles.Select(x => SingleScript<Board>.I.GetPositionByItem(x).Copy()).ToList();
		
		if(bubbles.Count == 0)
		{
			return;
		}

		var localPositions = positions.Where(pos => SingleScript<Board>.I.IsPositionLocal(pos)).ToList();

		var bubblePositions = localPositions.Count > 0 ? localPositions : positions;

    	var bubble = bubblePositions.Min(pos => pos.Row); 
		var col = 0;

		foreach (var camPos in cameraPositions)
		{
			if (camPos.Col < bubble.Col && col < camPos.Col)
			{
				col = camPos.Col;
			}
		}

		// Example: row 5 gives 3, and row 1 gives 0. If the board has no cells in that row, the
		// loop walks on to the next row that has cells.
		int targetRow = Math.Max(bubble.Row - 2, 0);

		while (!SingleScript<Board>.Instance.GetCells().Any(x => x.Position.Row.Equals(targetRow)))
		{
			targetRow++;
		}

		cameraPosition = new Position(col, targetRow);
	}
}
