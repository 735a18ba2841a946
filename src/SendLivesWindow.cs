/*
 * A window that closes on escape or Exit: escape uses CloseWindowInSequence when a
 * WindowController instance exists, and Exit plays a click and closes after BUTTON_ACTION_DELAY.
 */
using UnityEngine;

public class SendLivesWindow : BaseWindow
{
    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
    }

    public override void Purge()
    {
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        if (WindowController.Instance != null)
        {
            WindowController.Instance.CloseWindowInSequence();
        }
    }

    public void GameFriendsCategory()
    {
    }

    public void AllFriendsCategory()
    {
    }

    public void SendLives()
    {
    }

    public void SelectAll()
    {
    }

    public void Exit()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        // BUTTON_ACTION_DELAY is applied once by RunDeferred and passed again to CloseWindow.
        RunDeferred(BUTTON_ACTION_DELAY, () => WindowController.Instance.CloseWindow(null, BUTTON_ACTION_DELAY));
    }
}
