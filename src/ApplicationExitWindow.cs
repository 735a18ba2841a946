/*
 * An exit-confirmation window. The escape key closes it at once, and play and exit close it after
 * the button delay. Quit turns off input, waits the delay, then closes the window and quits the
 * application.
 */
using System;
using UnityEngine;

public class ApplicationExitWindow : BaseWindow
{
  public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
  {
  }

  public override void Purge()
  {
  }

  public override void OnPhysicsEscapeButtonClicked()
  {
    if (!(SSingleton<WindowController>.Instance != null))
      return;
    SSingleton<WindowController>.Instance.CloseWindow(null, 0.0f);
  }

  public void OnPlayClick()
  {
    this.OnExitClick();
  }

  public void OnQuitClick()
  {
    SoundController.PlaySound(AudioClipName.btn_click);
    this.SetInputActive(false);
    // Input is turned off before the delay so no other button on the window can react while
    // quitting is pending.
    this.RunDeferred(BUTTON_ACTION_DELAY, () =>
    {
      SSingleton<WindowController>.Instance.CloseWindow(null, 0.0f);
      Application.Quit();
    });
  }

  public void OnExitClick()
  {
    SoundController.PlaySound(AudioClipName.btn_click);
    SSingleton<WindowController>.Instance.CloseWindow(null, BUTTON_ACTION_DELAY);
  }
}
