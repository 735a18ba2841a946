/// <summary>
/// Builds an item_purchased event by assigning fields directly rather than through SetAttribute or
/// SetMetric, so its dictionaries hold only InitiateDate.
/// </summary>
public class PurchaseEventModel : AnalyticsEventModel
{
    public string PurchaseName;
    public string PurchaseId;
    public string Currency;
    public double Price;
    public int Count;

    public PurchaseEventModel(double price, int count, string purchaseName, string purchaseId, string currency)
    {
        EventName = AnalyticsEventName.item_purchased;
        PurchaseName = purchaseName;
        PurchaseId = purchaseId;
        Currency = currency;
        Price = price;
        Count = count;
    }
}
