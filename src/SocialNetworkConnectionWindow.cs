/*
 * Toggles the Facebook connection as soon as it opens: if not logged in it shows the connecting
 * state, tries to log in after 0.5 s, then syncs with the backend and starts the game, or shows
 * the failed state; if already logged in it logs out, syncs and shows the disconnected state.
 * SetState switches the state objects and buttons while the hint label follows each state.
 * _closeInSequence, taken from the open parameter, decides how Exit and Escape close the window.
 */
using UnityEngine;

public class SocialNetworkConnectionWindow : BaseWindow
{
	/// <summary>
	/// Localization keys for the hint label, one per state.
	/// </summary>
	private const string SN_CONNECTION_FB_CONNECTED = "sn_connection.fb_connected";
	private const string SN_CONNECTION_FB_FAILED = "sn_connection.fb_failed";
	private const string SN_CONNECTION_FB_CONNECTING = "sn_connection.fb_connecting";
	private const string SN_CONNECTION_FB_DISCONNECTED = "sn_connection.fb_disconnected";

	private enum State
	{
		Connected = 0,
		Disconnected = 1,
		Connecting = 2,
		Failed = 3
	}

	[SerializeField]
	private GameObject _connecting;
	[SerializeField]
	private GameObject _connected;
	[SerializeField]
	private GameObject _error;
	[SerializeField]
	private GameObject _disconnected;
	[SerializeField]
	private Localize _hintLabel;

	[SerializeField]
	private ActiveButtonSettings _activeOkButton;

	[SerializeField]
	private GameObject _okButton;
	[SerializeField]
	private GameObject _exitButton;
	[SerializeField]
	private Animator _exitButtonAnimator;

	private bool _closeInSequence = true;

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		if(param != null)
		{
			// A non-null param must be a boxed bool; null means a plain close.
			_closeInSequence = (bool)param;
		}
		else
		{
			_closeInSequence = false;
		}

		// True when the player is neither logged in nor has a saved login, which selects the login
		// branch.
		bool needLogin = !SSingleton<FacebookController>.I.IsLoggedInOrSaved;
		if(SSingleton<FacebookController>.Instance == null)
		{
			Debug.Log("FacebookController.Instance == null");
			return;
		}

		if(needLogin)
		{
			SetConnecting();
			RunDeferred(0.5f, () => SSingleton<FacebookController>.Instance.TryLogin(loginResult =>
			{
				if(loginResult)
				{
					if(SSingleton<FacebookController>.Instance != null)
					{
						// The new identity logs in to the backend again and the game starts from the
						// synced progress.
						BackendInteractor.TrySyncWithBackend(syncResult =>
						{
							SetConnected();

							// Input is re-enabled on every login outcome, after the state display
							// has been updated.
							EventSystemController.SetInputEnabled(true);
							PlatformSpecificFactory.GetGameStarter().StartGame();
						}, new DataMerger(DataMergeType.Merge));
					}
					else
					{
						Debug.LogError("LoginAction: FacebookController.Instance == null");
						SetFailed();
						EventSystemController.SetInputEnabled(true);
					}
				}
				else
				{
					SetFailed();
					EventSystemController.SetInputEnabled(true);
				}
			}));
		}
		else
		{
			SetConnecting();
			// Logout, then a merge sync; the disconnected state shows once the sync completes and
			// input returns 0.5 s after that.
			RunDeferred(0.5f, () => SSingleton<FacebookController>.Instance.Logout(() => BackendInteractor.TrySyncWithBackend(syncResult =>
			{
				RunDeferred(0.5f, () => EventSystemController.SetInputEnabled(true));
				SetDisconnected();
			}, new DataMerger(DataMergeType.Merge))));
		}
	}

	public override void Purge()
	{}

	public override void OnPhysicsEscapeButtonClicked()
	{
		// Escape works only while the exit button is visible, which SetState allows in the
		// Connected and Failed states.
		if(_exitButton.activeSelf)
		{
			if(Entrypoint.FirstLaunch)
			{
				// On first launch the close is logged as a statistics event, as in Exit.
				RequestController.PostStatisticsLog(new ButtonPressedEvent(ButtonNames.Facebook_Failed_Close.ToString()), Assets.Scripts.System.AnalyticsReportType.BasicEvent);
			}

			if(SSingleton<WindowController>.Instance != null)
			{
				if (_closeInSequence)
				{
					SSingleton<WindowController>.Instance.CloseWindowInSequence();
				}
				else
				{
					SSingleton<WindowController>.Instance.CloseWindow();
				}
			}
		}
	}

	private void SetState(State state)
	{
		if(_connected != null)
		{
			_connected.SetActive(state == State.Connected);
		}
		if(_error != null)
		{
			_error.SetActive(state == State.Failed);
		}
		if(_disconnected != null)
		{
			_disconnected.SetActive(state == State.Disconnected);
		}
		if(_connecting != null)
		{
			_connecting.SetActive(state == State.Connecting);
		}

		if(_okButton != null)
		{
			// OK is shown in every state except Connecting, while the exit button below appears
			// only for Connected or Failed.
			_okButton.SetActive(state == State.Connected || state == State.Disconnected || state == State.Failed);
		}

		if(_activeOkButton != null)
		{
			_activeOkButton.SetButtonState(state == State.Connected || state == State.Disconnected || state == State.Failed);
		}
		
		if(_exitButton != null)
		{
			_exitButton.SetActive(state == State.Connected || state == State.Failed);
		}

		if(_exitButtonAnimator != null)
		{
			// The exit animator runs in the same states as the OK button.
			_exitButtonAnimator.enabled = state == State.Connected || state == State.Disconnected || state == State.Failed;
		}
	}

	private void SetConnected()
	{
		SetState(State.Connected);

		if(_hintLabel != null)
		{
			_hintLabel.ResetLocalizationText(SN_CONNECTION_FB_CONNECTED);
		}
	}

	private void SetDisconnected()
	{
		SetState(State.Disconnected);
		if(_hintLabel != null)
		{
			_hintLabel.ResetLocalizationText(SN_CONNECTION_FB_DISCONNECTED);

		}
	}

	private void SetConnecting()
	{
		SetState(State.Connecting);
		if(_hintLabel != null)
		{
			_hintLabel.ResetLocalizationText(SN_CONNECTION_FB_CONNECTING);
		}
	}

	private void SetFailed()
	{
		SetState(State.Failed);
		if(_hintLabel != null)
		{
			_hintLabel.ResetLocalizationText(SN_CONNECTION_FB_FAILED);
		}
	}

	public void OnOkClick()
	{
		Exit();
	}

	public void Exit()
	{
		if(Entrypoint.FirstLaunch)
		{
			RequestController.PostStatisticsLog(new ButtonPressedEvent(ButtonNames.Facebook_Failed_Close.ToString()), Assets.Scripts.System.AnalyticsReportType.BasicEvent);
		}

		SoundController.PlaySound(AudioClipName.btn_click);

		// The close waits BUTTON_ACTION_DELAY after the click sound, then closes in sequence or
		// plainly per _closeInSequence.
		RunDeferred(BUTTON_ACTION_DELAY, () =>
			{
				if(_closeInSequence)
				{
					SSingleton<WindowController>.Instance.CloseWindowInSequence();
				}
				else
				{
					SSingleton<WindowController>.Instance.CloseWindow();
				}
			}
		);
	}
}
