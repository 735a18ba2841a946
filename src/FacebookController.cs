using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's Facebook sign-in through the SPFacebook plugin. The signed-in state is also kept in
/// PlayerPrefs ("IsFB"), so a player who signed in once counts as a Facebook user on later runs
/// until they log out. While a sign-in or log-out runs, IsBlockedByProgress holds other actions
/// back and scene loads wait (IsReady).
/// </summary>
public class FacebookController : SSingleton<FacebookController>, ISceneLoadAffecter
{
    private const string IsFbUserKey = "IsFB";

    public event Action OnLogOutEvent = delegate { };

    public static bool PlayerPrefsIsFbUser
    {
        get { return PlayerPrefs.GetInt(IsFbUserKey, 0) == 1; }
        private set
        {
            PlayerPrefs.SetInt(IsFbUserKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool IsBlockedByProgress { get; private set; }

    public bool IsReady
    {
        get { return !IsBlockedByProgress; }
    }

    public bool IsFbLoggedIn
    {
        get { return SPFacebook.Instance.IsLoggedIn; }
    }

    public bool IsLoggedInOrSaved
    {
        get { return IsFbLoggedIn || PlayerPrefsIsFbUser; }
    }

    /// <summary>
    /// The signed-in user's profile; an empty profile (no Id) when nobody is signed in.
    /// </summary>
    public FB_UserInfo UserProfile
    {
        get { return SPFacebook.Instance.userInfo ?? new FB_UserInfo(); }
    }

    public void OnlyInitFbPlugin()
    {
        if (!SPFacebook.Instance.IsInited)
        {
            SPFacebook.Instance.Init();
        }
    }

    /// <summary>
    /// Signs in and reports whether it worked. A new identity needs a new backend ticket, so the
    /// backend login state is reset on success.
    /// </summary>
    public void TryLogin(Action<bool> result)
    {
        IsBlockedByProgress = true;
        OnlyInitFbPlugin();
        Action<FB_Result> onAuth = null;
        onAuth = authResult =>
        {
            SPFacebook.OnAuthCompleteAction -= onAuth;
            bool success = string.IsNullOrEmpty(authResult.Error) && IsFbLoggedIn;
            Log("login " + (success ? "succeeded" : "failed: " + authResult.Error));
            if (success)
            {
                PlayerPrefsIsFbUser = true;
                BackendInteractor.ResetLoginState();
            }
            IsBlockedByProgress = false;
            result(success);
        };
        SPFacebook.OnAuthCompleteAction += onAuth;
        SPFacebook.Instance.Login();
    }

    public void Logout(Action result)
    {
        IsBlockedByProgress = true;
        SPFacebook.Instance.Logout();
        PlayerPrefsIsFbUser = false;
        BackendInteractor.ResetLoginState();
        IsBlockedByProgress = false;
        OnLogOutEvent();
        result();
    }

    public void Log(string message)
    {
        Debug.Log("FacebookController: " + message);
    }

    /// <summary>
    /// Posts the signed-in user's profile to the backend; on success the caller gets the user as
    /// GameUser JSON.
    /// </summary>
    public void PostFbUserInfo(Action<string> success, Action<string> fail)
    {
        FB_UserInfo profile = UserProfile;
        string[] names = (profile.Name ?? string.Empty).Split(new[] { ' ' }, 2);
        var user = new GameUser
        {
            SnUserId = profile.Id,
            FirstName = names[0],
            LastName = names.Length > 1 ? names[1] : string.Empty,
            BDate = profile.Birthday,
            FriendsInGame = new List<GameFriend>()
        };
        var model = new PostUserProfileModel
        {
            SnUserId = user.SnUserId,
            Name = profile.Name,
            BDate = user.BDate,
            SnFriendsInGame = new List<string>(),
            Country = SingleScript<AuthProvider>.I.UserCountryCode
        };
        string userJson = JsonMapper.ToJson(user);
        RequestController.PostUserInfo(model, o => success(userJson), fail);
    }
}
