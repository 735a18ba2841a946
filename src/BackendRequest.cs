/*
 * Runs one callback-style backend request and records whether it succeeded, failed or timed out,
 * with retry allowed. The first of success, failure or timeout decides each attempt's state.
 */
using System;
using UnityEngine;
using Assets.Scripts.System.Dto;

public class BackendRequest
{
	/// <summary>
	/// Per-attempt timeout passed to DeferredRun; if it elapses first, Cancel marks the attempt
	/// Failed.
	/// </summary>
	const float MAX_REQUEST_TIME = 6f;

    BackendRequestState state;
    public bool IsDone { get { return State != BackendRequestState.Processing; } }

    readonly Action<Action, Action> request;

    public BackendRequestState State
    {
        get { return state; }
        set { state = value; }
    }

    /// <summary>
    /// Lets only the first outcome of an attempt be recorded; Retry sets it back to true.
    /// </summary>
    bool handleRequestCallback = true;

    int attempt;

    /// <summary>
    /// Sends the first attempt at once; a null request is logged and nothing is sent.
    /// </summary>
    public BackendRequest(Action<Action, Action> request)
    {
        if (request == null)
        {
            Debug.LogError("Cant init null backend request");
            return;
        }

        this.request = request;

        TrySendRequest();
    }

    void TrySendRequest()
    {
        state = BackendRequestState.Processing;
        // The timer is not cancelled on success; it only acts on the attempt that started it.
        attempt++;
        int currentAttempt = attempt;
        DeferredRun.Run(MAX_REQUEST_TIME, () =>
        {
            if (currentAttempt == attempt)
                Cancel();
        });

        SendRequest();
    }

    void SendRequest()
    {
        request(
            () =>
            {
                if (handleRequestCallback)
                {
                    handleRequestCallback = false;
                    state = BackendRequestState.Succeed;
                }
            },
            () =>
            {
                if (handleRequestCallback)
                {
                    handleRequestCallback = false;
                    state = BackendRequestState.Failed;
                }
            });
    }

    public void Retry()
    {
        // Only a finished attempt, whether succeeded or failed, can be retried.
        if (!IsDone)
        {
            Debug.LogError("Trying retry ping request while it is not done");
            return;
        }

        handleRequestCallback = true;
        TrySendRequest();
    }

    public void Cancel()
    {
        if (handleRequestCallback)
        {
            handleRequestCallback = false;
            state = BackendRequestState.Failed;
        }
    }
}
