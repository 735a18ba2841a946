using System;

/// <summary>
/// One gold pack of the shop; ind is its place in the shop layout, -1 when the layout lacks it.
/// </summary>
[Serializable]
public class GoldShopItemInfo
{
    public string productId;
    public int packNum;
    public int amount;
    public int ind;
    public int icoId;
    public int bannerInd;
    public string bannerKey;
}
