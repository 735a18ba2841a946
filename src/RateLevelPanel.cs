using UnityEngine;

/// <summary>
/// The panel on a won level's result that asks the player to rate the level; Init shows it afresh
/// with no rating chosen.
/// </summary>
public class RateLevelPanel : MonoBehaviour
{
	[SerializeField] private GameObject ratedView;

	public void Init()
	{
		gameObject.SetActive(true);
		ratedView.SetActive(false);
	}
}
