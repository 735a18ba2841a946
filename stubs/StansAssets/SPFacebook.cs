// Stand-in for Stan's Assets' SPFacebook: Facebook sign-in for a local stand-in user, with no network.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SPFacebook : SA_Singleton<SPFacebook>
{
    private const string LocalUserId = "local-fb-user";
    private const string LocalUserName = "Local Player";

    public static event Action OnInitCompleteAction = delegate { };
    public static event Action<FB_Result> OnAuthCompleteAction = delegate { };

    private bool _IsInited;
    private FB_UserInfo _userInfo;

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

    public void Init()
    {
        _IsInited = true;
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

    public void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "")
    {
        Debug.Log("SPFacebook.AppRequest '" + title + "' to " + (to != null ? to.Length : 0) + " friends");
    }
}
