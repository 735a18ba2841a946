using UnityEngine;
using Assets.Scripts.System;


public class GuestWindow : BaseWindow
{
	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
	}

	public override void Purge()
	{
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		if(SSingleton<WindowController>.Instance != null) {
			SSingleton<WindowController>.Instance.CloseWindow(null, 0.0f);
		}
	}

	public void OnPlayClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);  

		if(SSingleton<FacebookController>.Instance.IsBlockedByProgress)
			return;

        SetInputActive(false);

		RequestController.PostStatisticsLog(new ButtonPressedEvent(ButtonNames.Play_Guest.ToString()), AnalyticsReportType.BasicEvent);
		PlatformSpecificFactory.GetGameStarter().StartGame();
	}

	public void OnFacebookClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2); 

		if(SSingleton<FacebookController>.Instance.IsBlockedByProgress)
			return;

		RequestController.PostStatisticsLog(new ButtonPressedEvent(ButtonNames.Login_Guest.ToString()), AnalyticsReportType.BasicEvent);
		SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.SocialNetworkConnectionWindow, PopupType.GuestWindow, false, BUTTON_ACTION_DELAY);
	}

	/// <summary>
	/// Welcome scene buttons are disabled only while this window holds focus, and OnDisable
	/// re-enables them under the same condition.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		if(SingleScript<SceneGuiWelcom>.Exists && SSingleton<WindowController>.Exists && SSingleton<WindowController>.I.FocusWindow == this) {
			SingleScript<SceneGuiWelcom>.I.ButtonsIsActive = false;
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();

		if(SingleScript<SceneGuiWelcom>.Exists && SSingleton<WindowController>.Exists && SSingleton<WindowController>.I.FocusWindow == this) {
			SingleScript<SceneGuiWelcom>.I.ButtonsIsActive = true;
		}
	}
}
