using System;

/// <summary>
/// Prices from the store's product list (Ultimate Mobile): the actual price and its currency. Until
/// the store is connected, or for a product it lists without a price, there is none.
/// </summary>
public class MobileGoldPriceSetter : IGoldPriceSetter
{
    private const string NO_PRICE_KEY = "buy_gold.no_price";

    public void SetPrice(string productId, Action<string> output)
    {
        output(UniquePriceExists(productId) ? GetPriceText(productId) : Localization.Value(NO_PRICE_KEY));
    }

    public void SetPrices(BuyGoldButton[] buttons)
    {
        foreach (var button in buttons)
        {
            if (UniquePriceExists(button.ProductID))
                button.SetPrice(GetPriceText(button.ProductID));
            else
                button.SetNoPrice();
        }
    }

    public bool UniquePriceExists(string productId)
    {
        if (!UM_InAppPurchaseManager.Instance.IsInited)
            return false;
        var product = GetProduct(productId);
        return product != null && product.ActualPriceValue > 0f;
    }

    public bool NeedToInitPaymentsMaker()
    {
        return !UM_InAppPurchaseManager.Instance.IsInited;
    }

    private static UM_InAppProduct GetProduct(string productId)
    {
        return UM_InAppPurchaseManager.Instance.InAppProducts.Find(a => a.id == productId);
    }

    private static string GetPriceText(string productId)
    {
        var product = GetProduct(productId);
        return product.ActualPrice + " " + product.CurrencyCode;
    }
}
