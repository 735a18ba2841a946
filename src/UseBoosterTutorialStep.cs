/*
 * Tutorial step that teaches using the lollipop booster on one board position. Draw cuts a hole
 * over TargetPosition, circles the booster icon and aims a slowed, mirrored pointer at the target
 * cell. DisableBlocks leaves only that cell and its item touchable and turns suggestions off.
 * EnableDisabledBlocks restores touch everywhere, clears the board's booster tutorial flag and
 * turns suggestions back on. The step completes when the board raises LollypopBoosterWasUsedEvent.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class UseBoosterTutorialStep : TutorialStep
{
    /// <summary>
    /// The pointer moves at 0.62 times its computed speed.
    /// </summary>
    private const float POINTER_SPEED_FACTOR = 0.62f;

    public Position TargetPosition { get; set; }
	public float Radius { get; set; }

    protected override void Draw(UITutorialDrawer drawer)
	{
		base.Draw(drawer);
		drawer.DrawRect(TargetPosition);
		// Order matters here. DrawMovingPointer below replaces the pointer target set by this
		// call, leaving the booster icon with only its circle hole.
		drawer.DrawBoosterHighlight(BoosterType.LollipopBoost, Radius);
		Direction direction;
		if(TargetPosition.Col.Equals(0))
		{
			direction = Direction.Left;
		}
		else
		{
			direction = Direction.Right;
		}
		Func<Vector3> targetPositionFunction = () =>
		{
			// Evaluated at draw time and converted to UI coordinates, the space in which
			// DrawPointer projects through the tutorial camera.
			return SingleScript<Board>.Instance.TranslateBoardToUICoordinates(Board.Instance.GetCell(TargetPosition).transform.position);
		};
		
	    drawer.DrawMovingPointer(targetPositionFunction, direction, 1, POINTER_SPEED_FACTOR);
	}

    protected override void DisableBlocks()
    {
        Board.I.TutorialBlocksTouch = false;
        IEnumerable<Item> items = Board.Instance.GetItems();
        IEnumerable<Cell> cells = Board.Instance.GetCells();

        foreach (var item in items)
        {
            // Items are matched by their board position and cells by their own Position, so only
            // TargetPosition stays touchable.
            item.CanBeTouched = Board.Instance.GetPositionByItem(item).Equals(TargetPosition);
        }

        foreach (var cell in cells)
        {
            cell.CanBeTouched = cell.Position.Equals(TargetPosition);
        }
		Board.I.SetSuggestionsActive(false);
    }

    protected override void EnableDisabledBlocks()
    {
        Board.I.TutorialBlocksTouch = true;
        IEnumerable<Item> items = Board.Instance.GetItems();
        IEnumerable<Cell> cells = Board.Instance.GetCells();

        foreach (var item in items)
        {
            item.CanBeTouched = true;
        }

        foreach (var cell in cells)
        {
            cell.CanBeTouched = true;
        }
		// Cleared here, together with restoring touch and suggestions, when the step's
		// restrictions end.
		Board.I.BoosterTutorialEnabled = false;
		Board.I.SetSuggestionsActive(true);
	}

    protected override void SetStepDoneCondition()
    {
        base.SetStepDoneCondition();
        // Paired with the unsubscribe in ClearStepDoneCondition so that StepDone does not stay
        // attached to the board after the step.
        Board.I.LollypopBoosterWasUsedEvent += StepDone;
    }

    protected override void ClearStepDoneCondition()
    {
        base.ClearStepDoneCondition();
        Board.I.LollypopBoosterWasUsedEvent -= StepDone;
    }

    protected override bool IsCorrect()
    {
        // Besides the base checks, the step needs a target position.
        return base.IsCorrect() && TargetPosition != null;
    }
}
