/*
 * Maps each local notification type to localized title and message keys and to a default delay in
 * seconds. MobileNotificationController uses it when scheduling.
 */
using System;

public class NotificationContent
{
    private const string LIVES_RESTORE_TITLE_KEY = "notifications.lives_restored_title";
    private const string LIVES_RESTORE_MESSAGE_KEY = "notifications.lives_restored_message";

    private const string COME_BACK_TITLE_KEY = "notifciatons.back_title";
    private const string COME_BACK_MESSAGE_KEY = "notifications.back_message";
    /// <summary>
    /// 7 × 24 × 60 × 60 = 604800 seconds.
    /// </summary>
    private const int COME_BACK_DELAY = 7 * 24 * 60 * 60; //7 days

    public NotificationContent()
    {
    }

    public string GetTitle(LocalNotificationType type)
    {
        // A type without a case gives an empty key to Localization.Value.
        return Localization.Value(GetTitleKeyByType(type), true);
    }

    public string GetMessage(LocalNotificationType type)
    {
        return Localization.Value(GetMessageKeyByType(type), true);
    }

    /// <summary>
    /// -1 means the type has no default delay. A refresh for AllLivesRestored without a positive
    /// expiration therefore schedules with -1.
    /// </summary>
    public int GetDurationInSeconds(LocalNotificationType type)
    {
        switch (type)
        {
            case LocalNotificationType.AllLivesRestored:
                return -1;
            case LocalNotificationType.ComeBack:
                return COME_BACK_DELAY;
            default:
                return -1;
        }
    }

    private string GetTitleKeyByType(LocalNotificationType type)
    {
        switch (type)
        {
            case LocalNotificationType.AllLivesRestored:
                return LIVES_RESTORE_TITLE_KEY;
            case LocalNotificationType.ComeBack:
                return COME_BACK_TITLE_KEY;
            default:
                return String.Empty;
        }
    }

    private string GetMessageKeyByType(LocalNotificationType type)
    {
        switch (type)
        {
            case LocalNotificationType.AllLivesRestored:
                return LIVES_RESTORE_MESSAGE_KEY;
            case LocalNotificationType.ComeBack:
                return COME_BACK_MESSAGE_KEY;
            default:
                return String.Empty;
        }
    }
}
