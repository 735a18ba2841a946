// Stand-in for the Google Analytics Plugin for Unity's GoogleAnalyticsV4: a scene component that logs each event.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake()
    {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalyticsV4.LogEvent " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
