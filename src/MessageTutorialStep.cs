/// <summary>
/// Tutorial step that ends either after DelaySeconds when UseAutofade is on, or on the first touch
/// once half a second has passed, whichever comes first. The interrupted flag stops the timer from
/// ending it a second time and tells cleanup whether the touch handler has already been removed.
/// While active, the board's suggested match is stopped.
/// </summary>
public class MessageTutorialStep : TutorialStep
{
	private const float CAN_BE_INTERRUPTED_DELAY_SECONDS = 0.5f;

	public float DelaySeconds;

	public bool UseAutofade;

	private bool interrupted;

	private bool canBeInterrupted;

	protected override void SetStepDoneCondition()
	{
		base.SetStepDoneCondition();
		if (UseAutofade)
		{
			DeferredRun.Run(DelaySeconds, CallStepDoneIfNeccessary);
		}
		// A touch in the first 0.5 seconds is ignored, so it cannot end the step.
		DeferredRun.Run(CAN_BE_INTERRUPTED_DELAY_SECONDS, delegate
		{
			canBeInterrupted = true;
		});
		SingleScript<InputController>.Instance.TouchBegan_Event += TryInterrupt;
	}

	private void TryInterrupt(ScreenTouch touch)
	{
		if (canBeInterrupted)
		{
			SingleScript<InputController>.Instance.TouchBegan_Event -= TryInterrupt;
			interrupted = true;
			StepDone();
		}
	}

	private void CallStepDoneIfNeccessary()
	{
		if (!interrupted)
		{
			StepDone();
		}
	}

	protected override void ClearStepDoneCondition()
	{
		base.ClearStepDoneCondition();
		// TryInterrupt has already unsubscribed itself if a touch ended the step.
		if (!interrupted)
		{
			SingleScript<InputController>.Instance.TouchBegan_Event -= TryInterrupt;
		}
	}

	protected override void DisableBlocks()
	{
		SingleScript<Board>.Instance.StopSuggestedMatch(false);
	}

	protected override void EnableDisabledBlocks()
	{
		SingleScript<Board>.Instance.StopSuggestedMatch(true);
	}
}
