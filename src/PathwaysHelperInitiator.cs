/*
 * Turns on the pathway helper only for boards with portals, or with cells pointing sideways (or
 * up, unless the goal has bottles). After the board's init event it waits for the next window hide
 * and runs the executer once unless the game is finished. It then keeps waiting for the board to
 * calm down and runs the executer again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathwaysHelperInitiator : MonoBehaviour
{
	private const float BOARD_IS_CALMED_DOWN_DELAY = 10f;

	[SerializeField]
	private PathwaysHelperExecuter executer;

	private void Awake()
	{
		SingleScript<Board>.I.InitiedEvent += BoardInitedEventHandler;
	}

	private void BoardInitedEventHandler(int levelNum)
	{
		// Unsubscribes first, so the handler runs for only one init.
		SingleScript<Board>.I.InitiedEvent -= BoardInitedEventHandler;
		if (IsEnabled())
		{
			WindowController.Hide_Event += FindGoalsWindowHiddenHandler;
		}
	}

	private void FindGoalsWindowHiddenHandler(object obj)
	{
		WindowController.Hide_Event -= FindGoalsWindowHiddenHandler;
		Initiate();
		AssociateInitiateEvents();
	}

	private bool IsEnabled()
	{
		return SingleScript<Board>.I.HasPortals || BoardHasUnusualPathways();
	}

	private bool BoardHasUnusualPathways()
	{
		List<Direction> unusualDirections = new List<Direction>
		{
			Direction.Left,
			Direction.Right
		};
		if (!(SingleScript<Board>.I.Goal is IGoalWithBottles))
		{
			unusualDirections.Add(Direction.Up);
		}
		IEnumerable<Cell> cells = SingleScript<Board>.I.GetCells();
		return LinqExtensions.Any(cells, (Cell x) => LinqExtensions.Any(unusualDirections, (Direction y) => y == x.Direction));
	}

	private void Initiate()
	{
		if (!SingleScript<Board>.I.GameFinished)
		{
			executer.Do();
		}
	}

	private void AssociateInitiateEvents()
	{
		// Re-arms itself inside the callback, so each calm-down triggers one refresh and starts
		// the next wait.
		StartCoroutine(BoardAnalizator.WaitBoardIsCalmedDownCoroutine(BOARD_IS_CALMED_DOWN_DELAY, delegate
		{
			Initiate();
			AssociateInitiateEvents();
		}));
	}
}
