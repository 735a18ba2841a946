/// <summary>
/// Booster window that also saves, on every initialisation, that its booster's unlock notice was
/// shown.
/// </summary>
public class BoosterUnlockedWindow : BoosterWindow
{
	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		base.InitializeView(transitionInfo, param);
		SaveManager.SetBoosterUnlockedWindowShown(this.targetBoosterType);
	}
}
