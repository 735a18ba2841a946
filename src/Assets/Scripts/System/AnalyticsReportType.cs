namespace Assets.Scripts.System
{
    /// <summary>
    /// Which AnalyticsReporter call an event goes to.
    /// </summary>
    public enum AnalyticsReportType
    {
        BasicEvent,
        PurchaseEvent,
        PaymentErrorEvent
    }
}
