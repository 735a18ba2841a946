/// <summary>
/// Same ticket flow as the other platform sources but with Google Play login. Facebook users go
/// through LoginFB and everyone else through LoginGP; GetSocialNetwork returns Facebook or
/// GooglePlayGame by the same flag.
/// </summary>
public class GPTokenSource : ITokenSource
{
    private const string appId = "YOUR_ANDROID_APP_ID";

    public void FetchTicket(System.Action<string> success, System.Action<string> failed)
    {
        string userId = PlayerProfile.PlayerPrefsUserId;

        if (!FacebookController.PlayerPrefsIsFbUser)
            RequestController.LoginGP(appId, userId, success, failed);
        else
            RequestController.LoginFB(appId, userId, success, failed);
    }

    public SocialNetwork GetSocialNetwork()
    {
        return FacebookController.PlayerPrefsIsFbUser ? SocialNetwork.Facebook : SocialNetwork.GooglePlayGame;
    }
}
