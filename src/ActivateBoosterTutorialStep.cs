using System.Collections.Generic;

/// <summary>
/// Tutorial step that asks the player to pick one booster: its button is highlighted, the board
/// ignores touches, and the step is done once that booster is activated.
/// </summary>
public class ActivateBoosterTutorialStep : TutorialStep
{
    public BoosterType TargetBoosterType { get; set; }
    public float Radius { get; set; }

    protected override void Draw(UITutorialDrawer drawer)
    {
        base.Draw(drawer);
        drawer.DrawBoosterHighlight(TargetBoosterType, Radius);
    }

    protected override void DisableBlocks()
    {
        Board.I.BoosterTutorialEnabled = true;
        // The board takes the booster's activation (Board.ActivateBoost asks CanTouch) while its pieces ignore touches.
        Board.I.TutorialBlocksTouch = false;
        SetBoardTouchable(false);
        Board.I.SetSuggestionsActive(false);
    }

    protected override void EnableDisabledBlocks()
    {
        Board.I.TutorialBlocksTouch = true;
        SetBoardTouchable(true);
        Board.I.SetSuggestionsActive(true);
    }

    protected override void SetStepDoneCondition()
    {
        base.SetStepDoneCondition();
        Board.I.BoosterActivatedEvent += BoosterActivatedHandler;
    }

    protected override void ClearStepDoneCondition()
    {
        base.ClearStepDoneCondition();
        Board.I.BoosterActivatedEvent -= BoosterActivatedHandler;
    }

    private void BoosterActivatedHandler(BoosterType boosterType)
    {
        if (boosterType == TargetBoosterType)
        {
            StepDone(boosterType);
        }
    }

    private static void SetBoardTouchable(bool value)
    {
        IEnumerable<Item> items = Board.Instance.GetItems();
        IEnumerable<Cell> cells = Board.Instance.GetCells();
        foreach (var item in items)
        {
            item.CanBeTouched = value;
        }
        foreach (var cell in cells)
        {
            cell.CanBeTouched = value;
        }
    }
}
