/*
 * Holds a fixed table of three special purchase packs keyed by SpecialPurchasePack and answers
 * pack number and reward lookups. Once Init subscribes to IPayments, it runs a pack's purchase
 * hook when a purchase with that pack's number succeeds. Only StarterPack overrides the hook,
 * recording the starter pack as bought.
 */
using System.Collections.Generic;
using System.Linq;

public class SpecialPurchasePacksManager : NSSingleton<SpecialPurchasePacksManager>
{
    /// <summary>
    /// Assigned only in the constructor, so the pack numbers 6, 7 and 8 stay fixed for this
    /// instance.
    /// </summary>
    private Dictionary<SpecialPurchasePack, SpecialPack> specialPacks;

    /// <summary>
    /// FakeOldStarterPack sets only PackNum 7, so every reward getter returns 0 for it. No pack
    /// sets UniversalBombCount or ColorBombCount, so those two getters return 0 for every pack
    /// number.
    /// </summary>
    public SpecialPurchasePacksManager()
    {
        specialPacks = new Dictionary<SpecialPurchasePack, SpecialPack>
        {
            { SpecialPurchasePack.SpecialOffer, new SpecialPack
            {
                PackNum = 8,
                GoldCount = 55,
                LollipopCount = 2,
                LollipopXCount = 2,
            } },

            { SpecialPurchasePack.FakeOldStarterPack, new SpecialPack() {
                PackNum = 7
            } },

            { SpecialPurchasePack.StarterPack, new StarterPack() {
                PackNum = 6,
                GoldCount = 55,
                LollipopCount = 2,
                LollipopXCount = 2,
            } },
        };
    }

    public void Init()
    {
        // Each call adds another subscription, and each subscription runs the purchase hook again
        // on every purchase.
        IPayments.OnPurchaseSuccess_Event += OnPurchaseSuccess;
    }

    public int GetPackNum(SpecialPurchasePack packType)
    {
        // Indexing throws KeyNotFoundException for a pack type that is not in the table.
        return specialPacks[packType].PackNum;
    }

    public bool IsSpecialPack(int packNum)
    {
        // Scans all packs, because the table is keyed by pack type and not by pack number.
        return specialPacks.Any(pair => pair.Value.PackNum == packNum);
    }

    public int GetGold(int packNum)
    {
        var found = specialPacks.FirstOrDefault(pair => pair.Value.PackNum == packNum);
        // When no pack matches, FirstOrDefault yields a default pair whose Value is null; in the
        // IsNull case the getter returns 0, not -1 as SalesInfo does. For example, GetGold(6)
        // gives 55 and GetGold(9) gives 0.
        return found.IsNull() ? 0 : found.Value.GoldCount;
    }

    public int GetLollipop(int packNum)
    {
        var found = specialPacks.FirstOrDefault(pair => pair.Value.PackNum == packNum);
        return found.IsNull() ? 0 : found.Value.LollipopCount;
    }

    public int GetLollipopX(int packNum)
    {
        var found = specialPacks.FirstOrDefault(pair => pair.Value.PackNum == packNum);
        return found.IsNull() ? 0 : found.Value.LollipopXCount;
    }

    public int GetUniversalBomb(int packNum)
    {
        var found = specialPacks.FirstOrDefault(pair => pair.Value.PackNum == packNum);
        return found.IsNull() ? 0 : found.Value.UniversalBombCount;
    }

    public int GetColorBomb(int packNum)
    {
        var found = specialPacks.FirstOrDefault(pair => pair.Value.PackNum == packNum);
        return found.IsNull() ? 0 : found.Value.ColorBombCount;
    }

    /// <summary>
    /// Calls the hook on every pack with this number, not only the first one.
    /// </summary>
    private void OnPurchaseSuccess(int packNum)
    {
        foreach (var pair in specialPacks)
        {
            if (pair.Value.PackNum == packNum)
                pair.Value.OnPackagePurchased();
        }
    }
}

/// <summary>
/// Reward record for one pack; the base purchase hook does nothing.
/// </summary>
public class SpecialPack
{
    public int PackNum;
    public int GoldCount;
    public int LollipopCount;
    public int LollipopXCount;
    public int UniversalBombCount;
    public int ColorBombCount;

    public virtual void OnPackagePurchased() {}
}

public class StarterPack : SpecialPack
{
    /// <summary>
    /// Five days, with zero hours, minutes and seconds.
    /// </summary>
    public static readonly System.TimeSpan EVENT_DURATION = new System.TimeSpan(5, 0, 0, 0);

    public override void OnPackagePurchased()
    {
        SaveManager.SetStarterPackIsBought();
    }
}
