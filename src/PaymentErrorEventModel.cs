/// <summary>
/// Builds a payment_error event with purchase name, id and currency as string attributes. Price
/// goes through the double overload of SetMetric and Gold through the int one, so the metrics
/// dictionary holds one boxed double and one boxed int.
/// </summary>
public class PaymentErrorEventModel : AnalyticsEventModel
{
    public string PurchaseName;
    public string PurchaseId;
    public string Currency;
    public double Price;
    public int Gold;

    public PaymentErrorEventModel(int gold, double price, string purchaseName, string purchaseId, string currency) 
    {
        EventName = AnalyticsEventName.payment_error;
        SetAttribute(ref PurchaseName, AnalyticsEventModelParameterName.PurchaseName.ToString(), purchaseName);
        SetAttribute(ref PurchaseId, AnalyticsEventModelParameterName.PurchaseId.ToString(), purchaseId);
        SetAttribute(ref Currency, AnalyticsEventModelParameterName.Currency.ToString(), currency);
        SetMetric(ref Price, AnalyticsEventModelParameterName.Price.ToString(), price);
        SetMetric(ref Gold, AnalyticsEventModelParameterName.Gold.ToString(), gold);
    }
}
