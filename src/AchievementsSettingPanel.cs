/// <summary>
/// A settings button that opens the platform game service's achievements view when clicked; its
/// other hooks do nothing.
/// </summary>
public class AchievementsSettingPanel : ISettingPanel
{
    public override void Init()
    {
    }

    protected override void fOnClick()
    {
        PlatformSpecificFactory.GameServiceShowAchievements();
    }

    public override void SliderUpdate()
    {
    }

    protected override void SetEnable(bool value)
    {
    }
}
