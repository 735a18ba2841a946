using UnityEngine;

/// <summary>
/// The gold counter shown on top of the windows that sell for gold. Made from
/// WindowsStuffPrefabs.goldPanel on the windows canvas the first time it is shown.
/// </summary>
public static class GoldPanel
{
    /// <summary>
    /// How long a window waits after hiding the panel before it closes or opens the next one.
    /// </summary>
    public const float CloseTimeForWindows = 0.2f;

    private static GameObject panel;

    public static void Show()
    {
        if (panel == null)
        {
            panel = Object.Instantiate(WindowsStuffPrefabs.I.goldPanel, SSingleton<WindowController>.I.CanvasTransform);
        }
        // Drawn over the window that asked for it.
        panel.transform.SetAsLastSibling();
        panel.SetActive(true);
    }

    public static void Hide()
    {
        if (panel != null)
        {
            panel.SetActive(false);
        }
    }
}
