/*
 * Positions the tutorial message panel one and a half rows beyond the highlighted board rows. The
 * x coordinate depends only on screen type. The y coordinate compares the highlighted rows with
 * the middle of the field in local row numbers, moves the panel's pivot to its top or bottom edge
 * to match, and clamps the result to ±330. With no highlighted positions, the panel is centered
 * with a middle pivot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class UITutorialMessage : MonoBehaviour
{
	/// <summary>
	/// Anchored-position units per board row.
	/// </summary>
	private const float ONE_ROW_OFFSET = 110;
	private const float ROW_OFFSET = 1.5f;
	private const float X_ANCHORED_POSITION_HORIZONTAL = 122.21f;
	private const float X_ANCHORED_POSITION_VERTICAL = 0;
	private const float TOP_POSITION_LIMIT = 330;
	private const float BOTTOM_POSITION_LIMIT = -330;
	private const float DEFAULT_X_PIVOT = 0.5f;
	private const float DEFAULY_Y_PIVOT = 0.5f;


	[SerializeField]
	private RectTransform rootTransform;

	public bool IsAvailable()
	{
		return rootTransform != null;
	}

	public void UpdatePosition(List<Position> highlightedPositions)
	{
		rootTransform.anchoredPosition = GetMessageAnchoredPosition(highlightedPositions);
	}


	private Vector2 GetMessageAnchoredPosition(List<Position> highlightedPositions)
	{
		float y = GetTutorialMessageYPosition(highlightedPositions);
		var screenType = ScreenController.I.ScreenType;
		float x = screenType == ScreenType.Horizontal || screenType == ScreenType.SquareHorizontal ? X_ANCHORED_POSITION_HORIZONTAL : X_ANCHORED_POSITION_VERTICAL;
		return new Vector2(x, y);
	}

	private float GetTutorialMessageYPosition(List<Position> highlightedPositions)
	{
		if(highlightedPositions.Count == 0)
		{
			rootTransform.pivot = new Vector2(DEFAULT_X_PIVOT, DEFAULY_Y_PIVOT);
			return 0;
		}
		
		// Middle of the field in local rows. For example, rows 0 to 8 give height 9 and middle 0 +
		// 4.5 - 0.5 = 4.
		List<Position> localPositions = Board.I.Game.field.GetLocalCellsPositions().ToList();
		int minPosition = localPositions.Min(x => x.Row).Row;
		int maxPosition = localPositions.Max(x => x.Row).Row;

		int heightPosition = maxPosition - minPosition + 1;
		float middleRowHeight = minPosition + (float)heightPosition / 2 - DEFAULY_Y_PIVOT;

		List<Position> localHighlightedPositions = Board.I.PositionsToLocal(highlightedPositions);
		int minHighlighted = localHighlightedPositions.Min(x => x.Row).Row;
		int maxHighlighted = localHighlightedPositions.Max(x => x.Row).Row;
		// If the lowest highlighted row is at or past the middle, the target is 1.5 rows before it
		// with pivot y 1; otherwise it is 1.5 rows after the highest with pivot y 0. Example:
		// middle 4 and rows 6 to 7 give target 4.5 and y = 0.5 × 110 = 55.
		bool above = minHighlighted >= middleRowHeight;
		int yPivot = above ? 1 : 0;
		rootTransform.pivot = new Vector2(DEFAULT_X_PIVOT, yPivot);
		float targetRow = above ? minHighlighted - ROW_OFFSET : maxHighlighted + ROW_OFFSET;

		float yPosition = (targetRow - middleRowHeight) * ONE_ROW_OFFSET;
	    // Keeps y within -330 to 330 whatever the row span.
	    return Mathf.Min(Mathf.Max(BOTTOM_POSITION_LIMIT, yPosition), TOP_POSITION_LIMIT);
	}
}
