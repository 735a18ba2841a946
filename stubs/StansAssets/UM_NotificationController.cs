// Stand-in for Ultimate Mobile's UM_NotificationController: local notifications, handed to the Android scheduler as on the game's Android build.
public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        return AndroidNotificationManager.Instance.ScheduleLocalNotification(title, message, seconds);
    }

    public void CancelLocalNotification(int id)
    {
        AndroidNotificationManager.Instance.CancelLocalNotification(id);
    }

    public void CancelAllLocalNotifications()
    {
        AndroidNotificationManager.Instance.CancelAllLocalNotifications();
    }
}
