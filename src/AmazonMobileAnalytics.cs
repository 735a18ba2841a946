/*
 * Sends game analytics events to Amazon Mobile Analytics. Construction fills the SDK's hooked
 * platform info from Unity's Application and SystemInfo. It then builds Cognito credentials and
 * gets or creates the MobileAnalyticsManager in the US East 1 region. AddNewEvent turns an
 * AnalyticsEventModel into a CustomEvent named after its EventName, copies each string attribute,
 * converts each metric to double, and records the event through that manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Amazon.Util.Internal;

public class AmazonMobileAnalytics : NSSingleton<AmazonMobileAnalytics>
{
   private const string IDENTITY_POOL_ID = "YOUR_COGNITO_IDENTITY_POOL_ID";
   private const string APP_ID = "YOUR_MOBILE_ANALYTICS_APP_ID";

   /// <summary>
   /// Obtained through GetOrCreateInstance in the constructor; every recorded event goes through
   /// this one manager.
   /// </summary>
   private MobileAnalyticsManager analyticsManager;
   private CognitoAWSCredentials credentials;

   public AmazonMobileAnalytics()
   {
      fInitialize();
   }

   public void AddNewEvent(AnalyticsEventModel eventModel)
   {
      fAddCustomEvent(eventModel);
   }

   /// <summary>
   /// Platform info is filled before the manager is created, so anything the SDK reads from it when
   /// the manager starts already holds Unity's values.
   /// </summary>
   private void fInitialize()
   {
      fFillDeviceAndApplicationProperties();

      credentials = new CognitoAWSCredentials(IDENTITY_POOL_ID, RegionEndpoint.USEast1);
      analyticsManager = MobileAnalyticsManager.GetOrCreateInstance(credentials, RegionEndpoint.USEast1, APP_ID);
   }

   private void fFillDeviceAndApplicationProperties()
   {
      AmazonHookedPlatformInfo.Instance.Platform = Application.platform.ToString();
      AmazonHookedPlatformInfo.Instance.Model = SystemInfo.deviceModel;
      AmazonHookedPlatformInfo.Instance.Make = SystemInfo.deviceModel;
      AmazonHookedPlatformInfo.Instance.Locale = Application.systemLanguage.ToString();

      AmazonHookedPlatformInfo.Instance.PlatformVersion = SystemInfo.operatingSystem;
      AmazonHookedPlatformInfo.Instance.Title = Application.productName;
      // VersionName gets a leading v while VersionCode keeps the bare version string, so a version
      // of 1.2 gives v1.2 and 1.2.
      AmazonHookedPlatformInfo.Instance.VersionName = "v" + Application.version;
      AmazonHookedPlatformInfo.Instance.VersionCode = Application.version;

      AmazonHookedPlatformInfo.Instance.PackageName = Application.bundleIdentifier;
   }

   private void fAddCustomEvent(AnalyticsEventModel eventModel)
   {
      CustomEvent customEvent = fGetNewAmazonEvent(eventModel);

      if(customEvent != null)
      {
         analyticsManager.RecordEvent(customEvent);
      }
   }

   private CustomEvent fGetNewAmazonEvent(AnalyticsEventModel eventModel)
   {
      // The name is the enum member's text, so AnalyticsEventName.level_finished becomes the event
      // name level_finished.
      CustomEvent customEvent = new CustomEvent(eventModel.EventName.ToString());
      fAddAttributesToEvent(customEvent, eventModel);
      fAddMetricsToEvent(customEvent, eventModel);

      return customEvent;
   }

   private void fAddAttributesToEvent(CustomEvent customEvent, AnalyticsEventModel eventModel)
   {
      if(customEvent == null)
      {
         return;
      }

      foreach (KeyValuePair<string, string> attribute in eventModel.GetAttributes())
      {
         customEvent.AddAttribute(attribute.Key, attribute.Value);
      }
   }

   private void fAddMetricsToEvent(CustomEvent customEvent, AnalyticsEventModel eventModel)
   {
      if(customEvent == null)
      {
         return;
      }

      foreach (KeyValuePair<string, object> metric in eventModel.GetMetrics())
      {
         customEvent.AddGlobalMetric(metric.Key, Convert.ToDouble(metric.Value));
      }
   }
}
