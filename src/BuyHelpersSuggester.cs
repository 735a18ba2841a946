/*
 * Decides when to offer a booster after a loss at one energy and a gold pack at zero energy, and
 * picks which booster or pack to offer, using opening times stored through SaveManager to space
 * the offers out.
 */
using System;
using UnityEngine;

public static class BuyHelpersSuggester
{
  private static readonly TimeSpan GoldSuggesterWindowDelay = new TimeSpan(5, 0, 0);
  private static readonly TimeSpan GoldSuggesterWindowAfterBoosterWindowDelay = new TimeSpan(0, 30, 0);
  private const int PACK_499_NUM = 10;
  private const int PACK_999_NUM = 11;

  public static void BoosterSuggesterOpened(int level)
  {
    SaveManager.SetBoosterSuggesterOpened(level);
  }

  public static void GoldPackSuggesterOpened()
  {
    SaveManager.UpdateGoldPackSuggesterOpenedTime();
  }

  public static bool BoosterSuggesterCanBeOpened(bool gameLost, int level, bool isTutorial)
  {
    // Only after a non-tutorial loss with energy exactly 1 and no unlimited energy, from the
    // booster's unlock level on, while add-moves are unbought, and at most once per UTC day per
    // level.
    if (gameLost && !isTutorial && (!SaveManager.GetAddMovesBought() && level >= SSingleton<DynamicVariables>.I.BoostUnivBombUnlockLevel) && (PlayerProfile.Energy == 1 && !PlayerProfile.UnlimitedEnergy))
      return !BuyHelpersSuggester.WasOpenedTodayOnLevel(level);
    return false;
  }

  public static bool GoldPackSuggesterCanBeOpened(bool isWin)
  {
    // Needs a level above 28, a loss at zero energy, over 30 minutes since the booster suggestion
    // on this level, over 5 hours since the last gold suggestion, and payments ready with unique
    // prices for packs 10 and 11.
    if (PlayerProfile.CurrentLevel() > 28 && !isWin && (PlayerProfile.Energy == 0 && DateTime.UtcNow - BuyHelpersSuggester.BoosterSuggesterOpenedTime(PlayerProfile.CurrentLevel()) > BuyHelpersSuggester.GoldSuggesterWindowAfterBoosterWindowDelay) && ((DateTime.UtcNow - BuyHelpersSuggester.GoldPackSuggesterOpenedTime() > BuyHelpersSuggester.GoldSuggesterWindowDelay && !PlatformSpecificFactory.GetGoldPriceSetter().NeedToInitPaymentsMaker()) && (PlatformSpecificFactory.GetGoldPriceSetter().UniquePriceExists(IPayments.GetProductId(10)) && PlatformSpecificFactory.GetGoldPriceSetter().UniquePriceExists(IPayments.GetProductId(11)))))
      return true;
    return false;
  }

  public static BoosterType GetBoosterTypeToSuggest()
  {
    int boostersAmount1 = PlayerProfile.GetBoostersAmount(BoosterType.UnivBombBoost);
    int boostersAmount2 = PlayerProfile.GetBoostersAmount(BoosterType.ColorBombBoost);
    int boostersAmount3 = PlayerProfile.GetBoostersAmount(BoosterType.ButterflyBoost);
    // num counts offerable boosters in unlock order: an unlocked Butterfly gives 3, an unlocked
    // ColorBomb gives 2, otherwise 1.
    int num = 1;
    if (!BoostersInfo.IsLocked(BoosterType.ButterflyBoost))
      num = 3;
    else if (!BoostersInfo.IsLocked(BoosterType.ColorBombBoost))
      num = 2;
    // A booster the player has none of is preferred, checked in the same order and only among
    // those counted by num.
    if (boostersAmount1 == 0)
      return BoosterType.UnivBombBoost;
    if (boostersAmount2 == 0 && num > 1)
      return BoosterType.ColorBombBoost;
    if (boostersAmount3 == 0 && num > 2)
      return BoosterType.ButterflyBoost;
    // Int Random.Range excludes its maximum, so this yields one of num enum values starting at 5:
    // num 2 gives 5 or 6.
    return (BoosterType) UnityEngine.Random.Range(5, 5 + num);
  }

  public static GoldShopItemInfo GetGoldPackToSuggest()
  {
    // Int range 0 to 1, so packs 10 and 11 are each chosen half the time.
    return UnityEngine.Random.Range(0, 2) == 0 ? GoldShopInfo.GetItemInfo(10) : GoldShopInfo.GetItemInfo(11);
  }

  private static bool WasOpenedTodayOnLevel(int level)
  {
    // Compares UTC dates, so a suggestion at 23:50 UTC does not block one at 00:10 UTC.
    return BuyHelpersSuggester.BoosterSuggesterOpenedTime(level).Date == DateTime.UtcNow.Date;
  }

  private static DateTime GoldPackSuggesterOpenedTime()
  {
    return SaveManager.GetGoldPackSuggesterOpenedTime();
  }

  private static DateTime BoosterSuggesterOpenedTime(int level)
  {
    return SaveManager.GetBoosterSuggesterOpened(level);
  }
}
