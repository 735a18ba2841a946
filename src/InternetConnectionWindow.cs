/*
 * Holds a flow while a backend request is retried. InitializeView shows the retry view for a
 * failed request. For any other state it shows the connecting view and waits for the request after
 * MIN_SECONDS_TO_SHOW. WaitRequest polls through DeferredRun until the request is done or cleared,
 * then shows the failure view or closes on success. Close either cancels the request and closes
 * one window with CancelReconnectAction, or on success closes CloseWindowsCountIfReconnected
 * windows with ReconnectedAction or only calls it; either way it clears BackendRequest.
 */
using UnityEngine;

public class InternetConnectionWindow : BaseWindow
{
    private const string NO_CONNECTION_NO_INTERNET_TEXT = "no_connection.no_internet_text";
    private const string NO_CONNECTION_CONNECTION_TEXT = "no_connection.connection_text";
    
    private const float MIN_SECONDS_TO_SHOW = 0.5f;

    [SerializeField] private GameObject _wifiIconBar;
    [SerializeField] private GameObject _wifiIconFailed;
    [SerializeField] private GameObject _retryButton;
    [SerializeField] private Localize   _hintLocalize;
    
    private InternetConnectionWindowParam windowParam;



    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        windowParam = param as InternetConnectionWindowParam;
        if (windowParam == null)
        {
            Debug.LogError("Initilizing internet connection window w/o param");
            return;
        }

        // Processing and any other non-failed state are handled the same way: wait with the
        // minimum display delay.
        switch (windowParam.BackendRequest.State)
        {
            case BackendRequestState.Processing:
                WaitRequestCompleted(true);
                break;
            case BackendRequestState.Failed:
                SetFailed();
                break;
            default:
                WaitRequestCompleted(true);
                break;
        }
    }

    public override void Purge()
    {
        
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
    }

    #region Internet Actions
    public void OnRetryClick()
    {
        windowParam.BackendRequest.Retry();
        // A retry waits at once, without the opening delay.
        WaitRequestCompleted(false);
    }

    private void Close(bool reconnected)
    {
        // Close has already run once when the request is null, so each opening produces at most
        // one outcome.
        if (windowParam.BackendRequest == null) return;

        if (!reconnected)
        {
            windowParam.BackendRequest.Cancel();

            // cancel seqence when failed
            SSingleton<WindowController>.I.CloseWindowInSequence(1, windowParam.CancelReconnectAction, BUTTON_ACTION_DELAY);
        }
        else if (windowParam.CloseOnSuccess)
        {
            // close internet window and calling from seqence window
            SSingleton<WindowController>.I.CloseWindowInSequence(windowParam.CloseWindowsCountIfReconnected, windowParam.ReconnectedAction, BUTTON_ACTION_DELAY);
        }
        else
        {
            if (windowParam.ReconnectedAction != null)
                windowParam.ReconnectedAction();
        }

        // Clearing the request also makes any pending WaitRequest condition true and its
        // completion branch skip.
        windowParam.BackendRequest = null;
    }
    #endregion


    public void Exit()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        Close(false);
    }


    #region UI Actions
    private void WaitRequestCompleted(bool opening)
    {
        SetConnecting();

        // Only the first wait after opening is delayed, so the connecting view stays up at least
        // MIN_SECONDS_TO_SHOW.
        if (!opening)
        {
            WaitRequest();
        }
        else
        {
            DeferredRun.Run(MIN_SECONDS_TO_SHOW, () => WaitRequest());
        }
    }

    private void WaitRequest()
    {
        // The first delegate is polled as the completion condition; the second runs once it holds.
        DeferredRun.Run(() =>
            {
                return windowParam.BackendRequest == null ||
                    windowParam.BackendRequest.IsDone;
            },

                () => //when completed
                {
                    if (windowParam.BackendRequest != null)
                    {
                        switch (windowParam.BackendRequest.State)
                        {
                            case BackendRequestState.Failed:
                                SetFailed();
                                break;
                            case BackendRequestState.Succeed:
                                Close(true);
                                break;
                            default:
                                Debug.LogError("InternetConnectionWindow : Wait request completed : Unexpected request state : " + windowParam.BackendRequest.State);
                                break;
                        }
                    }
                });
    }


    private void SetConnecting()
    {
        _hintLocalize.ResetLocalizationText(NO_CONNECTION_CONNECTION_TEXT);
        _wifiIconBar.SetActive(true);
        _wifiIconFailed.SetActive(false);
        _retryButton.SetActive(false);
    }

    private void SetFailed()
    {
        _hintLocalize.ResetLocalizationText(NO_CONNECTION_NO_INTERNET_TEXT);
        _wifiIconBar.SetActive(false);
        _wifiIconFailed.SetActive(true);
        _retryButton.SetActive(true);
    }
    #endregion

}
