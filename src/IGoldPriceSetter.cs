using System;

/// <summary>
/// The store's prices of the gold packs and offers, as text for the buy buttons.
/// </summary>
public interface IGoldPriceSetter
{
    /// <summary>
    /// Passes the price text of the product to output.
    /// </summary>
    void SetPrice(string productId, Action<string> output);

    void SetPrices(BuyGoldButton[] buttons);

    /// <summary>
    /// True when the store has given a price for this product.
    /// </summary>
    bool UniquePriceExists(string productId);

    /// <summary>
    /// True while the store behind PaymentsMaker is not connected yet, so nothing can be bought.
    /// </summary>
    bool NeedToInitPaymentsMaker();
}
