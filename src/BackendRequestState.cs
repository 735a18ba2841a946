/// <summary>
/// Backend request status, still Processing (0, the default), Failed or Succeed.
/// </summary>
public enum BackendRequestState
{
    Processing,
    Failed,
    Succeed
}
