/*
 * Tutorial step that draws a suggested match, clears the board's TutorialBlocksTouch flag while
 * active and is valid only when SuggestionInfo is set.
 */
using UnityEngine;

public class InstantSuggestedMatchTutorialStep : TutorialStep
{
	public SuggestionInfo SuggestionInfo;

	protected override void DisableBlocks()
	{
		SingleScript<Board>.Instance.TutorialBlocksTouch = false;
	}

	protected override void EnableDisabledBlocks()
	{
		SingleScript<Board>.Instance.TutorialBlocksTouch = true;
	}

	protected override bool IsCorrect()
	{
		return SuggestionInfo != null;
	}

	protected override void Draw(UITutorialDrawer drawer)
	{
		drawer.DrawSuggestionInfo(SuggestionInfo);
	}

	protected override void SetStepDoneCondition()
	{
		// The step is marked done through DeferredRun.RunAtEoF, not on a touch or a timer.
		DeferredRun.RunAtEoF(StepDone);
	}
}
