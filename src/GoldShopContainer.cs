using System;

/// <summary>
/// The gold shop as the settings describe it: plain gold packs and special packs with boosters.
/// </summary>
[Serializable]
public class GoldShopContainer
{
    public GoldShopItemInfo[] items;
    public GoldShopSpecialItemInfo[] specialItems;
}
