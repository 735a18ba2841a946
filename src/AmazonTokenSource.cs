/// <summary>
/// Fetches a login ticket for the stored user id. It uses Facebook login when
/// FacebookController.PlayerPrefsIsFbUser is set and Amazon login otherwise, and GetSocialNetwork
/// reports the same choice.
/// </summary>
public class AmazonTokenSource : ITokenSource
{
    private const string appId = "YOUR_ANDROID_APP_ID";

    public void FetchTicket(System.Action<string> success, System.Action<string> failed)
    {
        string userId = PlayerProfile.PlayerPrefsUserId;

        // Both branches hand the caller's callbacks straight to RequestController, which reports
        // success or failure.
        if (!FacebookController.PlayerPrefsIsFbUser)
        {
            UnityEngine.Debug.Log("LOGIN AMAZON");
            RequestController.LoginAmazon(appId, userId, success, failed);
        } else
        {
            UnityEngine.Debug.Log("LOGIN FB");
            RequestController.LoginFB(appId, userId, success, failed);
        }
    }

    public SocialNetwork GetSocialNetwork()
    {
        return FacebookController.PlayerPrefsIsFbUser ? SocialNetwork.Facebook : SocialNetwork.Amazon;
    }
}
