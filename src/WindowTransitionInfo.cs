/// <summary>
/// How a window came on screen: handed to BaseWindow.InitializeView by WindowController.
/// </summary>
public class WindowTransitionInfo
{
    /// <summary>
    /// The window shown before this one (None when no window was open).
    /// </summary>
    public PopupType PreviousWindowType;
}
