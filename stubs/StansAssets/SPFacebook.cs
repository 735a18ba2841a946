// Stand-in for Stan's Assets' SPFacebook: Facebook sign-in for a local stand-in user, with no network. The user's
// friends who do not play yet are read from a JSON file, [{"id": ..., "name": ...}], that the setting
// GAME_FACEBOOK_FRIENDS (environment) names; none by default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

public class SPFacebook : SA_Singleton<SPFacebook>
{
    private const string LocalUserId = "local-fb-user";
    private const string LocalUserName = "Local Player";

    public static event Action OnInitCompleteAction = delegate { };
    public static event Action<FB_Result> OnAuthCompleteAction = delegate { };
    public static event Action<FB_Result> OnInvitableFriendsDataLoadCompleteAction = delegate { };

    private bool _IsInited;
    private FB_UserInfo _userInfo;
    private List<FB_UserInfo> _invitableFriends = new List<FB_UserInfo>();

    public bool IsInited
    {
        get
        {
            return _IsInited;
        }
    }

    public bool IsLoggedIn
    {
        get
        {
            return _userInfo != null;
        }
    }

    public string UserId
    {
        get
        {
            return _userInfo != null ? _userInfo.Id : null;
        }
    }

    public FB_UserInfo userInfo
    {
        get
        {
            return _userInfo;
        }
    }

    public List<FB_UserInfo> InvitableFriendsList
    {
        get
        {
            return _invitableFriends;
        }
    }

    public void Init()
    {
        _IsInited = true;
        // Raises the event inside this call, while the real SPFacebook raises it later, once the
        // Facebook SDK finishes initialising.
        OnInitCompleteAction();
    }

    public void Login(params string[] scopes)
    {
        if (!_IsInited)
        {
            OnAuthCompleteAction(new FB_Result(string.Empty, "Facebook is not initialised"));
            return;
        }
        _userInfo = new FB_UserInfo { Id = LocalUserId, Name = LocalUserName, Birthday = string.Empty };
        OnAuthCompleteAction(new FB_Result(string.Empty, null));
    }

    public void Logout()
    {
        _userInfo = null;
    }

    public void LoadInvitableFriendsInfo()
    {
        if (!IsLoggedIn)
        {
            OnInvitableFriendsDataLoadCompleteAction(new FB_Result(string.Empty, "Not logged in"));
            return;
        }
        string path = Environment.GetEnvironmentVariable("GAME_FACEBOOK_FRIENDS");
        string raw = !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllText(path) : "[]";
        _invitableFriends = JsonMapper.ToObject(raw).Cast<JsonData>()
            .Select(friend => new FB_UserInfo { Id = (string)friend["id"], Name = (string)friend["name"] }).ToList();
        OnInvitableFriendsDataLoadCompleteAction(new FB_Result(raw, null));
    }

    public void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "")
    {
        // This only logs, while the real SPFacebook opens Facebook's request dialog so the user
        // can send the request.
        Debug.Log("SPFacebook.AppRequest '" + title + "' to " + (to != null ? to.Length : 0) + " friends" + (to != null ? ": " + string.Join(", ", to) : string.Empty));
    }
}
