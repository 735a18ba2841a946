// Stand-in for the Pushwoosh Unity SDK's Pushwoosh: each call is logged; registration is accepted with a token made on
// this device (no push service here, so no push ever arrives).
using System;
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
    private static Pushwoosh _instance;

    public static string ApplicationCode;
    public static string GcmProjectNumber;

    public event Action<string> OnRegisteredForPushNotifications = delegate { };
    public event Action<string> OnFailedToRegisteredForPushNotifications = delegate { };
    public event Action<string> OnPushNotificationsReceived = delegate { };

    private readonly string _hwid = Guid.NewGuid().ToString("N");

    public static Pushwoosh Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("Pushwoosh").AddComponent<Pushwoosh>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public string HWID
    {
        get
        {
            return _hwid;
        }
    }

    // Empty until registered.
    public string PushToken { get; private set; } = string.Empty;

    public void RegisterForPushNotifications()
    {
        Debug.Log("Pushwoosh.RegisterForPushNotifications app=" + ApplicationCode);
        PushToken = Guid.NewGuid().ToString("N");
        OnRegisteredForPushNotifications(PushToken);
    }

    public void UnregisterForPushNotifications()
    {
        Debug.Log("Pushwoosh.UnregisterForPushNotifications");
        PushToken = string.Empty;
    }
}
