public enum SyncWithBackendResult
{
    Success,
    SyncSuccess,
    SyncFailed,
    CantLogin,
    FailedToReceiveUserProgress
}
