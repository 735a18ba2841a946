// Stand-in for Stan's Assets Android Native's LocalNotificationTemplate: one scheduled local notification.
using System;

public class LocalNotificationTemplate
{
    private int _id;
    private string _title;
    private string _message;
    private DateTime _fireDate;

    public LocalNotificationTemplate(int id, string title, string message, DateTime fireDate)
    {
        _id = id;
        _title = title;
        _message = message;
        _fireDate = fireDate;
    }

    public int id
    {
        get
        {
            return _id;
        }
    }

    public string title
    {
        get
        {
            return _title;
        }
    }

    public string message
    {
        get
        {
            return _message;
        }
    }

    public DateTime fireDate
    {
        get
        {
            return _fireDate;
        }
    }
}
