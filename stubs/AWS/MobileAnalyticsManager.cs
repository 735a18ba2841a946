// Stand-in for the AWS SDK's Amazon.MobileAnalytics.MobileAnalyticsManager.MobileAnalyticsManager: one manager per app id; each recorded event is logged.
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using UnityEngine;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class MobileAnalyticsManager
    {
        private static readonly Dictionary<string, MobileAnalyticsManager> Instances = new Dictionary<string, MobileAnalyticsManager>();

        private readonly string _appId;

        private MobileAnalyticsManager(string appId)
        {
            _appId = appId;
        }

        public static MobileAnalyticsManager GetOrCreateInstance(CognitoAWSCredentials credentials, RegionEndpoint regionEndpoint, string appId)
        {
            MobileAnalyticsManager manager;
            if (!Instances.TryGetValue(appId, out manager))
            {
                manager = new MobileAnalyticsManager(appId);
                Instances[appId] = manager;
                Debug.Log("MobileAnalytics manager for app " + appId + " in " + regionEndpoint.SystemName + ", pool " + credentials.IdentityPoolId + " (" + credentials.Region.SystemName + ")");
            }
            return manager;
        }

        public void RecordEvent(CustomEvent customEvent)
        {
            // This only writes a log line; the AWS SDK's manager keeps recorded events and sends
            // them to the Mobile Analytics service.
            Debug.Log("MobileAnalytics.RecordEvent " + customEvent.EventType + " attributes=" + customEvent.AttributeCount + " metrics=" + customEvent.MetricCount + " app=" + _appId);
        }
    }
}
