public enum SyncWithBackendResult
{
    Success,
    SyncSuccess = Success,
    SyncFailed,
    CantLogin,
    FailedToReceiveUserProgress = SyncFailed
}
