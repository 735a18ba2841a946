/*
 * Reports no analytics anywhere and only logs each event's name with its LitJson JSON. Purchase
 * and purchase-error events take the same path as basic events.
 */
using Assets.Scripts.System;
using UnityEngine;

namespace Assets.Scripts.Platform
{
    public class EmptyAnalyticsReporter : AnalyticsReporter
    {
        protected override void BasicEvent(AnalyticsEventModel eventModel)
        {
			var json = LitJson.JsonMapper.ToJson(eventModel);
            Debug.Log("BasicEvent: " + eventModel.EventName + " " + json);
        }

        protected override void PurchaseEvent(AnalyticsEventModel purchaseModel)
        {
            BasicEvent(purchaseModel);
        }

        protected override void PurchaseErrorEvent(AnalyticsEventModel purchaseModel)
        {
            BasicEvent(purchaseModel);
        }

    }
}
