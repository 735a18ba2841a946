using TMPro;
using UnityEngine;

/// <summary>
/// The level's score on the HUD.
/// </summary>
public class GameScoreLabel : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI label;

	public void ResetScore()
	{
		SetScore(0);
	}

	public void SetScore(int score)
	{
		label.text = score.ToString();
	}
}
