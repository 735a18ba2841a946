/*
 * Defines the common run cycle of a tutorial step. Execute runs InitAction, then checks IsCorrect;
 * a step that fails this check returns false without drawing. Otherwise it wraps the caller's
 * callback so that finishing hides the drawer, then draws and arms the subclass's done condition
 * and input blocks. When a subclass calls StepDone, FinishStep undoes those blocks and conditions
 * before the callback runs.
 */
using System;

using Assets.Scripts.Gameplay;

public abstract class TutorialStep
{
	private Action stepDoneCallback;

	public TutorialStep NextStep
	{
		get;
		set;
	}

	public string LocalizeString
	{
		get;
		set;
	}

	public Action InitAction
	{
		get;
		set;
	}

	public bool Execute(UITutorialDrawer drawer, Action stepDoneCallback)
	{
		bool flag = this.InitAction != null;
		if (flag)
		{
			// Runs before IsCorrect so that values filled in here, such as a suggestion, can be
			// checked.
			this.InitAction();
		}
		bool flag2 = !this.IsCorrect();
		bool result;
		if (flag2)
		{
			result = false;
		}
		else
		{
			this.AssociateStepDoneCallback(drawer, stepDoneCallback);
			drawer.StartDrawing();
			this.Draw(drawer);
			drawer.DoDraw();
			this.SetStepDoneCondition();
			this.DisableBlocks();
			result = true;
		}
		return result;
	}

	protected virtual void SetStepDoneCondition()
	{
	}

	protected virtual void ClearStepDoneCondition()
	{
	}

	protected virtual void Draw(UITutorialDrawer drawer)
	{
		drawer.DrawQuestGiverMessage(this.LocalizeString);
	}

	protected virtual bool IsCorrect()
	{
		return !string.IsNullOrEmpty(this.LocalizeString);
	}

	private void AssociateStepDoneCallback(UITutorialDrawer drawer, Action stepDoneCallback)
	{
		this.stepDoneCallback = delegate
		{
			drawer.Hide(stepDoneCallback);
		};
	}

	/// <summary>
	/// Ignores boosterType and finishes the step exactly like StepDone().
	/// </summary>
	protected void StepDone(BoosterType boosterType)
	{
		this.StepDone();
	}

	protected void StepDone()
	{
		this.FinishStep();
		bool flag = this.stepDoneCallback != null;
		if (flag)
		{
			this.stepDoneCallback();
		}
	}

	public void FinishStep()
	{
		this.EnableDisabledBlocks();
		this.ClearStepDoneCondition();
	}

	protected abstract void DisableBlocks();

	protected abstract void EnableDisabledBlocks();
}
