/*
 * Works out the install referrer once and reports it in a user-landed analytics event. If
 * PlayerPrefs already holds a referrer, it is reported directly. Otherwise the native Android
 * plugin is called after about one second, Facebook deferred app link data is fetched once
 * Facebook init completes, and DeferredRun is given a condition on both results plus
 * AllReferrersGot. The Facebook value takes priority over the native one, and the choice is stored
 * in PlayerPrefs before the event is posted.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using LitJson;
using Assets.Scripts.System;

public class ReferrerCatcher : MonoBehaviour
{
    bool nativeReferrerRecieved = false;
    bool fbAppLinkReceived = false;
    bool fbDeeplinkReceived = false;

    /// <summary>
    /// Seconds of frame time counted down in Update before the native call.
    /// </summary>
    float callNativeDelay = 1f;

    /// <summary>
    /// Starts true, so Update does nothing unless Start finds no stored referrer and clears it.
    /// </summary>
    bool nativeReferrerCalled = true;

    string _playerPrefsReferrerId = "AndroidReferrer";

    string nativeReferrer = string.Empty;
    string fbAppLink = string.Empty;
    string fbDeeplink = string.Empty;

    bool PlayerPrefsContainsAndroidReferrer
    {
        get
        {
            return PlayerPrefs.HasKey(_playerPrefsReferrerId);
        }
    }

    string PlayerPrefsAndroidReferrer
    {
        set
        {
            PlayerPrefs.SetString(_playerPrefsReferrerId, value);
        }

        get
        {
            return PlayerPrefs.GetString(_playerPrefsReferrerId, string.Empty);
        }
    }

    void Start()
    {
        if (PlayerPrefsContainsAndroidReferrer)
        {
            Log("PlayerPrefsContainsAndroidReferrer. Used value: " + PlayerPrefsAndroidReferrer);
            fLogUserLandedEvent(PlayerPrefsAndroidReferrer);
        }
        else
        {
            Log("Need referrer");

            // The condition becomes true only once both flags are set; fbAppLinkReceived is set by
            // HandleFacebookDeepLink, not by HandleFBAppLink.
            DeferredRun.Run(() => fbAppLinkReceived && nativeReferrerRecieved, AllReferrersGot);
            SPFacebook.OnInitCompleteAction += FetchFacebookDeeplink;
            SPFacebook.OnInitCompleteAction += FetchFacebookAppLink;

            nativeReferrerCalled = false;
        }
    }

    void Update()
    {
        if (!nativeReferrerCalled)
        {
            callNativeDelay -= Time.deltaTime;
            if (callNativeDelay < 0f)
            {
                nativeReferrerCalled = true;
                CallReturnReferrer();
            }
        }
    }

    void CallReturnReferrer()
    {
        Log("Init linker");
        AndroidJavaClass unityLinker = new AndroidJavaClass("com.taldador.UnityLinker");
        Log("Call native referrer");
        unityLinker.CallStatic("CallReturnReferrer");
    }

    public void OnRecieveReferrer(string referrer)
    {
        Log("OnRecieveReferrer: " + referrer);
        // Only the first referrer is kept; later calls are logged and ignored.
        if (nativeReferrerRecieved) return;

        nativeReferrerRecieved = true;
        nativeReferrer = referrer;

        Log("Got native referrer: " + nativeReferrer);
    }

    void Log(string log)
    {
        Debug.Log("***ReferrerCatcher: " + log);
    }

    void FetchFacebookDeeplink()
    {
        FB.Mobile.FetchDeferredAppLinkData(HandleFacebookDeepLink);
    }

    void FetchFacebookAppLink()
    {
        FB.GetAppLink(HandleFBAppLink);
    }

    void HandleFBAppLink(IAppLinkResult result)
    {
        Log("App Link: URL=" + result.Url + ", TargetURL=" + result.TargetUrl + ", Ref=" + result.Ref);
    }

    void HandleFacebookDeepLink(IResult result)
    {
        // Reset first, so every failure branch leaves an empty value; the received flag is still
        // set at the end so the condition in Start can be met.
        fbAppLink = string.Empty;

        Log("HandleFacebookDeepLink");

        if (result == null)
        {
            Log("Deep link null");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Log("Deep link error " + result.Error);
        }
        else if (result.Cancelled)
        {
            Log("Deep link cancelled " + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Log("Deep link success " + result.RawResult);

            var resultData = JsonMapper.ToObject(result.RawResult);

            if (LitJsonHelper.JsonDataContainsKey(resultData, "extras"))
            {
                Log("FB deeplink contains extras");
                JsonData extrasData = resultData["extras"];
                string extrasStr = extrasData.ToString();

                Log("EXTRAS " + extrasStr);
                var extrasJsonData = JsonMapper.ToObject(extrasStr);

                if (extrasJsonData != null && LitJsonHelper.JsonDataContainsKey(extrasJsonData, "com.facebook.platform.APPLINK_NATIVE_URL"))
                {
                    Log("FB deeplink extras contains com.facebook.platform.APPLINK_NATIVE_URL");
                    // Takes the text between the first and second '=': "x?ref=abc" gives "abc" and
                    // "a=b=c" gives "b", while a string with no '=' leaves the value empty.
                    string[] splitted = ((string)extrasJsonData["com.facebook.platform.APPLINK_NATIVE_URL"]).Split('=');
                    if (splitted.Length > 1)
                    {
                        fbAppLink = splitted[1];
                    }
                }

            }

            // target_url is used only when extras produced nothing, and it is split on '=' the
            // same way.
            if (string.IsNullOrEmpty(fbAppLink))
            {
                if (LitJsonHelper.JsonDataContainsKey(resultData, "target_url"))
                {
                    Log("FB deeplink contains target_url");
                    string[] splitted = ((string)resultData["target_url"]).Split('=');
                    if (splitted.Length > 1)
                    {
                        fbAppLink = splitted[1];
                    }
                }
            }
        }
        else
        {
            Log("Deep link empty");
        }

        Log("Got fb referrer: " + fbAppLink);
        fbAppLinkReceived = true;
    }

    void AllReferrersGot()
    {
        Log("All referrers got");

        // The native referrer is used only when the Facebook value is empty.
        string referrer = fbAppLink;

        if (string.IsNullOrEmpty(referrer))
        {
            referrer = nativeReferrer;
        }

        SetReferrer(referrer);
    }

    void SetReferrer(string referrer)
    {
        Log("Set referrer: " + referrer);
        // Stored even when empty, so the key exists and later launches skip the whole fetch.
        PlayerPrefsAndroidReferrer = referrer;

        fLogUserLandedEvent(referrer);
    }

    void fLogUserLandedEvent (string referrer)
    {
        // FB when logged in to Facebook, otherwise the market platform name.
        string socialNetworkId = SSingleton<FacebookController>.I.IsFbLoggedIn ? SocialNetwork.FB.ToString() : PlatformSpecificFactory.GetMarketPlatform().ToString();
        if (string.IsNullOrEmpty(referrer))
        {
            referrer = "None";
        }
        // An empty referrer is sent as "None", and '=' becomes ':', so "src=ad" is sent as
        // "src:ad".
        referrer = referrer.Replace('=',':');
        Log("USER LANDED WITH REFERRER: " + referrer);

        UserLandedEventModel newLandedEvent = new UserLandedEventModel(
            socialNetworkId,
            referrer,
            Application.systemLanguage.ToString()
        );

        RequestController.PostStatisticsLog(newLandedEvent, AnalyticsReportType.BasicEvent);
        
    }
}
