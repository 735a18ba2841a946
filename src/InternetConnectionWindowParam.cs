using System;

/// <summary>
/// What InternetConnectionWindow waits for and does: the request to retry, the actions for
/// reconnected and cancelled, and how many windows of the sequence close on success.
/// </summary>
public class InternetConnectionWindowParam
{
    public BackendRequest BackendRequest;

    public Action ReconnectedAction;

    public Action CancelReconnectAction;

    public bool CloseOnSuccess;

    public int CloseWindowsCountIfReconnected;

    /// <summary>
    /// By default a success closes the connection window and the window that opened it.
    /// </summary>
    public InternetConnectionWindowParam(BackendRequest backendRequest, Action reconnectedAction, Action cancelReconnectAction = null,
        bool closeOnSuccess = true, int closeWindowsCountIfReconnected = 2)
    {
        BackendRequest = backendRequest;
        ReconnectedAction = reconnectedAction;
        CancelReconnectAction = cancelReconnectAction;
        CloseOnSuccess = closeOnSuccess;
        CloseWindowsCountIfReconnected = closeWindowsCountIfReconnected;
    }
}
