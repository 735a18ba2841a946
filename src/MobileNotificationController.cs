/*
 * Schedules and tracks local notifications through UM_NotificationController, keeping one
 * in-memory list of entries and a persisted type-by-id mapping in SaveManager. On Awake it
 * subscribes to the Android launch notification id and reloads pending Android notifications. Then
 * it starts a coroutine that drops entries about to fire. A refresh cancels the tracked
 * notification of the same type before scheduling a new one, so each type is replaced rather than
 * stacked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MobileNotificationController : SSingleton<MobileNotificationController>, INotificationController
{
    /// <summary>
    /// Entries with fewer than 5 seconds left, including ones already past, are cancelled by the
    /// checking coroutine.
    /// </summary>
    private const int NOTIFICATION_SECONDS_DELAY = 5;

    private List<CommonNotificationTemplate> myNotifications;
    private NotificationContent notificationContent;

    /// <summary>
    /// As a struct, the entry compares by value, so the default instance serves as the not-found
    /// marker after FirstOrDefault.
    /// </summary>
    private struct CommonNotificationTemplate
    {
        public LocalNotificationType Type;
        public int Id;
        public string Title;
        public string Message;
        public DateTime Date;

        public int SecondsLeft
        {
            // Goes negative once the fire time has passed.
            get { return (int)(Date - DateTime.Now).TotalSeconds; }
        }
    }


    /// <summary>
    /// Stays None unless the Android launch-id handler runs.
    /// </summary>
    private LocalNotificationType notificationGameLoadedBy;

    public MobileNotificationController()
    {
    }

    void Awake()
    {
        fInitialize();
    }

    public void RefreshLocalNotification(LocalNotificationType type, int expiration = -1)
    {
        CancelNotification(type);

        // A non-positive expiration falls back to the type's delay from NotificationContent.
        int afterSeconds = expiration > 0 ? expiration : GetDurationInSecondsByType(type);
        string title = GetTitleByType(type);
        string message = GetMessageByType(type);

        int id = UM_NotificationController.Instance.ScheduleLocalNotification(title, message, afterSeconds);

        AddMyNotification(type, id, title, message, afterSeconds);
    }

    public void CancelLocalNotification(LocalNotificationType type)
    {
        CancelNotification(type);
    }

    public void CancelAllNotifications()
    {
        myNotifications.ForEach(item => DeleteNotificationTypeById(item.Id));
        myNotifications.Clear();
        UM_NotificationController.Instance.CancelAllLocalNotifications();
    }

    public LocalNotificationType GetNotificationGameLoadedBy()
    {
        Debug.Log("***GetNotificationGameLoadedBy: " + notificationGameLoadedBy);
        return notificationGameLoadedBy;
    }

    #region PrivateMethods
    private void fInitialize()
    {
        notificationContent = new NotificationContent();
        fGetNotificationGameLoadedBy();
        // Outside Android, LoadNotifications returns null, so tracking starts with an empty list.
        myNotifications = LoadNotifications() ?? new List<CommonNotificationTemplate>();

        // Started after the list exists, because the coroutine reads it immediately.
        StartCoroutine(CheckingNotifications());
    }

    private void fGetNotificationGameLoadedBy()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // The handler is subscribed before the id is requested, so the callback can't be
                // missed.
                AndroidNotificationManager.Instance.OnNotificationIdLoaded += fGameLoadedByNotificationHandler;
                AndroidNotificationManager.Instance.LocadAppLaunchNotificationId();
                break;
            default:
                break;
        }
    }

    private void CancelNotification(LocalNotificationType type)
    {
        var notitifaction = myNotifications.FirstOrDefault(item => item.Type == type);

        if (!notitifaction.Equals(default(CommonNotificationTemplate)))
        {
            myNotifications.Remove(notitifaction);
            DeleteNotificationTypeById(notitifaction.Id);
            UM_NotificationController.Instance.CancelLocalNotification(notitifaction.Id);
        }
    }

    /// <summary>
    /// Unlike the type overload, this always deletes the saved type and cancels the scheduled id,
    /// even for an untracked id.
    /// </summary>
    private void CancelNotification(int id)
    {
        var notitifaction = myNotifications.FirstOrDefault(item => item.Id == id);
        if (!notitifaction.Equals(default(CommonNotificationTemplate)))
        {
            myNotifications.Remove(notitifaction);
        }
        DeleteNotificationTypeById(id);
        UM_NotificationController.Instance.CancelLocalNotification(id);
    }

    private List<CommonNotificationTemplate> LoadNotifications()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return
                AndroidNotificationManager.Instance.LoadPendingNotifications(false)
                    .Select(item => GetCommonNotification(item))
                    .ToList();
            default:
                break;
        }
        return null;
    }

    private void AddMyNotification(LocalNotificationType type, int id, string title, string message, int afterSeconds)
    {
        myNotifications.Add(new CommonNotificationTemplate
        {
            Type = type,
            Id = id,
            Title = title,
            Message = message,
            Date = DateTime.Now.AddSeconds(afterSeconds)
        });
        // The type is saved by id so that a launching notification or pending notifications
        // reloaded later can be mapped back to their type.
        SaveNotificationType(type, id);
    }

    private string GetTitleByType(LocalNotificationType type)
    {
        return notificationContent.GetTitle(type);
    }

    private string GetMessageByType(LocalNotificationType type)
    {
        return notificationContent.GetMessage(type);
    }

    private int GetDurationInSecondsByType(LocalNotificationType type)
    {
        return notificationContent.GetDurationInSeconds(type);
    }

    private void SaveNotificationType(LocalNotificationType type, int id)
    {
        SaveManager.SaveLocalNotificationType(type, id);
    }

    private LocalNotificationType GetNotificationTypeById(int id)
    {
        return SaveManager.GetLocalNotificationType(id);
    }

    private void DeleteNotificationTypeById(int id)
    {
        SaveManager.DeleteLocalNotificationType(id);
    }

    private void fGameLoadedByNotificationHandler(int id)
    {
        notificationGameLoadedBy = GetNotificationTypeById(id);
        // Also handed to Entrypoint so code there can learn how the game was opened.
        Entrypoint.LocalNotificationLoadedBy = notificationGameLoadedBy;
    }

    private CommonNotificationTemplate GetCommonNotification(LocalNotificationTemplate androidNotification)
    {
        return new CommonNotificationTemplate
        {
            Type = GetNotificationTypeById(androidNotification.id),
            Id = androidNotification.id,
            Title = androidNotification.title,
            Message = androidNotification.message,
            Date = androidNotification.fireDate
        };
    }


    private IEnumerator CheckingNotifications()
    {
        while (true)
        {
            // Checks one entry per frame, then waits a second before the next pass.
            for (int i = 0; i < myNotifications.Count; i++)
            {
                if (myNotifications[i].SecondsLeft < NOTIFICATION_SECONDS_DELAY)
                    CancelNotification(myNotifications[i].Id);
                yield return null;
            }

            yield return new WaitForSeconds(1);
        }
    }
    #endregion
}
