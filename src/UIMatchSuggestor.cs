/*
 * Shows and hides the on-board hint for a suggested move. Init makes a HintParent object under the
 * board and fills a pool of deactivated hint-line copies of the prefab. PlaySuggestedMatch stores
 * the suggestion, animates the moving and matched items, and outlines the matched group by giving
 * pooled lines to cells. HideSuggestedMatch returns every line to the pool and stops the items'
 * animations. Restart destroys the parent and empties the pool, so Init must run again before the
 * next hint.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;
using Position = Assets.Scripts.Gameplay.Position;

[System.Serializable]
public class UIMatchSuggestor {
    #region Hint
    [SerializeField] private Transform _hintLinePrefab;
    private const int DEFAULT_HINT_LINES_COUNT = 8;
    private Transform hintParent;
    #endregion

    /// <summary>
    /// Lines are reused when inactive; the pool grows on demand and is never shrunk except by
    /// Restart.
    /// </summary>
    private List<Transform> hintLinesPool = new List<Transform>();
    
	/// <summary>
	/// Non-null while a hint is shown; it blocks new hints until HideSuggestedMatch clears it.
	/// </summary>
	private SuggestionInfo currentSuggestion;

	/// <summary>
	/// The parent is only created when missing, but each call adds eight more lines to the pool.
	/// </summary>
	public void Init()
    {
        if (hintParent == null)
        {
            hintParent = new GameObject("HintParent").transform;
            hintParent.parent = SingleScript<Board>.Instance.transform;
            hintParent.localPosition = Vector3.zero;
        }

	    for (int i = 0; i < DEFAULT_HINT_LINES_COUNT; i++)
	    {
	        InstantiateHintLine();
	    }
	}
	
    public void Restart()
    {
        HideSuggestedMatch();
        // The pool is cleared before the parent is destroyed, so no entry keeps pointing at the
        // destroyed lines.
        hintLinesPool.Clear();
        UnityExtensions.Destroy(hintParent.gameObject, 0f);
        hintParent = null;
    }


    public void HideSuggestedMatch()
    {
        if (currentSuggestion == null)
        {
            return;
        }
        // Lines are reset first, then each suggested item still active on the board has its
        // animation stopped.
        HideSuggestionBorders();
        foreach (var pos in currentSuggestion.AllPositions)
        {
            var item = SingleScript<Board>.Instance.GetItemByPosition(pos);
            if (item != null && item.gameObject.activeSelf)
            {
                item.Animator.StopAnimation();
            }
        }

        
        currentSuggestion = null;

        
    }
    
    public void PlaySuggestedMatch(SuggestionInfo targetSuggestion)
    {
        // A new suggestion is ignored while one is shown; call HideSuggestedMatch first to replace
        // it.
        if (currentSuggestion != null)
            return;

        currentSuggestion = targetSuggestion;
        MoveSuggestedPoses(currentSuggestion);
        ShowSuggestedMatch();
    }
    
    private void ShowSuggestionBorder(Position position, Cell.BorderPosEnum borderPos)
    {
        // Takes the first inactive line; if every line is in use, a new one is created and added
        // to the pool.
        var tr = hintLinesPool.FirstOrDefault(x => !x.gameObject.activeSelf);
        if (tr == null)
        {
            tr = InstantiateHintLine();
            
        }
        
        var cell = SingleScript<Board>.Instance.GetCell(position);
        if (cell == null)
        {
            return;
        }
        
        cell.SetSuggestionBorder(borderPos, tr);
    }

    private Transform InstantiateHintLine()
    {
        var tr = Object.Instantiate(_hintLinePrefab);
        tr.gameObject.SetActive(false);
        tr.parent = hintParent;
        hintLinesPool.Add(tr);

        return tr;
    }

    private void HideSuggestionBorders()
    {
        // Every line, used or not, is deactivated and put back under hintParent so it can be
        // picked again.
        hintLinesPool.ForEach(x =>
        {
            x.gameObject.SetActive(false);
            x.parent = hintParent;
        });
    }
    
    private void ShowSuggestedMatch()
    {
        if (currentSuggestion == null)
        {
            Debug.LogError("Trying show suggestion while it is null");
            return;
        }
        
        var matchedPositions = currentSuggestion.MatchedPositions;

        // Fewer than two positions give no outline.
        if (matchedPositions == null || matchedPositions.Count < 2)
        {
            return;
        }

        // A border is drawn on each side whose neighbour is outside the match, tracing the group's
        // outer edge; for three in a row, the ends get three sides each and the middle two, giving
        // 8 borders.
        foreach (var position in matchedPositions)
        {
            CheckSuggestedBorder(matchedPositions, position, -1, 0);
            CheckSuggestedBorder(matchedPositions, position, 1, 0);
            CheckSuggestedBorder(matchedPositions, position, 0, -1);
            CheckSuggestedBorder(matchedPositions, position, 0, 1);
        }
    }

    private void CheckSuggestedBorder(List<Position> matchPositions, Position position, int dx, int dy)
    {
        if (!matchPositions.Contains(new Position(position.Col + dx, position.Row + dy)))
        {
            // dx -1 maps to Left and 1 to Right; dy -1 maps to Down and 1 to Up.
            var borderPos = dy == 0 ? (dx == -1 ? Cell.BorderPosEnum.Left : Cell.BorderPosEnum.Right) : (dy == -1 ? Cell.BorderPosEnum.Down : Cell.BorderPosEnum.Up);
            ShowSuggestionBorder(position, borderPos);
        }
    }
    private void MoveSuggestedPoses(SuggestionInfo suggestionInfo)
    {
        var toPosition = suggestionInfo.MoveToPosition;
        var fromPosition = suggestionInfo.MoveFromPosition;
        // Direction is the column and row step from the source to the target, with z set to 0.
        var direction = new Vector3(toPosition.Col - fromPosition.Col, toPosition.Row - fromPosition.Row, 0);

        var item = SingleScript<Board>.Instance.GetItemByPosition(fromPosition);
        if (item != null)
        {
            // Both swapped items get the same direction, the source with argument 1 and the target
            // with argument 2.
            item.Animator.PlaySuggestedMatchAnimation(direction, 1);
        }
        item = SingleScript<Board>.Instance.GetItemByPosition(toPosition);
        if (item != null)
        {
            item.Animator.PlaySuggestedMatchAnimation(direction, 2);
        }
        var positions = suggestionInfo.MatchedPositions;
        
        // The remaining matched items that are not moving get the animation without arguments.
        positions.Where(x => !suggestionInfo.MovingPositions.Contains(x)).ToList().ForEach(i =>
        {
            var item1 = SingleScript<Board>.Instance.GetItemByPosition(i);
            if (item1 != null)
            {
                item1.Animator.PlaySuggestedMatchAnimation(); 
            }
        });
    }
}
