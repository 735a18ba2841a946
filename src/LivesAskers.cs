/*
 * Asks checked friends for lives along the same VK and Facebook branches as the key asker, but
 * posts life requests and uses the ask_lives texts; with neither platform it only logs an error.
 */
using System.Collections.Generic;

public class LivesAskers : IAsker
{
	public AskerType Type
	{
		get { return AskerType.Lives; }
	}

	public void Ask(bool gameFriend, List<string> checkedFriends)
	{
		if (SingleScript<AuthProvider>.Instance.IsVK)
		{
			if (gameFriend)
			{
				RequestController.PostLiveRequests(checkedFriends);
				// The VK box goes to one randomly chosen checked friend, whose id must parse as an
				// integer.
				RequestController.ShowVKRequestBox(int.Parse(checkedFriends[UnityEngine.Random.Range(0, checkedFriends.Count)]),
					Localization.Value("ask_lives.vk_text"));
			}
			else
			{
				RequestController.ShowVKInviteBox();
			}
		}
		else if (SingleScript<AuthProvider>.Instance.IsFB)
		{
			RequestController.PostLiveRequests(checkedFriends);
			SPFacebook.Instance.AppRequest(
				Localization.Value("ask_lives.fb_message"),
				checkedFriends.ToArray(),
				null,
				null,
				null,
				string.Empty,
				Localization.Value("ask_lives.fb_title")
				);
		}
		else
		{
			UnityEngine.Debug.LogError("FB is not inited. Where did you find friends, man ?");
		}
	}
}
