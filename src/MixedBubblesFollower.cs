/*
 * Moves the camera with the tracked items on local positions, and falls back to the last local set
 * when none are local. Each update averages their cells and picks a dominant flow axis from the
 * cells' directions. It then sets the camera's coordinate on that axis near the item whose local
 * run, counted back against that direction, is shortest. GetCameraPosition clamps both coordinates
 * to at least 0.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

internal class MixedBubblesFollower : BubblesFollowerStrategy
{
	private List<Item> lastLocalBubbles = new List<Item>();
	private Position folowingPosition;
	private Position prevCenterPosition;

	public MixedBubblesFollower(List<Item> bubbles, List<Position> cameraPositions) : base(bubbles, cameraPositions)
	{
		// Seeds the fallback with items that are already local, so the first update has something
		// to follow.
		lastLocalBubbles = bubbles.Where(x => SingleScript<Board>.I.IsPositionLocal(SingleScript<Board>.I.GetPositionByItem(x))).ToList();

		var position = cameraPositions.Count > 0 ? cameraPositions[0] : new Position();

		folowingPosition = position.Copy();
		prevCenterPosition = position.Copy();
	}

	public override Position GetCameraPosition()
	{
		return new Position(Mathf.Max(folowingPosition.Col, 0), Mathf.Max(folowingPosition.Row, 0));
	}

	protected override void Update(List<Item> bubbles, List<Position> cameraPositions)
	{
		lastLocalBubbles = lastLocalBubbles.Where(item => item != null).ToList();

        var bubblePositions = bubbles.Select(x => SingleScript<Board>.I.GetPositionByItem(x)).Where(SingleScript<Board>.I.IsPositionLocal).ToList();
		
		if(bubblePositions.Count == 0)
		{
			// No item is local now, so follow the surviving items that were local after the last
			// update.
			bubblePositions.AddRange(lastLocalBubbles.Select(x => SingleScript<Board>.I.GetPositionByItem(x)).ToList());
		}

		if (bubblePositions.Count == 0)
		{
			return;
		}

		var centerPosition = GetCenterMass(bubblePositions);

		var cells = bubblePositions.Select(pos => SingleScript<Board>.I.GetCell(pos)).ToList();
		var direction = GetDirection(cells);
		
		Position bubblePosition;
		var distToBorder = GetMinDistanceToBorder(bubblePositions, direction, out bubblePosition);
		// How far the center moved along the chosen axis since the last update; direction.x == 0
		// means the vertical axis.
		int dist = direction.x == 0 ? 
			centerPosition.Row - prevCenterPosition.Row : 
			centerPosition.Col - prevCenterPosition.Col;

		if(direction.x == 0)
		{
			// Example, direction up, item row 5, distToBorder 3: moving 1 gives min(2, 0) + 2 = 2,
			// so row 7; moving 5 gives min(-2, 0) + 2 = 0, so row 5.
			centerPosition.Row = bubblePosition.Row + (Mathf.Min(distToBorder - dist, 0) + 2)*(int)direction.y;
		}
		else
		{
			centerPosition.Col = bubblePosition.Col + (Mathf.Min(distToBorder - dist, 0) + 2)*(int)direction.x;
		}

		folowingPosition = centerPosition.Copy();
		prevCenterPosition = folowingPosition.Copy();

		lastLocalBubbles.Clear();
		lastLocalBubbles.AddRange(bubblePositions.Select(x => SingleScript<Board>.I.GetItemByPosition(x)).ToList());
	}

	private int GetMinDistanceToBorder(List<Position> bubblePositions, Vector2 direction, out Position bubblePosition)
	{
		int dist = 1;
		var allPositionsSatisfyCondition = false;
		
		while(true)
		{
			// Steps back against the direction one cell at a time, until the cell that far behind
			// some item is no longer local.
			allPositionsSatisfyCondition = bubblePositions.All(pos => SingleScript<Board>.I.IsPositionLocal(pos - new Position((int)direction.x*dist, (int)direction.y*dist)));
			if (!allPositionsSatisfyCondition)
			{
				break;
			}

			dist++;
		}

		// Picks the first item in list order that reached the border at this step.
		bubblePosition = bubblePositions.Find(pos => !SingleScript<Board>.I.IsPositionLocal(pos - new Position((int)direction.x * dist, (int)direction.y * dist))).Copy();
		
		// Returns the last step at which every item was still local: if step 3 fails, it returns
		// 2.
		return dist - 1;
	}

	private Vector2 GetDirection(List<Cell> cells)
	{
		var directions = cells.Select(cell => cell.Direction).ToList();
		var rows = cells.Select(cell => cell.Position.Row).ToList();

		int sumX = 0;
		int sumY = 0;

		for (int i = 0; i < rows.Count; i++)
		{
			if (directions[i] == Direction.Left)
			{
				// The sign flips for rows above WaterLevel, so the same cell direction counts the
				// opposite way above and below it.
				sumX += rows[i] > SingleScript<Board>.I.WaterLevel ? 1 : -1;
			}
			else if (directions[i] == Direction.Right)
			{
				sumX += rows[i] > SingleScript<Board>.I.WaterLevel ? -1 : 1; 
			}
			else if (directions[i] == Direction.Up)
			{
				sumY += rows[i] > SingleScript<Board>.I.WaterLevel ? -1 : 1;
			}
			else if (directions[i] == Direction.Down)
			{
				sumY += rows[i] > SingleScript<Board>.I.WaterLevel ? 1 : -1;
			}
		}
		
		// Ties, including both sums being 0, go to the vertical axis; a sumY of 0 yields down.
		if (Mathf.Abs(sumX) > Mathf.Abs(sumY))
		{
			 return sumX > 0 ? Vector2.right : Vector2.left;
		}

		return sumY > 0 ? Vector2.up : Vector2.down;
	}

	private Position GetCenterMass(List<Position> positions)
	{
		if(positions.Count == 0)
		{
			return new Position();
		}

		var center = new Position();

		positions.ForEach(pos => center += pos);

		center.Col /= positions.Count;
		center.Row /= positions.Count;

		return center;
	}
}
