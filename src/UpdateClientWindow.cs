/*
 * A window that prompts for a client update. When the bool param is true, the close button is
 * hidden, so neither it nor the escape key can dismiss the window and only Download remains.
 */
using UnityEngine;

public class UpdateClientWindow : BaseWindow
{
    [SerializeField]
    private GameObject closeButton;

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        // The param must be a boxed bool; any other value throws here.
        var updateRequired = (bool) param;
        closeButton.SetActive(!updateRequired);
    }

    public override void Purge()
    {
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        // Escape closes only when closing is allowed, and it does so without the click sound.
        if (closeButton.activeSelf)
        {
            Exit(false);
        }
    }

    public void Exit()
    {
        Exit(true);
    }

    public void Exit(bool withSound)
    {
        if (withSound)
        {
            SoundController.PlaySound(AudioClipName.btn_click);
        }

        // Closing waits BUTTON_ACTION_DELAY, which leaves time for the click sound to play.
        RunDeferred(BUTTON_ACTION_DELAY, () => SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, BUTTON_ACTION_DELAY));
    }

    [UICallback]
    public void Download()
    {
        Application.OpenURL(PlatformSpecificFactory.GetStoreURL());
    }
}
