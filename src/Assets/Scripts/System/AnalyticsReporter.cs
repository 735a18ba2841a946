using UnityEngine;

namespace Assets.Scripts.System
{
    /// <summary>
    /// Sends analytics events; ReportEvent marks each event with the player, the ticket and the build, and routes it
    /// to the call of its report type.
    /// </summary>
    public abstract class AnalyticsReporter
    {
        public void ReportEvent(AnalyticsEventModel eventModel, AnalyticsReportType reportType)
        {
            // Every event says whose it is, with the backend ticket of the session, and from which market's build.
            eventModel.UserId = PlayerProfile.PlayerPrefsUserId;
            eventModel.TICKET = SingleScript<AuthProvider>.Instance.Ticket;
            eventModel.BuildType = PlatformSpecificFactory.GetMarketPlatform().ToString();
            switch (reportType)
            {
                case AnalyticsReportType.BasicEvent:
                    BasicEvent(eventModel);
                    break;
                case AnalyticsReportType.PurchaseEvent:
                    PurchaseEvent(eventModel);
                    break;
                case AnalyticsReportType.PaymentErrorEvent:
                    PurchaseErrorEvent(eventModel);
                    break;
                default:
                    Debug.LogError("Unexpected analytics report type : " + reportType);
                    break;
            }
        }

        protected abstract void BasicEvent(AnalyticsEventModel eventModel);

        protected abstract void PurchaseEvent(AnalyticsEventModel purchaseModel);

        protected abstract void PurchaseErrorEvent(AnalyticsEventModel purchaseModel);
    }
}
