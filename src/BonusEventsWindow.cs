/*
 * Base for bonus-event popups: the escape key and the exit button run OnExitClickedAction when a
 * subclass sets one, otherwise the window closes within its sequence after the standard button
 * delay.
 */
using System;

public class BonusEventsWindow : BaseWindow
{
  protected Action OnExitClickedAction { get; set; }

  public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
  {
  }

  public override void Purge()
  {
  }

  public override void OnPhysicsEscapeButtonClicked()
  {
    this.OnExitClick(false);
  }

  public void OnExitClick(bool withSound)
  {
    if (withSound)
      SoundController.PlaySound(AudioClipName.btn_click);
    if (this.OnExitClickedAction != null)
      this.OnExitClickedAction();
    else
      this.OnExitClicked();
  }

  private void OnExitClicked()
  {
    SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, BaseWindow.BUTTON_ACTION_DELAY);
  }
}
