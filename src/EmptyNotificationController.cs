/// <summary>
/// Implements the notification interface with no effect: it reports no launching notification and
/// ignores scheduling and cancel requests.
/// </summary>
public class EmptyNotificationController : INotificationController
{
    public LocalNotificationType GetNotificationGameLoadedBy()
    {
        return LocalNotificationType.None;
    }

    public void RefreshLocalNotification(LocalNotificationType type, int expiration)
    {
        
    }

    public void CancelLocalNotification(LocalNotificationType type)
    {
        
    }

    public void CancelAllNotifications()
    {
        
    }
}
