
/// <summary>
/// Local notifications: refresh one type with an expiration, cancel one or all of them, and report
/// the type the game was loaded by.
/// </summary>
public interface INotificationController
{
    LocalNotificationType GetNotificationGameLoadedBy();

    void RefreshLocalNotification(LocalNotificationType type, int expiration);
    void CancelLocalNotification(LocalNotificationType type);
    void CancelAllNotifications();
}
