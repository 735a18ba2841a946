/*
 * Shows one suggested swap on the board and finishes once the board reports a successful swap.
 * Draw highlights the matched and moving cells, plus any extra cells, then animates a pointer from
 * the move's start to its end. DisableBlocks captures the board's items, makes each one outside
 * the moving positions untouchable, and turns suggestions off. EnableDisabledBlocks reuses that
 * captured list to restore touch and turn suggestions back on, so DisableBlocks must run before
 * it.
 */
using System.Collections.Generic;
using System.Linq;

public class SuggestedMatchTutorialStep : TutorialStep
{
    public SuggestionInfo SuggestionInfo;

    public List<Assets.Scripts.Gameplay.Position> AdditionalPositionsToHighlight;

    /// <summary>
    /// Item snapshot taken in DisableBlocks and walked again in EnableDisabledBlocks, where null
    /// entries are skipped.
    /// </summary>
    private IEnumerable<Item> items;
    protected override void Draw(UITutorialDrawer drawer)
    {
        base.Draw(drawer);
        drawer.DrawRects(SuggestionInfo.MatchedPositions);
        drawer.DrawRects(SuggestionInfo.MovingPositions);

        if (AdditionalPositionsToHighlight != null)
        {
            drawer.DrawRects(AdditionalPositionsToHighlight);
        }

        drawer.DrawMovingPointer(new Pair<Assets.Scripts.Gameplay.Position>(SuggestionInfo.MoveFromPosition, SuggestionInfo.MoveToPosition), 1f, 1f);
        drawer.DrawSuggestionInfo(SuggestionInfo);
    }

    /// <summary>
    /// Valid only if a suggestion exists, it has at least one moving position, and its matched list
    /// is non-null and non-empty.
    /// </summary>
    protected override bool IsCorrect()
    {
        return base.IsCorrect() && 
                SuggestionInfo != null && 
                SuggestionInfo.MovingPositions.Any() &&
                SuggestionInfo.MatchedPositions != null &&
                SuggestionInfo.MatchedPositions.Count != 0;
    }

    protected override void SetStepDoneCondition()
    {
        base.SetStepDoneCondition();
        // StepDone runs on the next swap the board reports as successful; ClearStepDoneCondition
        // removes the handler again.
        SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent += StepDone;
    }

    protected override void ClearStepDoneCondition()
    {
        SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent -= StepDone;
    }

    protected override void DisableBlocks()
    {
        // EnableDisabledBlocks reads this false value as the sign that items were locked and must
        // be unlocked.
        SingleScript<Board>.Instance.TutorialBlocksTouch = false;
        items = SingleScript<Board>.Instance.GetItems();
        foreach (var item in items)
        {
            if (!SuggestionInfo.MovingPositions.Contains(SingleScript<Board>.Instance.GetPositionByItem(item)))
            {
                item.CanBeTouched = false;
            }
        }
        // Suggestions stay off, and cannot be stopped, for the whole step; EnableDisabledBlocks
        // reverses both settings.
        SingleScript<Board>.Instance.SuggestionsCanBeStopped = false;
        SingleScript<Board>.Instance.SetSuggestionsActive(false);
    }

    protected override void EnableDisabledBlocks()
    {
        // The unlock loop runs only while the flag set by DisableBlocks is still false; a later
        // call finds it true and skips the loop.
        if (SingleScript<Board>.Instance.TutorialBlocksTouch == false)
        {
            SingleScript<Board>.Instance.TutorialBlocksTouch = true;
            foreach (var item in items)
            {
                if (item != null)
                {
                    item.CanBeTouched = true;
                }
            }
        }
        SingleScript<Board>.Instance.SetSuggestionsActive(true);
        SingleScript<Board>.Instance.SuggestionsCanBeStopped = true;
        SingleScript<Board>.Instance.StopSuggestedMatch(false);
    }
}
