using TMPro;
using UnityEngine;

/// <summary>
/// The level's score on the HUD, with its panel's score bar filled towards the third star's score
/// and a star lit for each star's score passed.
/// </summary>
public class GameScoreLabel : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI label;

	public void ResetScore()
	{
		label.text = "0";
		SceneGuiGame.Instance.FillProgressBar(GetComponentInParent<OrientationPanel>(), 0f);
	}

	public void SetScore(int score)
	{
		label.text = score.ToString();
		var panel = GetComponentInParent<OrientationPanel>();
		var thirdStarScore = Board.I.curGameInfoState.LevelOptionsInfo.ThirdStarScore;
		SceneGuiGame.Instance.FillProgressBar(panel, Mathf.Min(1f, (float)score / thirdStarScore));
		for (int i = 0; i < StarsCalculator.Calculate(score); i++)
		{
			SceneGuiGame.Instance.MakeStarAchieved(panel, i);
		}
	}
}
