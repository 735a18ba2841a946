/*
 * Sends analytics events to Facebook through the SPFacebook plugin and holds each send until the
 * plugin reports it is initialised. Custom events flatten an event model's attributes and metrics
 * into one parameter dictionary, logged under the event name. Purchase events pass a
 * PurchaseEventModel's fields to the plugin's purchase call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FacebookAnalytics : SSingleton<FacebookAnalytics>
{
   public FacebookAnalytics()
   {
   }

   public void AddCustomEvent(AnalyticsEventModel eventModel)
   {
      fCheckFacebookInit(() =>
         {
            fAddCustomEvent(eventModel);
         });
   }

   public void AddPurchaseEvent(AnalyticsEventModel purchaseModel)
   {
      // Only PurchaseEventModel carries price, count and purchase fields; any other model is
      // logged as an error and dropped.
      if(!(purchaseModel is PurchaseEventModel))
      {
         Debug.LogError("Incorrect event model!");
         return;
      }

      fCheckFacebookInit(() =>
         {
            fAddPurchaseEvent(purchaseModel as PurchaseEventModel);
         });
   }

   private void fCheckFacebookInit(Action callback)
   {
      // When the plugin is not initialised, each call requests plugin init and starts its own
      // coroutine, which polls every frame and runs the callback once IsInited turns true.
      if(!SPFacebook.Instance.IsInited)
      {
         SSingleton<FacebookController>.I.Log("facebook analytics -> fCheckFacebookInit: cal; SPFacebook.Instance.Init()");
         SSingleton<FacebookController>.I.OnlyInitFbPlugin();
         StartCoroutine(cDoThroughFacebookInit(callback));
      }
      else
      {
         callback();
      }
   }
   
   private void fAddCustomEvent(AnalyticsEventModel eventModel)
   {
      Dictionary<string, object> parameters = new Dictionary<string, object>();

      fAddAttributesDictionaryToParameters(parameters, eventModel.GetAttributes());
      // Both go into one dictionary, so an attribute and a metric with the same name would make
      // Add throw.
      fAddMetricsDictionaryToParameters(parameters, eventModel.GetMetrics());

      SPFacebookAnalytics.LogEvent(eventModel.EventName.ToString(), parameters: parameters);
   }
   
   private void fAddPurchaseEvent(PurchaseEventModel purchaseModel)
   {
      // Read from fields because PurchaseEventModel does not fill the dictionaries; the double
      // price is narrowed to float.
      SPFacebookAnalytics.Purchased((float)purchaseModel.Price, purchaseModel.Count, purchaseModel.PurchaseName, purchaseModel.PurchaseId, purchaseModel.Currency);
   }
   
   private void fAddAttributesDictionaryToParameters(Dictionary<string, object> parameters, Dictionary<string, string> attributes)
   {
      foreach (var attribute in attributes)
      {
         parameters.Add(attribute.Key, attribute.Value);
      }
   }
   
   private void fAddMetricsDictionaryToParameters(Dictionary<string, object> parameters, Dictionary<string, object> metrics)
   {
      foreach (var metric in metrics)
      {
         parameters.Add(metric.Key, metric.Value);
      }
   }
   
   private IEnumerator cDoThroughFacebookInit(Action callback)
   {
      while(!SPFacebook.Instance.IsInited)
      {
         yield return null;
      }
      
      callback();
   }
}
