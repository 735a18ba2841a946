using System;
using System.Collections.Generic;

/// <summary>
/// The gold shop as the settings describe it: plain gold packs and special packs with boosters.
/// </summary>
[Serializable]
public class GoldShopContainer
{
    public List<GoldShopItemInfo> items;
    public List<GoldShopSpecialItemInfo> specialItems;
}
