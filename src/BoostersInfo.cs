/*
 * Answers booster questions from values in SSingleton<DynamicVariables>.I: price, owned count,
 * purchase type, and whether a booster is still locked. TryOpenBoosterUnlockedWindow finds a
 * booster whose unlock level equals the newest opened level and whose unlock window is not yet
 * recorded as shown. It then makes that level current, preselects the booster and queues the
 * booster popup. Unexpected booster types are logged as errors and get a neutral fallback instead
 * of an exception.
 */
using System.Linq;
using UnityEngine;

public static class BoostersInfo
{
	/// <summary>
	/// Only the five purchasable boosters have a price; any other type, such as AddMovesBoost or
	/// None, logs an error and yields 0.
	/// </summary>
	public static int GetPrice(BoosterType boosterType)
	{
		switch (boosterType)
		{
			case BoosterType.LollipopBoost:
				return SSingleton<DynamicVariables>.I.Boost1Price;
			case BoosterType.LollipopXBoost:
				return SSingleton<DynamicVariables>.I.Boost2Price;
			case BoosterType.UnivBombBoost:
				return SSingleton<DynamicVariables>.I.BoostUniversalBombPrice;
			case BoosterType.ColorBombBoost:
				return SSingleton<DynamicVariables>.I.BoostColorBombPrice;
			case BoosterType.ButterflyBoost:
				return SSingleton<DynamicVariables>.I.BoostButterflyPrice;
			default:
				Debug.LogError("Unexpected booster type  = " + boosterType);
				return 0;
		}
	}

	/// <summary>
	/// Covers the same five types as GetPrice; anything else logs an error and reports 0 owned.
	/// </summary>
	public static int GetCount(BoosterType boosterType)
	{
		switch (boosterType)
		{
			case BoosterType.LollipopBoost:
				return SSingleton<DynamicVariables>.I.Boost1Count;
			case BoosterType.LollipopXBoost:
				return SSingleton<DynamicVariables>.I.Boost2Count;
			case BoosterType.UnivBombBoost:
				return SSingleton<DynamicVariables>.I.BoostUniversalBombCount;
			case BoosterType.ColorBombBoost:
				return SSingleton<DynamicVariables>.I.BoostColorBombCount;
			case BoosterType.ButterflyBoost:
				return SSingleton<DynamicVariables>.I.BoostButterflyCount;
			default:
				Debug.LogError("Unexpected booster type  = " + boosterType);
				return 0;
		}
	}

	/// <summary>
	/// None maps to PurchaseType.None silently, while an unlisted type also yields None but logs an
	/// error first.
	/// </summary>
	public static PurchaseType GetPurchaseType(BoosterType boosterType)
	{
		switch (boosterType)
		{
			case BoosterType.AddMovesBoost:
				return PurchaseType.MovesPack;
			case BoosterType.LollipopBoost:
				return PurchaseType.Booster1Pack;
			case BoosterType.LollipopXBoost:
				return PurchaseType.Booster2Pack;
			case BoosterType.RefillLives:
				return PurchaseType.RefillLives;
			case BoosterType.OpenBlocker:
				return PurchaseType.Blocker;
			case BoosterType.UnivBombBoost:
				return PurchaseType.UnivBombsPack;
			case BoosterType.ColorBombBoost:
				return PurchaseType.ColorBombsPack;
			case BoosterType.ButterflyBoost:
				return PurchaseType.ButterfliesPack;
			case BoosterType.None:
				return PurchaseType.None;

			default:
				Debug.LogError($"Unexpect finding purchase type for booster type = {boosterType}");
				return PurchaseType.None;
		}
	}

	/// <summary>
	/// The two level gates apply to every type, locking all boosters before
	/// MinLevelForStartBoosters or on a tutorial level. Past them, only three types have their own
	/// unlock level. For example, with BoostColorBombUnlockLevel 12 and GetOpenedLevelNum()
	/// returning 11, lastOpenedLevel is 12, so the color bomb is unlocked. Lollipop types reach
	/// default, log an error and return false.
	/// </summary>
	public static bool IsLocked(BoosterType boosterType)
	{
		var nextLevel = PlayerProfile.CurrentLevel() + 1;
		if (nextLevel < SSingleton<DynamicVariables>.I.MinLevelForStartBoosters)
			return true;
		if (TutorialScenarioProvider.TutorialLevels.Contains(nextLevel))
			return true;

		var lastOpenedLevel = PlayerProfile.GetOpenedLevelNum() + 1;
		switch (boosterType)
		{
			case BoosterType.UnivBombBoost:
				return lastOpenedLevel < SSingleton<DynamicVariables>.I.BoostUnivBombUnlockLevel;
			case BoosterType.ColorBombBoost:
				return lastOpenedLevel < SSingleton<DynamicVariables>.I.BoostColorBombUnlockLevel ;
			case BoosterType.ButterflyBoost:
				return lastOpenedLevel < SSingleton<DynamicVariables>.I.BoostButterflyUnlockLevel;
			default:
				Debug.LogError($"Unexpect definition unlocked for booster type = {boosterType}");
				return false;
		}
	}

	/// <summary>
	/// Uses exact equality, so a booster is reported only while the newest opened level is its
	/// unlock level. Checks run in the fixed order universal bomb, color bomb, butterfly, so if two
	/// share an unlock level the first one not yet shown wins.
	/// </summary>
	private static BoosterType? GetRecentlyUnlockedBooster()
	{
		var lastOpenedLevel = PlayerProfile.GetOpenedLevelNum() + 1;

		if (lastOpenedLevel == SSingleton<DynamicVariables>.I.BoostUnivBombUnlockLevel && !SaveManager.GetBoosterUnlockedWindowShown(BoosterType.UnivBombBoost))
		{
			return BoosterType.UnivBombBoost;
		}

		if (lastOpenedLevel == SSingleton<DynamicVariables>.I.BoostColorBombUnlockLevel &&
		    !SaveManager.GetBoosterUnlockedWindowShown(BoosterType.ColorBombBoost))
		{
			return BoosterType.ColorBombBoost;
		}

		if (lastOpenedLevel == SSingleton<DynamicVariables>.I.BoostButterflyUnlockLevel &&
		    !SaveManager.GetBoosterUnlockedWindowShown(BoosterType.ButterflyBoost))
		{
			return BoosterType.ButterflyBoost;
		}

		return null;
	}

	// will return true if window is opening
	public static bool TryOpenBoosterUnlockedWindow()
	{
		var unlockedBooster = GetRecentlyUnlockedBooster();
		if (unlockedBooster == null)
			return false;

		// The level item is looked up by the raw opened level number, without the +1 used when
		// comparing unlock levels.
		var openedLevelItem = SingleScript<LevelItemsProvider>.I.GetLevelItemGlobal(PlayerProfile.GetOpenedLevelNum());
		MapManager.LastOpenedLevelState = PlayerProfile.GetLevelState(openedLevelItem.LevelNum);
		PlayerProfile.SetCurrentLevel(openedLevelItem.LevelNum);

		BoardParams.StartBoosters.Add(unlockedBooster.Value);
		StartBoosters.SetBoosterSelected(unlockedBooster.Value, true);


		// Returns true as soon as the popup is queued for the unlocked booster.
		SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.Boosters, PopupType.None,
			new BoosterWindow.BoosterWindowParam
			{
				TargetBoosterType = unlockedBooster.Value,
				IsSuggester = false
			}, 0.1f);
		return true;
	}
}
