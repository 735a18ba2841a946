// Stand-in for the Facebook SDK for Unity's FB: app events are logged; app-link queries answer at once with no link.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogAppEvent " + logEvent + " value=" + valueToSum + " params=" + (parameters != null ? parameters.Count : 0));
        }

        public static void GetAppLink(Action<IAppLinkResult> callback)
        {
            callback(NoAppLink());
        }

        // The app was not opened through a link: an empty answer, neither failed nor cancelled.
        private static IAppLinkResult NoAppLink()
        {
            return new AppLinkResult { RawResult = string.Empty, Url = string.Empty, TargetUrl = string.Empty, Ref = string.Empty };
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(Action<IAppLinkResult> callback)
            {
                callback(NoAppLink());
            }
        }
    }
}
