/*
 * Holds the game's tunable values, parsed by JsonUtility from one JSON string into a private
 * serializable container that every instance property reads field by field. Until Parse runs, the
 * container is null, so reading any of those properties throws NullReferenceException. Parse
 * replaces the whole container and starts fetching sale images when sale items are present. The
 * item-type timing values and GoldShopX2Duration are fixed in code, not read from JSON.
 */
using UnityEngine;

public class DynamicVariables : SSingleton<DynamicVariables>
{
	/// <summary>
	/// Declared float but exposed as double by the MinTime and MaxTime properties below; JSON
	/// cannot change them.
	/// </summary>
	private const float DEFAULT_MIN_TIME_TO_ADD_ONE_ITEM_TYPE = 8;
	private const float DEFAULT_MAX_TIME_TO_ADD_ONE_ITEM_TYPE = 14;
	private const float DEFAULT_MIN_TIME_TO_ADD_TWO_ITEM_TYPES = 18;
	private const float DEFAULT_MAX_TIME_TO_ADD_TWO_ITEM_TYPES = 24;

    /// <summary>
    /// JsonUtility fills public fields whose names match JSON keys. A missing key leaves its field
    /// at 0 or null, so a renamed field silently reads as the default.
    /// </summary>
    [System.Serializable]
    private class DynamicVariablesContainer
    {
		public int HeartsOnStart;
		public int HeartsMax;
		public int HeartRespTime;
		public int HeartPrice;
		public int GoldOnStart;
		public int PointsByMatch;
		public int PointsByCombo;

		public int Boost1Price;
		public int Boost1Count;
		public int Boost1Start;

		public int Boost2Price;
		public int Boost2Count;
		public int Boost2Start;

		public int AddMoves1Price;
		public int AddMoves1Count;

		public int AddMoves2Price;
		public int AddMoves2Boost;
		public int AddMoves2Count;

		public int AddMoves3Price;
		public int AddMoves3Boost;
		public int AddMoves3Bonus;
		public int AddMoves3Count;

		public string SecurityKey;

		/// <summary>
		/// These are parallel arrays: BlockerController finds a world's position in BlockedWorlds
		/// and uses it to index BlockerPrices and BlockerTimes, treating times as minutes. Example:
		/// BlockedWorlds {2, 4} with BlockerPrices {10, 20} gives world 4 a price of 20, so all
		/// three arrays must match in length and order.
		/// </summary>
		public int[] BlockedWorlds;
		public int[] BlockerPrices;
		public int[] BlockerTimes;

		public string FrontendVersion;

	    public int MaxBoughtGoldToShowAd;
	    public int MinLevelToShowAd;
	    public int MaxCountToRefillMovesByAd;
	    public int MaxCountToRefillLivesByAd;

	    public GoldShopContainer GoldShop;
	    public SalesContainer Sales;

		public int BoostUniversalBombPrice;
		public int BoostUniversalBombCount;
		public int BoostColorBombPrice;
		public int BoostColorBombCount;
		public int BoostButterflyPrice;
		public int BoostButterflyCount;

		public int MinLevelForStartBoosters;
		public int BoostUnivBombUnlockLevel;
		public int BoostColorBombUnlockLevel;
		public int BoostButterflyUnlockLevel;
	}

    /// <summary>
    /// Each property reads the current container, so values change after a later Parse.
    /// </summary>
    public int HeartsOnStart
    {
        get { return dynamicVariablesContainer.HeartsOnStart; }
    }
	public int HeartsMax
	{
		get { return dynamicVariablesContainer.HeartsMax; }
	}
	public int HeartRespTime
	{
		get { return dynamicVariablesContainer.HeartRespTime; }
	}
	public int HeartPrice
	{
		get { return dynamicVariablesContainer.HeartPrice; }
	}
	public int GoldOnStart
	{
		get { return dynamicVariablesContainer.GoldOnStart; }
	}
	public int PointsByMatch
	{
		get { return dynamicVariablesContainer.PointsByMatch; }
	}

	public int PointsByCombo
	{
		get { return dynamicVariablesContainer.PointsByCombo; }
	}

	public int Boost1Price
	{
		get { return dynamicVariablesContainer.Boost1Price; }
	}
	public int Boost1Count
	{
		get { return dynamicVariablesContainer.Boost1Count; }
	}
	public int Boost1Start
	{
		get { return dynamicVariablesContainer.Boost1Start; }
	}

	public int Boost2Price
	{
		get { return dynamicVariablesContainer.Boost2Price; }
	}
	public int Boost2Count
	{
		get { return dynamicVariablesContainer.Boost2Count; }
	}
	public int Boost2Start
	{
		get { return dynamicVariablesContainer.Boost2Start; }
	}

	public int BoostUniversalBombPrice
	{
		get { return dynamicVariablesContainer.BoostUniversalBombPrice; }
	}
	public int BoostUniversalBombCount
	{
		get { return dynamicVariablesContainer.BoostUniversalBombCount; }
	}

