/*
 * Fetches an iOS login ticket with the stored user id. Facebook users log in through LoginFB and
 * others through LoginIOS; GetSocialNetwork returns Facebook or GameCenter by the same flag.
 */
using System;
using UnityEngine;

public class IOSTokenSource : ITokenSource
{
    private string appId = "YOUR_IOS_APP_ID";

    public void FetchTicket(System.Action<string> success, System.Action<string> failed)
    {
        string userId = PlayerProfile.PlayerPrefsUserId;

        Debug.Log("User id " + userId);

        if(!FacebookController.PlayerPrefsIsFbUser)
            RequestController.LoginIOS(appId, userId, success, failed);
        else
            RequestController.LoginFB(appId, userId, success, failed);
    }

    public SocialNetwork GetSocialNetwork()
    {
        return FacebookController.PlayerPrefsIsFbUser ? SocialNetwork.Facebook : SocialNetwork.GameCenter;
    }
}
