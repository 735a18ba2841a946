/// <summary>
/// App request state, Pending (0, the default) or Deleted.
/// </summary>
public enum FB_AppRequestState
{
    Pending,
    Deleted
}
