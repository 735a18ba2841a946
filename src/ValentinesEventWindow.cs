/*
 * Holiday popup that either invites the player into the holiday scene or, while a holiday level is
 * being played, switches to completed texts and returns to the adventure scene. Both the play
 * button and exit go through OpenAdventureScene, which picks the target scene from the same
 * PlayingHolidayLevel flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValentinesEventWindow : BonusEventsWindow
{
  private const string EVENT_IS_DONE_HEADER_KEY = "valentines_event.done_header";
  private const string AVAILABLE_INFO_TEXT_KEY = "valentines_event.info";
  private const string EVENT_IS_DONE_INFO_TEXT_KEY = "valentines_event.done_info";
  private const string EVENT_IS_DONE_BUTTON_KEY = "valentines_event.get_reward_button";
  [SerializeField]
  private Localize headerText;
  [SerializeField]
  private Localize infoText;
  [SerializeField]
  private Button playButton;
  [SerializeField]
  private Localize playButtonText;
  [SerializeField]
  private Button notAvailableButton;

  public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
  {
    // With more than 6 levels opened, the play button replaces the not-available one; otherwise
    // both are left as they are.
    if (PlayerProfile.GetOpenedLevelNum(new LevelsProgressType?()) > 6)
    {
      this.playButton.gameObject.SetActive(true);
      this.notAvailableButton.gameObject.SetActive(false);
    }
    if (!SSingleton<HolidayController>.Instance.PlayingHolidayLevel)
      return;
    this.headerText.ResetLocalizationText("valentines_event.done_header");
    this.infoText.ResetLocalizationText("valentines_event.done_info");
    this.playButtonText.ResetLocalizationText("valentines_event.get_reward_button");
    // Exit now loads a scene instead of only closing the window.
    this.OnExitClickedAction = new System.Action(this.OpenAdventureScene);
  }

  public void OnEventButtonClick()
  {
    SoundController.PlaySound(AudioClipName.btn_click_2);
    if (!SSingleton<HolidayController>.Instance.PlayingHolidayLevel)
      NSSingleton<BonusEventsActivator>.Instance.BonusEventActivation(() => SceneLoader.CurScene == Scenes.HolidayScene);
    this.OpenAdventureScene();
  }

  private void OpenAdventureScene()
  {
    SSingleton<WindowController>.Instance.CloseWindow(() =>
    {
      SingleScript<SceneLoader>.I.ShowThroughAlpha(() =>
      {
        // Holiday scene from outside a holiday level, adventure scene from inside one.
        Scenes sceneType = !SSingleton<HolidayController>.Instance.PlayingHolidayLevel ? Scenes.HolidayScene : Scenes.AdventureScene;
        ISceneLoadAffecter[] sceneLoadAffecters = new ISceneLoadAffecter[1]
        {
          SSingleton<WindowController>.Instance
        };
        bool animate = false;
        SceneLoader.LoadScene(sceneType, sceneLoadAffecters, animate);
      });
    }, BaseWindow.BUTTON_ACTION_DELAY);
  }
}
