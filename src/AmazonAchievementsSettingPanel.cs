/// <summary>
/// An achievements button that Init hides unless the market platform is Amazon; clicking it opens
/// the game service's achievements view.
/// </summary>
public class AmazonAchievementsSettingPanel : ISettingPanel
{
    public override void Init()
    {
        gameObject.SetActive(PlatformSpecificFactory.GetMarketPlatform() == AuthProvider.MarketPlatformType.AMAZON);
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
