/*
 * Shared base for level-map screens: registers the instance, wires the settings button and escape
 * key, and fades out the loading overlay. Escape returns to the subclass's BackScene only when no
 * window is open and the HUD is idle. Energy and gold buttons open purchase windows, energy only
 * without unlimited energy.
 */
using System;
using UnityEngine;

public abstract class SceneGuiLvlsMap<T> : SceneGui<T> where T: SceneGuiLvlsMap<T>
{
	protected abstract Scenes BackScene { get; }

	[SerializeField] private SettingsButton settingsButton;

	protected virtual void Awake()
	{
		if (Entrypoint.FirstLaunch)
		{
			Entrypoint.FirstLaunch = false;
		}

		InitInstance();

		settingsButton.ClickedEvent += OnSettingsClicked;

		SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked += OnPhysicsEscapeButtonClicked;

		// The overlay fades over 0.1 seconds, then calls the overridable HideLoadingPopupCallback
		// hook.
		HideLoadingPopup(HideLoadingPopupCallback);
	}

	protected virtual void HideLoadingPopupCallback ()
	{
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		settingsButton.ClickedEvent -= OnSettingsClicked;

		if (SingleScript<InputController>.Instance != null)
		{
			SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked -= OnPhysicsEscapeButtonClicked;
		}
	}

	private void OnSettingsClicked()
	{
		var settingsWindow = PlatformSpecificFactory.GetSettingsWindowType();
		OpenPopup(settingsWindow);
	}

	private void HideLoadingPopup(Action onHideAction = null)
	{
		var longLoading = true;
		if (longLoading)
		{
			SingleScript<SceneLoader>.I.HideThroughAlpha(onHideAction, 0.1f);
		}
	}

	private void OnPhysicsEscapeButtonClicked()
	{
		if (!SSingleton<WindowController>.Instance.IsActiveUI
			&& SingleScript<Hud>.I.CurrentState == Hud.State.Idle)
		{
			SingleScript<SceneLoader>.I.ShowThroughAlpha(() =>
			{
				SceneLoader.LoadScene(BackScene);
			});
		}
	}

	[UICallback]
	public void OnAddEnergyClick()
	{
		if (!PlayerProfile.UnlimitedEnergy)
		{
			SoundController.PlaySound(AudioClipName.btn_click);
			OpenPopup(PopupType.GetLivesWindow);
		}
	}

	[UICallback]
	public void OnAddGoldClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click);
		BuyGoldWindow.TryOpen(PopupType.None, 0.1f);
	}

	/// <summary>
	/// Every popup from this screen opens after a 0.1-second delay.
	/// </summary>
	public void OpenPopup(PopupType window)
	{
		SSingleton<WindowController>.Instance.OpenWindow(window, delay: 0.1f);
	}
}
