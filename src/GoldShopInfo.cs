using System.Linq;

/// <summary>
/// Lookups over the gold shop the settings describe (DynamicVariables.GoldShop), plain and special
/// packs together, by pack number.
/// </summary>
public static class GoldShopInfo
{
    public static GoldShopContainer GetInfo()
    {
        return DynamicVariables.I.GoldShop;
    }

    /// <summary>
    /// Null when no pack of the shop has that number.
    /// </summary>
    public static GoldShopItemInfo GetItemInfo(int packNum)
    {
        var info = GetInfo();
        return info.items.Union(info.specialItems.Cast<GoldShopItemInfo>()).FirstOrDefault(a => a.packNum == packNum);
    }

    /// <summary>
    /// These getters return -1 when the pack number is not in the shop, so callers can look for it
    /// among the sales next; a plain gold pack gives 0 boosters.
    /// </summary>
    public static int GetGoldAmount(int packNum)
    {
        var item = GetItemInfo(packNum);
        if (item != null)
            return item.amount;

        return -1;
    }

    public static int GetLollipopAmount(int packNum)
    {
        var item = GetItemInfo(packNum);
        if (item != null)
            return GetSpecial(item) != null ? GetSpecial(item).lollipopAmount : 0;

        return -1;
    }

    public static int GetLollipopXAmount(int packNum)
    {
        var item = GetItemInfo(packNum);
        if (item != null)
            return GetSpecial(item) != null ? GetSpecial(item).lollipopXAmount : 0;

        return -1;
    }

    public static int GetUniversalBombAmount(int packNum)
    {
        var item = GetItemInfo(packNum);
        if (item != null)
            return GetSpecial(item) != null ? GetSpecial(item).universalBombAmount : 0;

        return -1;
    }

    public static int GetColorBombAmount(int packNum)
    {
        var item = GetItemInfo(packNum);
        if (item != null)
            return GetSpecial(item) != null ? GetSpecial(item).colorBombAmount : 0;

        return -1;
    }

    public static int GetButterfliesAmount(int packNum)
    {
        var item = GetItemInfo(packNum);
        if (item != null)
            return GetSpecial(item) != null ? GetSpecial(item).butterfliesAmount : 0;

        return -1;
    }

    private static GoldShopSpecialItemInfo GetSpecial(GoldShopItemInfo item)
    {
        return item as GoldShopSpecialItemInfo;
    }
}
