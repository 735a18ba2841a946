using UnityEngine;

namespace Assets.Scripts.System
{
    /// <summary>
    /// Sends analytics events; ReportEvent routes each event to the call of its report type.
    /// </summary>
    public abstract class AnalyticsReporter
    {
        public void ReportEvent(AnalyticsEventModel eventModel, AnalyticsReportType reportType)
        {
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
