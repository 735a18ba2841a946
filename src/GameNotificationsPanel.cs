using TMPro;
using UnityEngine;

/// <summary>
/// Praise shown over the board after a chain of matches in one move ("Cool", "Perfect"...), and the
/// shuffling notice. While a message is on, ShowingMessage is true.
/// </summary>
public class GameNotificationsPanel : Script
{
	private const float MESSAGE_TIME = 1.2f;

	/// <summary>
	/// Chains shorter than this earn no praise.
	/// </summary>
	private const int MIN_MATCHES_FOR_MESSAGE = 3;

	[SerializeField] private TextMeshProUGUI messageLabel;

	public bool ShowingMessage { get; private set; }

	public void ShowMessage(GameNotificationType message)
	{
		ShowingMessage = true;
		messageLabel.text = Localization.Value("game_notifications." + message.ToString().ToLower(), true);
		messageLabel.gameObject.SetActive(true);
		StopAllCoroutines();
		RunDeferred(MESSAGE_TIME, () =>
		{
			messageLabel.gameObject.SetActive(false);
			ShowingMessage = false;
		});
	}

	/// <summary>
	/// 3 matches give Cool, 4 VeryCool, 5 Delicious, more Perfect; a shorter chain shows Cool only
	/// when something must be shown.
	/// </summary>
	public void ShowMessage(int matchesInRow, bool shouldShowSomethingAnyway)
	{
		if (matchesInRow < MIN_MATCHES_FOR_MESSAGE)
		{
			if (shouldShowSomethingAnyway)
			{
				ShowMessage(GameNotificationType.Cool);
			}
			return;
		}
		var level = Mathf.Min(matchesInRow - MIN_MATCHES_FOR_MESSAGE, (int)GameNotificationType.Perfect);
		ShowMessage((GameNotificationType)level);
	}
}
