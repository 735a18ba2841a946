/// <summary>
/// An exit or back button whose action depends on the current scene. From AdventureScene it fades
/// and loads WelcomeScene. From HolidayScene it fades back to AdventureScene, with the Facebook
/// controller as a load affecter. In Game it opens the GameExitWindow popup after 0.1 seconds.
/// Elsewhere it loads AdventureScene with the window and Facebook affecters. OnClick also disables
/// input right after scheduling the deferred action.
/// </summary>
public class ExitSettingPanel : ISettingPanel
{

    public override void Init()
    {
    }

    protected override void fOnClick()
    {

        switch (SceneLoader.CurScene)
        {
            case Scenes.AdventureScene:
                SingleScript<SceneLoader>.I.ShowThroughAlpha(() =>
                {
                    SceneLoader.LoadScene(Scenes.WelcomeScene, false);
                });
                break;
            case Scenes.HolidayScene:
                SingleScript<SceneLoader>.I.ShowThroughAlpha(() =>
                {
                    SceneLoader.LoadScene(Scenes.AdventureScene, new ISceneLoadAffecter[] { SSingleton<FacebookController>.Instance }, false);
                });
                break;
            case Scenes.Game:
                SSingleton<WindowController>.Instance.OpenWindow(PopupType.GameExitWindow, delay: 0.1f);
                break;
            default:
                SceneLoader.LoadScene(Scenes.AdventureScene, new ISceneLoadAffecter[] { SSingleton<WindowController>.Instance, SSingleton<FacebookController>.Instance }, true);
                break;
        }
    }

    public override void SliderUpdate()
    {
    }

    public override void OnClick()
    {
        base.OnClick();
        EventSystemController.SetInputEnabled(false);
    }

    protected override void SetEnable(bool value)
    {
    }
}
