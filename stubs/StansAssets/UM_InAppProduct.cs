// Stand-in for Ultimate Mobile's UM_InAppProduct: one store product as the store describes it.
using System;

[Serializable]
public class UM_InAppProduct
{
    public string id = string.Empty;
    public string Title = string.Empty;
    public float ActualPriceValue;
    public string CurrencyCode = string.Empty;

    // The price as text, in the form the current culture reads back.
    public string ActualPrice
    {
        get
        {
            return ActualPriceValue.ToString();
        }
    }
}
