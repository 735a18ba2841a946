using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Scene component on the UI event system's object: turns UI input on and off for the whole game.
/// </summary>
[RequireComponent(typeof(EventSystem))]
public class EventSystemController : SingleScript<EventSystemController>
{
    private EventSystem eventSystem;

    private Coroutine pendingSwitch;

    public static EventSystem EventSystem
    {
        get { return I.eventSystem; }
    }

    public static bool IsActiveAndEnabled
    {
        get { return I.eventSystem.isActiveAndEnabled; }
    }

    private void Awake()
    {
        InitInstance(false);
        eventSystem = GetComponent<EventSystem>();
    }

    /// <summary>
    /// Switches UI input, after delay seconds when delay is above zero. A later call replaces a
    /// switch still waiting, so the last call wins.
    /// </summary>
    public static void SetInputEnabled(bool value = true, float delay = 0f)
    {
        EventSystemController controller = I;
        if (controller.pendingSwitch != null)
        {
            controller.StopCoroutine(controller.pendingSwitch);
            controller.pendingSwitch = null;
        }
        if (delay > 0f)
        {
            controller.pendingSwitch = controller.StartCoroutine(controller.GetRunDeferred(delay, () =>
            {
                controller.pendingSwitch = null;
                controller.eventSystem.enabled = value;
            }));
            return;
        }
        controller.eventSystem.enabled = value;
    }
}
