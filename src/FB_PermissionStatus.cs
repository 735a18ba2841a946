/// <summary>
/// A permission is either Granted (0, the default) or Declined.
/// </summary>
public enum FB_PermissionStatus
{
    Granted,
    Declined
}