	public int BoostColorBombPrice
	{
		get { return dynamicVariablesContainer.BoostColorBombPrice; }
	}
	public int BoostColorBombCount
	{
		get { return dynamicVariablesContainer.BoostColorBombCount; }
	}

	public int BoostButterflyPrice
	{
		get { return dynamicVariablesContainer.BoostButterflyPrice; }
	}
	public int BoostButterflyCount
	{
		get { return dynamicVariablesContainer.BoostButterflyCount; }
    }

	public int MinLevelForStartBoosters
	{
		get { return dynamicVariablesContainer.MinLevelForStartBoosters; }
	}
	public int BoostUnivBombUnlockLevel
	{
		get { return dynamicVariablesContainer.BoostUnivBombUnlockLevel; }
	}

	public int BoostColorBombUnlockLevel
	{
		get { return dynamicVariablesContainer.BoostColorBombUnlockLevel; }
	}
	public int BoostButterflyUnlockLevel
	{
		get { return dynamicVariablesContainer.BoostButterflyUnlockLevel; }
	}

	public int AddMoves1Price
	{
		get { return dynamicVariablesContainer.AddMoves1Price; }
	}
	public int AddMoves1Count
	{
		get { return dynamicVariablesContainer.AddMoves1Count; }
    }

	public int AddMoves2Price
	{
		get { return dynamicVariablesContainer.AddMoves2Price; }
	}
	public int AddMoves2Boost
	{
		get { return dynamicVariablesContainer.AddMoves2Boost; }
	}
	public int AddMoves2Count
	{
		get { return dynamicVariablesContainer.AddMoves2Count; }
    }

	public int AddMoves3Price
	{
		get { return dynamicVariablesContainer.AddMoves3Price; }
	}
	public int AddMoves3Boost
	{
		get { return dynamicVariablesContainer.AddMoves3Boost; }
	}
	public int AddMoves3Bonus
	{
		get { return dynamicVariablesContainer.AddMoves3Bonus; }
	}
	public int AddMoves3Count
	{
		get { return dynamicVariablesContainer.AddMoves3Count; }
    }

	public string SecurityKey
	{
		get { return dynamicVariablesContainer.SecurityKey; }
	}

	/// <summary>
	/// Returns the parsed array itself, so a caller writing into it changes the value every other
	/// reader sees.
	/// </summary>
	public int[] BlockedWorlds
	{
		get { return dynamicVariablesContainer.BlockedWorlds; }
	}
	public int[] BlockerPrices
	{
		get { return dynamicVariablesContainer.BlockerPrices; }
	}
	public int[] BlockerTimes
	{
		get { return dynamicVariablesContainer.BlockerTimes; }
	}

	public string FrontendVersion
	{
		get { return dynamicVariablesContainer.FrontendVersion; }
	}

    /// <summary>
    /// Fixed at 300 and shared by all instances; it is not read from JSON.
    /// </summary>
    public static readonly int GoldShopX2Duration = 300;

    public int MaxBoughtGoldToShowAd
	{
        get { return dynamicVariablesContainer.MaxBoughtGoldToShowAd; }
    }
    public int MinLevelToShowAd
    {
        get { return dynamicVariablesContainer.MinLevelToShowAd; }
    }
    public int MaxCountToRefillMovesByAd
    {
        get { return dynamicVariablesContainer.MaxCountToRefillMovesByAd; }
    }
    public int MaxCountToRefillLivesByAd
    {
        get { return dynamicVariablesContainer.MaxCountToRefillLivesByAd; }
    }

	public double MinTimeToAddOneItemType
	{
		get { return DEFAULT_MIN_TIME_TO_ADD_ONE_ITEM_TYPE; }
	}

	public double MaxTimeToAddOneItemType
	{
		get { return DEFAULT_MAX_TIME_TO_ADD_ONE_ITEM_TYPE; }
	}

	public double MinTimeToAddTwoItemTypes
	{
		get { return DEFAULT_MIN_TIME_TO_ADD_TWO_ITEM_TYPES; }
	}

	public double MaxTimeToAddTwoItemTypes
	{
		get { return DEFAULT_MAX_TIME_TO_ADD_TWO_ITEM_TYPES; }
	}

    public GoldShopContainer GoldShop
    {
        get { return dynamicVariablesContainer.GoldShop; }
    }
    public SalesContainer Sales
    {
        get { return dynamicVariablesContainer.Sales; }
    }

    /// <summary>
    /// Null until Parse succeeds.
    /// </summary>
    DynamicVariablesContainer dynamicVariablesContainer;

	/// <summary>
	/// If FromJson throws, the previous container stays in place.
	/// </summary>
	public void Parse(string json)
	{
        dynamicVariablesContainer = JsonUtility.FromJson<DynamicVariablesContainer>(json);
        // Image fetching starts only when the parsed config has a Sales object with an items list.
        if (Sales != null && Sales.items != null)
            SalesInfo.TryGetImages();
	}
}
