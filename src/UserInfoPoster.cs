/*
 * Sends the current user's profile to the server. When a Facebook profile id is set, the post goes
 * through FacebookController. Otherwise the profile is built from the platform's GetMe JSON, which
 * is parsed into a GameUser and sent with the country code through RequestController.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public static class UserInfoPoster
{
	public static void Post(Action<string> success, Action<string> fail)
	{
		if (!string.IsNullOrEmpty(SSingleton<FacebookController>.I.UserProfile.Id))
		{
			UnityEngine.Debug.Log("Post FB USER INFO");
			SSingleton<FacebookController>.I.PostFbUserInfo(success, fail);
		}
		else
		{
			UnityEngine.Debug.Log("Post GUEST USER INFO");
			PostGuestInfo(success, fail);
		}
	}
	
	private static void PostGuestInfo(Action<string> succes, Action<string> fail)
	{
		var userJson = PlatformSpecificFactory.CreateExternalAsynchCall().GetMe();
		var gameUser = JsonMapper.ToObject<GameUser>(userJson);
		// A missing friends list becomes empty, so the request carries an empty list instead of
		// null.
		var friends = gameUser.FriendsInGame ?? new List<GameFriend>();
		var snFriends = friends.Select(f => f.SnUserId).ToList();
		
		var model = new PostUserProfileModel
		{
			AvatarUrl = gameUser.AvatarUrl,
			Name = gameUser.FirstName + " " + gameUser.LastName,
			SnUserId = gameUser.SnUserId,
			Sex = gameUser.Sex,
			BDate = gameUser.BDate,
			SnFriendsInGame = snFriends,
			Country = AuthProvider.I.UserCountryCode
		};
		
		// On success the caller receives the raw GetMe JSON; the server's response object is
		// ignored.
		RequestController.PostUserInfo(model, o => { succes(userJson); }, fail);
	}
}
