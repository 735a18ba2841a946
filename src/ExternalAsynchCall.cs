using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Calls the game makes on its host by name. On a phone the host is the game itself: "Get" sends
/// a WebGetAsyncCall request, "PingCallBack" asks the backend whether it answers, and GetMe gives
/// the guest player as GameUser JSON. Names that only a web page hosts (such as
/// "ShowCanvasAfterLoading") have nothing to do here and are logged.
/// </summary>
public class ExternalAsynchCall
{
    private const float RequestTimeLimitSeconds = 5f;

    public void Execute(string functionName, object param = null, Action<string> success = null, Action<string> fail = null)
    {
        switch (functionName)
        {
            case "Get":
                var request = (WebGetAsyncCall.GetRequest)param;
                Send(request.url, request.headerKeys, request.headerValues, success, fail);
                break;
            case "PingCallBack":
                Send(SingleScript<ProxyOrganism>.I.BackendLink + "/api/Session/GetBackendDateTime", new string[0], new string[0], success, fail);
                break;
            default:
                Debug.Log("External call " + functionName + " has no host on this platform");
                break;
        }
    }

    /// <summary>
    /// The guest player: the id kept on this device, no name and no friends.
    /// </summary>
    public string GetMe()
    {
        return JsonMapper.ToJson(new GameUser
        {
            SnUserId = PlayerProfile.PlayerPrefsUserId,
            FirstName = string.Empty,
            LastName = string.Empty,
            FriendsInGame = new List<GameFriend>()
        });
    }

    private static void Send(string url, string[] headerKeys, string[] headerValues, Action<string> success, Action<string> fail)
    {
        var headers = new Dictionary<string, string>();
        for (int i = 0; i < headerKeys.Length; i++)
        {
            headers[headerKeys[i]] = headerValues[i];
        }
        var www = new WWW(url, null, headers);
        www.ContinueWith(state =>
        {
            switch (state)
            {
                case WWWRespondState.Completed:
                    if (success != null)
                        success(www.text);
                    break;
                case WWWRespondState.TimeOuted:
                    if (fail != null)
                        fail(url + " time outed. Limit time = " + RequestTimeLimitSeconds);
                    break;
                default:
                    if (fail != null)
                        fail(url + " " + www.error);
                    break;
            }
        }, RequestTimeLimitSeconds);
    }
}
