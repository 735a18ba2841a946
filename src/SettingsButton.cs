using System;
using UnityEngine;

/// <summary>
/// The map's settings button; the scene GUI listens to ClickedEvent and opens the platform's
/// settings window.
/// </summary>
public class SettingsButton : MonoBehaviour
{
    public event Action ClickedEvent;

    [UICallback]
    public void OnClick()
    {
        if (ClickedEvent != null)
            ClickedEvent();
    }
}
