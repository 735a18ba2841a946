using System;

/// <summary>
/// A gold pack that also gives boosters, shown with a chest icon.
/// </summary>
[Serializable]
public class GoldShopSpecialItemInfo : GoldShopItemInfo
{
    public int lollipopAmount;
    public int lollipopXAmount;
    public int universalBombAmount;
    public int colorBombAmount;
    public int butterfliesAmount;
    public int chestIcoId;
}
