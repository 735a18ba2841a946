using TMPro;
using UnityEngine;

/// <summary>
/// The score on the result window, counted up to its value when animated.
/// </summary>
public class ScoreAnimator : MonoBehaviour
{
	private const float COUNT_TIME = 1f;

	[SerializeField] private TextMeshProUGUI label;

	private int shownScore;
	private int targetScore;
	private float speed;

	public void AddScore(int score, bool animate)
	{
		targetScore = shownScore + score;
		speed = score / COUNT_TIME;
		if (!animate)
		{
			shownScore = targetScore;
		}
		label.text = shownScore.ToString();
	}

	private void Update()
	{
		if (shownScore >= targetScore)
		{
			return;
		}
		shownScore = Mathf.Min(targetScore, shownScore + Mathf.Max(1, Mathf.RoundToInt(speed * Time.deltaTime)));
		label.text = shownScore.ToString();
	}
}
