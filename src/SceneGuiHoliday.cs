/*
 * Level-map screen for the holiday event; back and escape lead to the adventure scene.
 */
using UnityEngine;

public class SceneGuiHoliday : SceneGuiLvlsMap<SceneGuiHoliday>
{
	protected override Scenes BackScene
	{
		get { return Scenes.AdventureScene; }
	}

	/// <summary>
	/// Blocks input, waits 0.1 seconds, fades in, then restores input and loads the adventure scene
	/// with window and Facebook controllers as load affecters.
	/// </summary>
	public void OnBackToGameClick()
	{
		EventSystemController.SetInputEnabled(false);
		DeferredRun.Run(0.1f, () =>
		{
			SingleScript<SceneLoader>.I.ShowThroughAlpha(() =>
			{
				EventSystemController.SetInputEnabled(true);
				SceneLoader.LoadScene(Scenes.AdventureScene,
					new ISceneLoadAffecter[] { SSingleton<WindowController>.Instance, SSingleton<FacebookController>.Instance });
			});
		});
	}
	
	/// <summary>
	/// True only when returning from the game scene, no new-level effect with auto-play is pending,
	/// and the holiday levels are not all completed.
	/// </summary>
	private bool NeedShowHudAtStart()
	{
		return (!MapManager.NeedNewLevelEffect || !MapManager.PlayNextLevel) &&
			PlayerProfile.GetCompletedLevelNum() != SSingleton<HolidayController>.I.GetHolidayLevelCount() &&
				SceneLoader.PrevScene == Scenes.Game;
	}
}
