/// <summary>
/// Forwards notification requests to the INotificationController given to
/// StartNotificationController, which must be called first because each method uses that stored
/// controller.
/// </summary>
public class NotificationController : NSSingleton<NotificationController>
{
    private INotificationController notificationController;

    public NotificationController()
    {
    }

    public void StartNotificationController(INotificationController controller)
    {
        notificationController = controller;
    }

    public void RefreshLocalNotification(LocalNotificationType type, int expiration = -1)
    {
        notificationController.RefreshLocalNotification(type, expiration);
    }

    public void CancelLocalNotification(LocalNotificationType type)
    {
        notificationController.CancelLocalNotification(type);
    }

    public void CancelAllNotifications()
    {
        notificationController.CancelAllNotifications();
    }
}
