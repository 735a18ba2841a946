using UnityEngine;

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// The phones' reporter: each event is logged as on the editor and handed to the analytics of the
    /// build's market: Amazon Mobile Analytics on the Amazon market, Facebook's app events on the others.
    /// </summary>
    public class MobileAnalyticsReporter : EmptyAnalyticsReporter
    {
        private static bool IsAmazon
        {
            get { return PlatformSpecificFactory.GetMarketPlatform() == AuthProvider.MarketPlatformType.AMAZON; }
        }

        protected override void BasicEvent(AnalyticsEventModel eventModel)
        {
            base.BasicEvent(eventModel);
            if (IsAmazon)
                NSSingleton<AmazonMobileAnalytics>.Instance.AddNewEvent(eventModel);
            else
                SSingleton<FacebookAnalytics>.Instance.AddCustomEvent(eventModel);
        }

        protected override void PurchaseEvent(AnalyticsEventModel purchaseModel)
        {
            if (IsAmazon)
            {
                BasicEvent(purchaseModel);
                return;
            }
            base.BasicEvent(purchaseModel);
            SSingleton<FacebookAnalytics>.Instance.AddPurchaseEvent(purchaseModel);
        }
    }
}
