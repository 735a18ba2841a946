/*
 * Asks checked friends for keys to the world holding the selected blocker's locked level. On VK,
 * game friends get posted unlock requests and a request box, other friends an invite box; on
 * Facebook, unlock requests are posted and one app request goes to all checked friends; otherwise
 * nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeysAskers : IAsker
{
	public AskerType Type
	{
		get { return AskerType.Keys; }
	}

	public void Ask(bool gameFriend, List<string> checkedFriends)
	{
		int worldIndex = AdventureSceneConfig.Instance.GetWorldIndexOfLevel(NSSingleton<BlockerController>.Instance.SelectedBlocker.LockedLevel);
		if (SingleScript<AuthProvider>.Instance.IsVK)
		{
			if (gameFriend)
			{
				RequestController.PostUnlockRequests(checkedFriends, worldIndex);
				// One checked friend is picked at random, since the int Range excludes its upper
				// bound; the id must parse as an integer.
				RequestController.ShowVKRequestBox(int.Parse(checkedFriends[Random.Range(0, checkedFriends.Count)]),
					Localization.Value("blocker_screen.vk_text"));
			}
			else
			{
				RequestController.ShowVKInviteBox();
			}
		}
		else if (SingleScript<AuthProvider>.Instance.IsFB)
		{
			RequestController.PostUnlockRequests(checkedFriends, worldIndex);
			SPFacebook.Instance.AppRequest(
				Localization.Value("ask_keys.fb_message"),
				checkedFriends.ToArray(),
				null,
				null,
				null,
				string.Empty,
				Localization.Value("ask_keys.fb_title")
				);
		}
	}
}
