/*
 * Popup that takes a Cell as param and logs an error for anything else. Exit or escape plays a
 * click and closes it in sequence with BUTTON_ACTION_DELAY, and Purge plays the close sound.
 */
using System;
using UnityEngine;

public class CellDescriptionWindow : BaseWindow
{
	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		Cell targetCell = param as Cell;
		if (targetCell == null)
		{
			Debug.LogError("Cell description window got non-cell param");
			return;
		}
	}

	public override void Purge()
	{
		SoundController.PlaySound(AudioClipName.msg_wnd_close);
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		if (SSingleton<WindowController>.Instance != null)
		{
			OnExitClick();
		}
	}

	[UICallback]
	public virtual void OnExitClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click);
		SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, BUTTON_ACTION_DELAY);
	}
}
