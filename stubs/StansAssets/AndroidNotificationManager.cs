// Stand-in for Stan's Assets Android Native's AndroidNotificationManager: keeps the scheduled local notifications in a list.
using System;
using System.Collections.Generic;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    // The launch-notification id when the app was not opened from a notification.
    private const int NoNotificationId = 0;

    public event Action<int> OnNotificationIdLoaded = delegate { };

    private readonly List<LocalNotificationTemplate> _scheduled = new List<LocalNotificationTemplate>();
    private int _lastId = NoNotificationId;

    // Which notification opened the app; a host or test sets it to play a launch from a notification.
    public int LaunchNotificationId { get; set; } = NoNotificationId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        _lastId++;
        _scheduled.Add(new LocalNotificationTemplate(_lastId, title, message, DateTime.Now.AddSeconds(seconds)));
        return _lastId;
    }

    public void CancelLocalNotification(int id)
    {
        _scheduled.RemoveAll(n => n.id == id);
    }

    public void CancelAllLocalNotifications()
    {
        _scheduled.Clear();
    }

    // Notifications still to come; includeAll also returns those whose time has passed.
    public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll)
    {
        return _scheduled.FindAll(n => includeAll || n.fireDate > DateTime.Now);
    }

    public void LocadAppLaunchNotificationId()
    {
        OnNotificationIdLoaded(LaunchNotificationId);
    }
}
