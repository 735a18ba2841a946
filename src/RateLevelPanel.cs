using UnityEngine;

/// <summary>
/// The panel on a won level's result that asks the player to rate the level; Init shows it afresh
/// with no rating chosen. A rating button sends its rate for the level just played and shows the
/// rated view.
/// </summary>
public class RateLevelPanel : MonoBehaviour
{
	[SerializeField] private GameObject ratedView;

	public void Init()
	{
		gameObject.SetActive(true);
		ratedView.SetActive(false);
	}

	[UICallback]
	public void Rate(string levelRate)
	{
		SoundController.PlaySound(AudioClipName.btn_click);
		// Levels are reported one-based, as the level reports are.
		RequestController.PostStatisticsLog(new LevelRatedEventModel(PlayerProfile.CurrentLevel() + 1, levelRate));
		ratedView.SetActive(true);
	}
}
