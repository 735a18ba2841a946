/// <summary>
/// How a sync with the backend ended. The sync names its results Success and
/// FailedToReceiveUserProgress; a "buy later" order waits for SyncSuccess and SyncFailed, the
/// same results under other names.
/// </summary>
public enum SyncWithBackendResult
{
    Success,
    SyncSuccess = Success,
    CantLogin,
    FailedToReceiveUserProgress,
    SyncFailed = FailedToReceiveUserProgress
}
