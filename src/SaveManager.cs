/*
 * Stores the game's player state as key/value entries through a Normal saver and a Session saver
 * held in one SaverContainer, and reconciles that state with server responses. Most members are
 * get/save pairs that build a key from a constant plus an optional suffix, such as a level number,
 * booster type or sale id, and supply a default when nothing is stored. Several saves also post
 * the new value through RequestController. Server responses come in through DataResHandler,
 * DataProgHandler and BlockerProgHandler, which merge remote JSON with local values using the
 * assigned DataMerger and push back what the server lacks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;
using LitJson;


public static class SaveManager
{
	private const string FBIsLoggedInKey = "FBIsLoggedIn";

	private const string LevelStatsKey = "LevelStatsKey";
    private const string LastLevelPlayedKey = "LastLevelPlayed";
    private const string LastAppVersionKey = "LastAppVersionKey";
    private const string UserCountryCodeKey = "UserCountry";
    private const string BoosterAmountKey = "BoosterAmountKey";
    private const string EnergyKey = "EnergyKey";
    private const string PurchasedGoldKey = "PurchasedGoldKey";
    private const string GivenGoldKey = "GoldKey";
    private const string IsStartDialogShownKey = "IsStartDialogShown";
    private const string HolidayIsCompletedKey = "HolidayIsCompleted";
    private const string UnlimitedLivesEndDateKey = "UnlimitedLivesEndDate";
    private const string AppRatedKey = "AppRatedKey";
    private const string LastTimeKey = "LastTimeKey";
    private const string BlockerStateKey = "BlockerStateKey";
    private const string BlockerLastTimeKey = "BlockerLastTimeKey";
    public const string BlockerKeysAmountKey = "BlockerKeysAmountKey";
    public const string LevelsSyncDateKey = "LevelsSyncDate";
    public const string LocalizationsSyncDateKey = "LocalizationsSyncDate";
    private const string LocalNotificationKey = "LocalNotification";
    private const string GooglePlayLoggedInKey = "GooglePlayLoggedInKey";
    private const string CurrentHolidayKey = "Holiday";
    private const string AmazonLoggedInKey = "AmazonLoggedInKey";
	private const string SessionNumKey = "SessionNumKey";
	private const string SessionLevelKey = "SessionLevelKey";
    private const string FirstLaunchDateKey = "FirstLaunchDateKey";
    private const string StarterPackBoughtKey = "StarterPackBoughtKey";
    private const string BoosterUnlockedWindowShownKey = "BoosterUnlockedKey";
    private const string DailyBonusActivationDateKey = "DailyBonusActivationDateKey";
    private const string StarterPackShownDateKey = "StarterPackActivationDateKey";
    private const string DailyBonusFirstActivationKey = "DailyBonusFirstActivationKey";
    private const string DailyBonusSavedBonusChoiceKey = "DailyBonusSavedBonusChoiceKey";
    private const string JackPotLastWinDateKey = "JackPotLastWinDateKey";
    private const string GoldShopLayoutKey = "GoldShopLayoutKey";
    private const string SalesKey = "SalesKey";
    private const string Sale_Got_Date_Key = "Sale_Got_Date_Key";
    private const string Sale_ShownDate_Key = "Sale_ShownDate_Key";
    private const string Sale_Bought_Key = "Sale_Bought_Key";
    private const string AddMovesBoughtKey = "AddMovesBoughtKey";
    private const string BuyBoosterSuggesterOpenedKey = "BuyBoosterSuggesterOpenedKey";
    private const string BuyGoldPackSuggesterOpenedKey = "BuyGoldPackSuggesterOpenedKey";
    private const string GuestWindowOpenedKey = "GuestWindowOpenedKey";
    private const string QuestsKey = "QuestsKey";
    private const string QuestsSkipDateKey = "QuestsSkipDateKey";
    private const string QuestsRefillDateKey = "QuestsRefillDateKey";
    private const string CollectionsKey = "CollectionsKey";
    private const string ChestStartDateKey = "ChestStartDateKey";

	/// <summary>
	/// Holds the Normal and Session savers behind every read and write in this class; the static
	/// constructor creates it before anything else runs.
	/// </summary>
	private static SaverContainer mContainer;

    private static DataMerger dataMerger;
    /// <summary>
    /// Decides how local and remote values combine during sync. The getter is private, so outside
    /// code can only assign a merger. If nothing was assigned, the first read logs an error and
    /// builds a Merge-type merger with false as its second argument, which is then kept for later
    /// reads.
    /// </summary>
    public static DataMerger DataMerger
    {
        private get
        {
            if (dataMerger == null)
            {
                Debug.LogError("Trying use null data merger!");
                dataMerger = new DataMerger(DataMergeType.Merge, false);
            }

            return dataMerger;
        }

        set
        {
            dataMerger = value;
        }
    }

    /// <summary>
    /// True when the version stored by the previous run differs from Application.version; it is
    /// computed once, in the static constructor. On a first install nothing is stored, so the
    /// empty-string default is what gets compared.
    /// </summary>
    public static bool NewAppVersion { get; private set; }


    /// <summary>
    /// Key prefix for each progress type, prepended to level keys so holiday progress is kept apart
    /// from adventure progress. Level 5 is stored under LevelStatsKey5 for Adventure, which has an
    /// empty prefix, and under HolidayLevelStatsKey5 for Holiday. Looking up a progress type that
    /// is not in this map throws KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<LevelsProgressType, string> progerssKeyPrefixesByLevelProgressType
            = new Dictionary<LevelsProgressType, string>
              {
                  { LevelsProgressType.Adventure, string.Empty },
                  { LevelsProgressType.Holiday, CurrentHolidayKey }
              };

	/// <summary>
	/// Any first touch of SaveManager runs this setup: it creates the container, records version
	/// and first-launch data, and subscribes to Facebook login and logout events and to scene
	/// loading.
	/// </summary>
	static SaveManager()
	{
		mContainer = new SaverContainer();

		SceneLoader.FirstStep_Event += SceneLoadHandler;

		// Must run before SaveLastAppVersion overwrites the stored version. In the reverse order
		// the comparison would always see the current version, and the flag would stay false.
		NewAppVersion = (SaveManager.GetLastAppVersion() != Application.version);
		SaveLastAppVersion();

        // Writes a first launch date only when no parsable one is stored yet, so later launches
        // keep the original value.
        TrySetFirstLaunchDate();

		// authentication
		SPFacebook.OnAuthCompleteAction += OnAuthCompleteAction;
		
		// Together with the auth subscription above, this keeps the stored FBIsLoggedIn flag in
		// step with the Facebook session. Nothing in this class removes either handler.
		SSingleton<FacebookController>.I.OnLogOutEvent += OnLogoutCompleteAction;
	}

    /// <summary>
    /// Raised by DataResHandler after a resources response has been merged, so listeners can
    /// refresh lives, gold, keys and boosters. The empty delegate lets it be invoked when there are
    /// no subscribers.
    /// </summary>
    public static event Action ResourcesUpdated_Event = delegate { };


	private static void OnAuthCompleteAction(FB_Result result)
	{
		// Stores true only when the result has no error and the Facebook instance reports a live
		// session. A failed login leaves the stored flag as it was.
		if (string.IsNullOrEmpty(result.Error) && SA_Singleton<SPFacebook>.Instance.IsLoggedIn)
			SaveFBIsLoggedIn(true);
	}
	
	private static void OnLogoutCompleteAction()
	{
		SaveFBIsLoggedIn(false);
	}

	private static void SaveFBIsLoggedIn(bool value)
	{
		mContainer.GetSaver(SavingType.Normal).SaveBool(FBIsLoggedInKey, value);
	}
	
	public static bool FBIsLoggedIn()
	{
		return mContainer.GetSaver(SavingType.Normal).GetBool(FBIsLoggedInKey, false);
	}

    
    /// <summary>
    /// Serializes the stats with DataEditor and stores them under LevelStatsKey plus the level
    /// number, with the prefix chosen by progressType.
    /// </summary>
    public static void SaveLevelProgress(int num, LevelStats level, LevelsProgressType progressType = LevelsProgressType.Adventure)
    {
        SaveAdventureTypeDependentString(LevelStatsKey + num, DataEditor.Serialize<LevelStats>(level), progressType);
    }

    /// <summary>
    /// Returns a fresh LevelStats when the key was never written or holds an empty string, so
    /// callers never receive null.
    /// </summary>
    public static LevelStats GetLevelProgress(int num, LevelsProgressType progressType = LevelsProgressType.Adventure)
    {
        string serializedLevelStats = GetAdventureTypeDependentString(LevelStatsKey + num, progressType);
        if (string.IsNullOrEmpty(serializedLevelStats))
        {
            return new LevelStats();
        }

        return DataEditor.Deserialize<LevelStats>(serializedLevelStats);
    }

    /// <summary>
    /// Shared by the level save and load so both sides apply the same progress-type prefix to the
    /// key.
    /// </summary>
    private static void SaveAdventureTypeDependentString(string key, string value, LevelsProgressType progressType = LevelsProgressType.Adventure)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(progerssKeyPrefixesByLevelProgressType[progressType] + key, value);
    }

    private static string GetAdventureTypeDependentString(string key, LevelsProgressType progressType = LevelsProgressType.Adventure)
    {
        // The null default lets callers tell an unwritten key apart from stored text.
        return mContainer.GetSaver(SavingType.Normal).GetString(progerssKeyPrefixesByLevelProgressType[progressType] + key, null);
    }

    public static void SaveLastLevelPlayed(int levelNum)
    {
        mContainer.GetSaver(SavingType.Normal).SaveInt(LastLevelPlayedKey, levelNum);
    }

    public static int GetLastLevelPlayed()
    {
        // Returns -1 when no level has been recorded yet.
        return mContainer.GetSaver(SavingType.Normal).GetInt(LastLevelPlayedKey, -1);
    }

    private static void SaveLastAppVersion()
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(LastAppVersionKey, Application.version);
    }

    private static string GetLastAppVersion()
    {
        return mContainer.GetSaver(SavingType.Normal).GetString(LastAppVersionKey, string.Empty);
    }

    public static void SaveUserCountryCode(string countryCode)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(UserCountryCodeKey, countryCode);
    }

    public static string GetUserCountryCode()
    {
        // Checks HasKey first, so a missing country reads as null.
        return mContainer.GetSaver(SavingType.Normal).HasKey(UserCountryCodeKey)
                    ? mContainer.GetSaver(SavingType.Normal).GetString(UserCountryCodeKey, null)
                    : null;
    }

    /// <summary>
    /// Booster counts are stored per type under BoosterAmountKey plus the enum name. Every call
    /// writes locally and then posts the same amount to the server.
    /// </summary>
    public static void SaveBoostersAmount(BoosterType type, int amount)
    {
        // Save locally
        mContainer.GetSaver(SavingType.Normal).SaveInt(BoosterAmountKey + type, amount);

        // Save to server
        RequestController.PostBoosterInfo(type, amount);
    }

    public static int GetBoostersAmount(BoosterType type)
    {
        // A booster type that was never written reads as 3.
        return mContainer.GetSaver(SavingType.Normal).GetInt(BoosterAmountKey + type, 3);
    }

    public static void SaveEnergy(int value)
    {
        // Posts the new energy together with the LastTime value held by ResourcesManager, so both
        // travel in one request.
        mContainer.GetSaver(SavingType.Normal).SaveInt(EnergyKey, value);

        // Save to server
        RequestController.PostEnergyInfo(value, SingleScript<ResourcesManager>.Instance.LastTime);
    }

    public static int GetEnergy()
    {
        // With nothing stored, energy reads as DynamicVariables.HeartsMax.
        return mContainer.GetSaver(SavingType.Normal).GetInt(EnergyKey, SSingleton<DynamicVariables>.Instance.HeartsMax);
    }

    /// <summary>
    /// Gold is kept in two buckets, purchased and given. Only the chosen bucket is written, but
    /// both current values are read back and posted, so the server always gets the full pair.
    /// </summary>
    public static void SaveGold(int value, bool isPurchased)
    {
        mContainer.GetSaver(SavingType.Normal).SaveInt(isPurchased ? PurchasedGoldKey : GivenGoldKey, value);

        // Save to server
        RequestController.PostGoldInfo(GetGold(true), GetGold(false));
    }

    public static int GetGold(bool isPurchased)
    {
        return mContainer.GetSaver(SavingType.Normal).GetInt(isPurchased ? PurchasedGoldKey : GivenGoldKey, 0);
    }

    public static void SaveIsStartDialogShown(bool value)
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(IsStartDialogShownKey, value);
    }

    public static bool GetIsStartDialogShown()
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(IsStartDialogShownKey, false);
    }

    /// <summary>
    /// The holiday type is a key prefix, which gives one completion flag per holiday. This method
    /// can only set the flag to true; nothing here clears it.
    /// </summary>
    public static void SaveHolidayIsCompleted(string holidayType)
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(holidayType + HolidayIsCompletedKey, true);
    }

    public static bool GetHolidayIsCompleted(string holidayType)
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(holidayType + HolidayIsCompletedKey, false);
    }

    public static void SaveUnlimitedLivesEndDate(DateTime date)
    {
        // Dates in this class are written with DateTime.ToString(), which follows the current
        // culture and drops fractions of a second. They are read back with DateTime.Parse.
        mContainer.GetSaver(SavingType.Normal).SaveString(UnlimitedLivesEndDateKey, date.ToString());
    }

    public static DateTime GetUnlimitedLivesEndDate()
    {
        // When unset, the default is the text of DateTime.MinValue, which parses back to MinValue,
        // so any comparison with the current time sees a date long past.
        return DateTime.Parse(mContainer.GetSaver(SavingType.Normal).GetString(UnlimitedLivesEndDateKey, DateTime.MinValue.ToString()));
    }

    public static void SetAppRated(bool value)
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(AppRatedKey, value);
    }

    public static bool GetAppRated()
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(AppRatedKey, false);
    }

    public static void SaveSoundSet(SoundSet value)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString("SoundSetKey", DataEditor.Serialize(value));
    }

    /// <summary>
    /// Settings are stored as one serialized SoundSet under the literal key SoundSetKey.
    /// </summary>
    public static SoundSet GetSoundSet()
    {
        string serializedSoundSet
            = mContainer.GetSaver(SavingType.Normal).GetString("SoundSetKey", null);
        if (string.IsNullOrEmpty(serializedSoundSet))
        {
            // With no stored settings, music and sounds are both enabled at full volume.
            return new SoundSet { CanPlayMusic = true, CanPlaySounds = true, MusicVolume = 1f, SoundVolume = 1f };
        }

        return DataEditor.Deserialize<SoundSet>(serializedSoundSet);
    }

    public static void SaveEnergyLastTime(DateTime time)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(LastTimeKey, time.ToString());
    }

    public static void DeleteEnergyLastTime()
    {
        mContainer.GetSaver(SavingType.Normal).Delete(LastTimeKey);
    }

    /// <summary>
    /// An unset energy timer reads as the current UTC time, not MinValue, because the default is
    /// passed explicitly.
    /// </summary>
    public static DateTime GetEnergyLastTime()
    {
        string savedLastTime
            = mContainer.GetSaver(SavingType.Normal).GetString(LastTimeKey, null);
        return fSavedOrDefaultDateTime(savedLastTime, DateTime.UtcNow);
    }

    public static DateTime GetLastCacheTime()
    {
        string savedLastTime
            = mContainer.GetSaver(SavingType.Normal).GetString("LastCacheTimeKey", null);
        // Returns DateTime.MinValue when unset, through the one-argument fSavedOrDefaultDateTime.
        return fSavedOrDefaultDateTime(savedLastTime);
    }

    public static void SaveLastRateAppAppear(DateTime time)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString("LastRateAppAppearKey", time.ToString());
    }

    public static DateTime GetLastRateAppAppear()
    {
        string savedLastAppear
            = mContainer.GetSaver(SavingType.Normal).GetString("LastRateAppAppearKey", null);
        return fSavedOrDefaultDateTime(savedLastAppear);
    }

    /// <summary>
    /// Stores the state as its int value under BlockerStateKey plus the blocker number, then posts
    /// it with the number sent as text.
    /// </summary>
    public static void SaveBlockerState(BlockerState state, int blocker)
    {
        mContainer.GetSaver(SavingType.Normal).SaveInt(BlockerStateKey + blocker, (int)state);

        // Save to server
        RequestController.PostBlockerState(blocker.ToString(), state);
    }

    public static BlockerState GetBlockerState(int blocker)
    {
        // A blocker that was never written reads as -1 cast to BlockerState.
        return (BlockerState)(mContainer.GetSaver(SavingType.Normal).GetInt(BlockerStateKey + blocker, -1));
    }

    public static void SaveBlockerLastTime(DateTime time)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(BlockerLastTimeKey, time.ToString());
    }

    public static void DeleteBlockerLastTime()
    {
        mContainer.GetSaver(SavingType.Normal).Delete(BlockerLastTimeKey);
    }

    public static DateTime GetBlockerLastTime()
    {
        string savedLastTime
            = mContainer.GetSaver(SavingType.Normal).GetString(BlockerLastTimeKey, null);
        // Like the energy timer, an unset blocker timer reads as the current UTC time.
        return fSavedOrDefaultDateTime(savedLastTime, DateTime.UtcNow);
    }

    public static void SaveBlokerKeysAmount(int amount)
    {
        mContainer.GetSaver(SavingType.Normal).SaveInt(BlockerKeysAmountKey, amount);
        // Every local write of the key count is also posted to the server.
        RequestController.PostBlokerKeysInfo(amount);
    }

    public static int GetBlokerKeysAmount()
    {
        return mContainer.GetSaver(SavingType.Normal).GetInt(BlockerKeysAmountKey, 0);
    }

    public static void SaveLevelsSyncDate(string date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(LevelsSyncDateKey, date);
    }

    public static string GetLevelsSyncDate()
    {
        // When unset, returns the Unix epoch in the sortable "s" format, that is
        // 1970-01-01T00:00:00, rather than a culture-formatted string.
        return mContainer.GetSaver(SavingType.Normal).GetString(LevelsSyncDateKey, new DateTime(1970, 1, 1).ToString("s"));
    }

    public static void SaveLocalizationsSyncDate(string date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(LocalizationsSyncDateKey, date);
    }
    
    public static string GetLocalizationsSyncDate()
    {
        // Uses the same epoch default as the levels sync date.
        return mContainer.GetSaver(SavingType.Normal).GetString(LocalizationsSyncDateKey, new DateTime(1970, 1, 1).ToString("s"));
    }

    public static void SaveLocalNotificationType(LocalNotificationType type, int id)
    {
        // Each notification id gets its own key, holding the enum name as text.
        mContainer.GetSaver(SavingType.Normal).SaveString(LocalNotificationKey + id, type.ToString());
    }

    public static LocalNotificationType GetLocalNotificationType(int id)
    {
        string notificationType
            = mContainer.GetSaver(SavingType.Normal).GetString(LocalNotificationKey + id, LocalNotificationType.None.ToString());
        // Unset ids read as None. Enum.Parse throws if the stored text names no member.
        return (LocalNotificationType)Enum.Parse(typeof(LocalNotificationType), notificationType);
    }

    public static void DeleteLocalNotificationType(int id)
    {
        mContainer.GetSaver(SavingType.Normal).Delete(LocalNotificationKey + id);
    }

    public static void SetGooglePlayLoggedIn(bool value)
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(GooglePlayLoggedInKey, value);
    }

    public static bool GetGooglePlayLoggedIn()
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(GooglePlayLoggedInKey, false);
    }

    public static void SetCurrentHoliday(string holidayJson)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(CurrentHolidayKey, holidayJson);
    }

    public static string GetCurrentHoliday()
    {
        return mContainer.GetSaver(SavingType.Normal).GetString(CurrentHolidayKey, null);
    }

    public static void SetAmazonLoggedIn (bool value)
    {
    }

    public static bool GetAmazonLoggedIn()
    {
        return true;
    }

	/// <summary>
	/// Each call first increments SessionDuration on the stored LastLevelInfo, then the global
	/// session count. The two writes use different keys, so their order does not change what is
	/// stored.
	/// </summary>
	public static void AddSessionNum()
	{
        AddSessionLevelSession();
		// Read-modify-write: reads the count, 0 if unset, and stores count + 1, so 4 becomes 5.
		mContainer.GetSaver(SavingType.Normal).SaveInt (SessionNumKey, GetSessionNum() + 1);
	}

	public static int GetSessionNum()
	{
		return mContainer.GetSaver(SavingType.Normal).GetInt (SessionNumKey, 0);
	}

	/// <summary>
	/// Counts attempts at one level. If the stored info belongs to another level, Reset(level)
	/// switches it to this level first. Tries is then incremented, and the info is written back as
	/// text.
	/// </summary>
	public static void AddSessionLevelTries (int level)
	{
        var levelInfo = GetSessionLevel();
        if (levelInfo.Level != level)
            levelInfo.Reset(level);
        levelInfo.Tries++;
        SetSessionLevel(levelInfo);
	}

    private static void AddSessionLevelSession()
    {
        var levelInfo = GetSessionLevel();
        levelInfo.SessionDuration++;
        SetSessionLevel(levelInfo);
    }

    private static void SetSessionLevel(LastLevelInfo levelInfo)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(SessionLevelKey, levelInfo.ToString());
    }

    /// <summary>
    /// LastLevelInfo round-trips through its ToString and its string constructor. "0|0|0" is the
    /// text handed to the constructor when nothing is stored.
    /// </summary>
    public static LastLevelInfo GetSessionLevel()
    {

        string savedInfo = mContainer.GetSaver(SavingType.Normal).GetString(SessionLevelKey, "0|0|0");
        return new LastLevelInfo(savedInfo);
    }

    /// <summary>
    /// Writes the current UTC time only when FirstLaunchDateExists is false. That also covers a
    /// stored value that fails to parse, so an unparsable date gets replaced.
    /// </summary>
    private static void TrySetFirstLaunchDate()
    {
        bool existed = FirstLaunchDateExists();
        if (!existed)
        {
            mContainer.GetSaver(SavingType.Normal).SaveString(FirstLaunchDateKey, DateTime.UtcNow.ToString());
        }
    }

    public static DateTime GetFirstLaunchDate()
    {
        // Ensures the key holds a parsable date before the unguarded DateTime.Parse below.
        TrySetFirstLaunchDate();

        var dateString = mContainer.GetSaver(SavingType.Normal).GetString(FirstLaunchDateKey, null);

        return DateTime.Parse(dateString);
    }

    /// <summary>
    /// A date counts as present only if it is non-empty and DateTime.TryParse accepts it.
    /// </summary>
    private static bool FirstLaunchDateExists()
    {
        var dateString = mContainer.GetSaver(SavingType.Normal).GetString(FirstLaunchDateKey, null);
        if (string.IsNullOrEmpty(dateString))
            return false;

        DateTime date;
        return DateTime.TryParse(dateString, out date);
    }

    public static void SetStarterPackIsBought()
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(StarterPackBoughtKey, true);
    }

    public static bool GetStarterPackIsBought()
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(StarterPackBoughtKey, false);
    }

    public static void SetBoosterUnlockedWindowShown(BoosterType boosterType)
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(BoosterUnlockedWindowShownKey + boosterType, true);
    }

    public static bool GetBoosterUnlockedWindowShown(BoosterType boosterType)
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(BoosterUnlockedWindowShownKey + boosterType, false);
    }

    public static DateTime GetDailyBonusLastActivationDate()
    {
        return DateTime.Parse(mContainer.GetSaver(SavingType.Normal).GetString(DailyBonusActivationDateKey, DateTime.MinValue.ToString()));
    }

    public static void SetDailyBonusActivationDate(DateTime date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(DailyBonusActivationDateKey, date.ToString());
    }

    /// <summary>
    /// Writes local time from DateTime.Now, unlike the UtcNow values written by other members of
    /// this class.
    /// </summary>
    public static void ResetDailyBonusActivationDate()
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(DailyBonusActivationDateKey, DateTime.Now.ToString());
    }

    public static DateTime GetStarterPackShownDate()
    {
        return DateTime.Parse(mContainer.GetSaver(SavingType.Normal).GetString(StarterPackShownDateKey, DateTime.MinValue.ToString()));
    }

    public static void SaveStarterPackShownDate()
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(StarterPackShownDateKey, DateTime.Now.ToString());
    }

    public static void ResetStarterPackShownDate()
    {
        // Deleting the key makes the next GetStarterPackShownDate return MinValue.
        mContainer.GetSaver(SavingType.Normal).Delete(StarterPackShownDateKey);
    }

    public static DateTime GetDailyBonusFirstActivationDate()
    {
        // Reads as the current local time when unset.
        string savedData = mContainer.GetSaver(SavingType.Normal).GetString(DailyBonusFirstActivationKey, DateTime.Now.ToString());
        return DateTime.Parse(savedData);
    }

    public static void ResetDailyBonusFirstActivation()
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(DailyBonusFirstActivationKey, DateTime.Now.ToString());
    }

    public static DailyBonusPackType GetDailyBonusSavedBonusChoice()
    {
        string enumType = mContainer.GetSaver(SavingType.Normal).GetString(DailyBonusSavedBonusChoiceKey, DailyBonusPackType.None.ToString());
        // Stored as the enum name; with nothing stored it reads as None, and Enum.Parse throws on
        // text that names no member.
        return (DailyBonusPackType)Enum.Parse(typeof(DailyBonusPackType), enumType);
    }

    public static void SetDailyBonusSavedBonusChoice(DailyBonusPackType value)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(DailyBonusSavedBonusChoiceKey, value.ToString());
    }

    public static void ResetJackPotLastWinDate()
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(JackPotLastWinDateKey, DateTime.Now.ToString());
    }

    public static DateTime GetJackPotLastWinDate()
    {
        return DateTime.Parse(mContainer.GetSaver(SavingType.Normal).GetString(JackPotLastWinDateKey, DateTime.MinValue.ToString()));
    }

    /// <summary>
    /// Key for the doubled gold shop offer's start time, read by GetGoldShopX2StartDate and
    /// GoldShopX2IsActive.
    /// </summary>
    private const string GoldShopX2StartDateKey = "GoldShopX2StartDate";
    public static void SaveGoldShopLayout(string layout)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(GoldShopLayoutKey, layout);
    }

    public static string GetGoldShopLayout()
    {
        return mContainer.GetSaver(SavingType.Normal).GetString(GoldShopLayoutKey, null);
    }

    public static void SaveSales(string sales)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(SalesKey, sales);
    }

    public static string GetSales()
    {
        return mContainer.GetSaver(SavingType.Normal).GetString(SalesKey, null);
    }

    public static void SaveSaleGotDate(string saleId, DateTime date)
    {
        // The key joins the constant, an underscore and the sale id, so sale "spring" uses
        // Sale_Got_Date_Key_spring.
        mContainer.GetSaver(SavingType.Normal).SaveString(Sale_Got_Date_Key + "_" + saleId, date.ToString());
    }

    /// <summary>
    /// Returns false and the current UTC time when unset. Only null counts as unset: a stored empty
    /// string goes on to DateTime.Parse.
    /// </summary>
    public static bool GetSaleGotDate(string saleId, out DateTime date)
    {
        string savedDate = mContainer.GetSaver(SavingType.Normal).GetString(Sale_Got_Date_Key + "_" + saleId, null);
        if (savedDate == null)
        {
            date = DateTime.UtcNow;
            return false;
        }

        date = DateTime.Parse(savedDate);
        return true;
    }

    public static void ResetSaleGotDate(string saleId)
    {
        mContainer.GetSaver(SavingType.Normal).Delete(Sale_Got_Date_Key + "_" + saleId);
    }

    public static void SaveSaleShownDate(string saleId, DateTime date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(Sale_ShownDate_Key + "_" + saleId, date.ToString());
    }

    public static DateTime GetSaleShownDate(string saleId)
    {
        // An unset shown date reads as the current UTC time.
        string savedDate = mContainer.GetSaver(SavingType.Normal).GetString(Sale_ShownDate_Key + "_" + saleId, DateTime.UtcNow.ToString());
        return DateTime.Parse(savedDate);
    }

    public static void SaveSaleBought(string saleId, bool bought)
    {
        mContainer.GetSaver(SavingType.Normal).SaveBool(Sale_Bought_Key + "_" + saleId, bought);
    }

    public static bool GetSaleBought(string saleId)
    {
        return mContainer.GetSaver(SavingType.Normal).GetBool(Sale_Bought_Key + "_" + saleId, false);
    }

    public static void SetAddMovesBought(bool value = true)
    {
        // Uses the Session saver rather than the Normal one, and SaveChanges flushes only the
        // Normal saver.
        mContainer.GetSaver(SavingType.Session).SaveBool(AddMovesBoughtKey, value);
    }

    public static bool GetAddMovesBought()
    {
        return mContainer.GetSaver(SavingType.Session).GetBool(AddMovesBoughtKey, false);
    }

    public static void SetBoosterSuggesterOpened(int level)
    {
        // Keeps one UTC timestamp per level.
        mContainer.GetSaver(SavingType.Normal).SaveString(BuyBoosterSuggesterOpenedKey + level, DateTime.UtcNow.ToString());
    }

    public static DateTime GetBoosterSuggesterOpened(int level)
    {
        return DateTime.Parse(mContainer.GetSaver(SavingType.Normal).GetString(BuyBoosterSuggesterOpenedKey + level, DateTime.MinValue.ToString()));
    }

    public static void UpdateGoldPackSuggesterOpenedTime()
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(BuyGoldPackSuggesterOpenedKey, DateTime.UtcNow.ToString());
    }

    public static DateTime GetGoldPackSuggesterOpenedTime()
    {
        return DateTime.Parse(mContainer.GetSaver(SavingType.Normal).GetString(BuyGoldPackSuggesterOpenedKey, DateTime.MinValue.ToString()));
    }

	public static void SetGuestWindowOpened()
	{
		mContainer.GetSaver(SavingType.Normal).SaveBool(GuestWindowOpenedKey, true);
	}

	public static bool GetGuestWindowWasOpened()
	{
		return mContainer.GetSaver(SavingType.Normal).GetBool(GuestWindowOpenedKey, false);
	}
    	
    /// <summary>
    /// Serializes the whole container with Unity's JsonUtility first. It then replaces quests of
    /// type None with null in the caller's own list, so the stored JSON still holds those entries.
    /// </summary>
    public static void SaveQuests( QuestsContainer container)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(QuestsKey, JsonUtility.ToJson(container));
        for (int i = 0; i < container.quests.Count; i++)
        {
            if (container.quests[i].QuestType == QuestType.None)
            {
                container.quests[i] = null;
            }
        }
    }

    /// <summary>
    /// Returns an empty container when nothing is stored. Otherwise it deserializes and applies the
    /// same None-to-null replacement as SaveQuests.
    /// </summary>
    public static QuestsContainer GetQuests()
    {
        string serializedData = mContainer.GetSaver(SavingType.Normal).GetString(QuestsKey, null);
        if (string.IsNullOrEmpty(serializedData))
        {
            return new QuestsContainer();
        }

        QuestsContainer container = JsonUtility.FromJson<QuestsContainer>(serializedData);
        for(int i = 0; i < container.quests.Count; i++)
        {
            if (container.quests [i].QuestType == QuestType.None)
            {
                container.quests[i] = null;
            }
        }
        return container;
    }

    public static DateTime GetQuestSkipDate()
    {
        // Unlike fSavedOrDefaultDateTime, only null counts as unset here, so an empty stored
        // string reaches DateTime.Parse.
        DateTime skipDate = DateTime.MinValue;
        string serializedDate = mContainer.GetSaver(SavingType.Normal).GetString(QuestsSkipDateKey, null);
        if (serializedDate != null)
        {
            skipDate = DateTime.Parse(serializedDate);
        }
        return skipDate;
    }

    public static void SaveQuestSkipDate(DateTime date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(QuestsSkipDateKey, date.ToString());
    }

    public static DateTime GetQuestRefillDate()
    {
        // Same null-only check as GetQuestSkipDate, with MinValue as the default.
        DateTime refillDate = DateTime.MinValue;
        string serializedDate = mContainer.GetSaver(SavingType.Normal).GetString(QuestsRefillDateKey, null);
        if (serializedDate != null)
        {
            refillDate = DateTime.Parse(serializedDate);
        }
        return refillDate;
    }

    public static void SaveQuestRefillDate(DateTime date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(QuestsRefillDateKey, date.ToString());
    }

    public static void SaveCollections(string collections)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(CollectionsKey, collections);
    }

    public static string GetCollections()
    {
        return mContainer.GetSaver(SavingType.Normal).GetString(CollectionsKey, null);
    }

    public static DateTime GetChestStartDate()
    {
        // Returns MinValue when unset; this class only reads this key and never writes it.
        return fSavedOrDefaultDateTime(mContainer.GetSaver(SavingType.Normal).GetString(ChestStartDateKey, null));
    }

    /// <summary>
    /// Clears both savers locally, then asks the server to delete the user's progress.
    /// </summary>
    public static void DeleteAll()
    {
        mContainer.DeleteAll();
        RequestController.GetUserProgressDeleteAll();
    }

    public static void SaveChanges()
    {
       // Only the Normal saver is flushed; Session values are left alone.
       mContainer.GetSaver(SavingType.Normal).SaveChanges();
    }

    /// <summary>
    /// Gets the date from str or returns the default one
    /// </summary>
    private static DateTime fSavedOrDefaultDateTime (string str)
    {
        return fSavedOrDefaultDateTime(str, DateTime.MinValue);
    }

    /// <summary>
    /// Null or empty text gives defaultDate. Anything else goes to DateTime.Parse, which throws on
    /// text it cannot read.
    /// </summary>
    private static DateTime fSavedOrDefaultDateTime (string str, DateTime defaultDate)
    {
        DateTime ret;
        if (string.IsNullOrEmpty(str))
        {
            ret = defaultDate;
        }
        else
        {
            ret = DateTime.Parse(str);
        }
        return ret;
    }

    /// <summary>
    /// Subscribed to SceneLoader.FirstStep_Event in the static constructor, so SaveChanges runs at
    /// that step of every scene load.
    /// </summary>
    private static void SceneLoadHandler()
    {
		SaveChanges();
    }

    /// <summary>
    /// Fires ResourcesUpdated_Event even when the response is empty and SyncResourcesWith returns
    /// early.
    /// </summary>
    public static void DataResHandler(string response)
    {
        SyncResourcesWith(response);
        ResourcesUpdated_Event();
    }

    public static void DataProgHandler(string response)
    {
        SyncProgressWith(response);
    }

    public static void BlockerProgHandler(string response)
    {
        SyncBlockersWith(response);
    }

    public static void SaveGoldShopX2StartDate(DateTime date)
    {
        mContainer.GetSaver(SavingType.Normal).SaveString(GoldShopX2StartDateKey, date.ToString());
    }

    /// <summary>
    /// Returns true and the parsed date when the key is set, or false and MinValue when it is not.
    /// </summary>
    public static bool GetGoldShopX2StartDate(out DateTime date)
    {
        string savedDate = mContainer.GetSaver(SavingType.Normal).GetString(GoldShopX2StartDateKey, null);
        if (savedDate != null)
        {
            date = DateTime.Parse(savedDate);
            return true;
        }
        else
        {
            date = DateTime.MinValue;
            return false;
        }
    }

    public static bool GoldShopX2IsActive()
    {
        DateTime date;
        var result = GetGoldShopX2StartDate(out date);
        // Active only if a start date is stored, no gold has been bought, and now is before start
        // plus GoldShopX2Duration seconds. With a 10:00 start and a duration of 3600, the offer is
        // active until 11:00.
        return result && (PlayerProfile.GoldBoughtAmount == 0f) && (DateTime.UtcNow < date.AddSeconds(DynamicVariables.GoldShopX2Duration));
    }

    private const string PriceByProductIdKey = "PriceByProductId";
    public static void SavePriceByProductId(string productId, string price)
    {
        // Stores one price string per product id.
        mContainer.GetSaver(SavingType.Normal).SaveString(PriceByProductIdKey + productId, price);
    }

    public static string GetPriceByProductId(string productId)
    {
        string price = mContainer.GetSaver(SavingType.Normal).GetString(PriceByProductIdKey + productId, null);
        return price;
    }

    /// <summary>
    /// Walks every level the adventure config knows about and merges the remote and local stats for
    /// each. Merged results the server lacks are queued on ProxyOrganism, and merged results that
    /// differ locally are saved. Remote entries for level numbers at or beyond the config's count
    /// are ignored.
    /// </summary>
    private static void SyncProgressWith(string json)
    {
        if (String.IsNullOrEmpty(json))
            return;

        var remoteStats = GetRemoteLevelStats(json);
        var levelsAmount = AdventureSceneConfig.Instance.GetLevelsAmount();

        // A TakeRemote merger stays TakeRemote; any other setting is forced to MaxPriority for
        // level stats.
        var mergeType = DataMerger.MergeType == DataMergeType.TakeRemote ? DataMergeType.TakeRemote : DataMergeType.MaxPriority;

        for (var levelNumber = 0; levelNumber < levelsAmount; levelNumber++)
        {
            LevelStats remoteVersion;
            LevelStats localVersion;
            LevelStats mergedVersion;

            // A level absent from the response is treated as a remote Closed level with zero score
            // and stars.
            if (remoteStats.ContainsKey(levelNumber))
                remoteVersion = remoteStats[levelNumber];
            else
                remoteVersion = new LevelStats { Score = 0, Stars = 0, State = LevelState.Closed };

            localVersion = GetLocalLevelStats(levelNumber);

            // GetMergedLevelStats is the combine rule passed to the merger, with the type forced
            // above.
            mergedVersion = DataMerger.TryMergeWithForcedType<LevelStats>(
                                localVersion, remoteVersion, GetMergedLevelStats, mergeType);
            // Merged Opened levels are skipped entirely, so they are neither pushed nor saved.
            if (mergedVersion.State == LevelState.Opened)
                continue;

            /*try sync to server*/
            if (!mergedVersion.Equals(remoteVersion))
                SingleScript<ProxyOrganism>.Instance.AddMergedLevel(levelNumber, mergedVersion);
            // Local writes happen only when the merge changed something. They go through
            // SaveLevelProgress with the default Adventure type, which matches the unprefixed key
            // GetLocalLevelStats reads.
            if (!mergedVersion.Equals(localVersion))
                SaveLevelProgress(levelNumber, mergedVersion);
        }
    }

    /// <summary>
    /// Expects a JSON array of objects with Level, Score and Stars. Every entry is marked Done,
    /// since the response carries no state.
    /// </summary>
    private static Dictionary<int, LevelStats> GetRemoteLevelStats(string json)
    {
        var remoteLevelStats = new Dictionary<int, LevelStats>();

        JsonData data = JsonMapper.ToObject(json);
        for (int i = 0; i < data.Count; i++)
        {
            var levelNumber = int.Parse(data[i]["Level"].ToString());

            var remoteStat = new LevelStats
            {
                Score = int.Parse(data[i]["Score"].ToString()),
                Stars = int.Parse(data[i]["Stars"].ToString()),
                State = LevelState.Done
            };

            // A repeated Level in the response makes Dictionary.Add throw ArgumentException.
            remoteLevelStats.Add(levelNumber, remoteStat);
        }

        return remoteLevelStats;
    }

    private static LevelStats GetLocalLevelStats(int levelNumber)
    {
        // Reads the unprefixed adventure key directly, so holiday progress never takes part in the
        // sync.
        var serializedLevelStats = mContainer.GetSaver(SavingType.Normal).GetString(LevelStatsKey + levelNumber, string.Empty);
        var levelStats = new LevelStats { Score = 0, Stars = 0, State = LevelState.Closed };

        if (!String.IsNullOrEmpty(serializedLevelStats))
            levelStats = DataEditor.Deserialize<LevelStats>(serializedLevelStats);

        return levelStats;
    }

    /// <summary>
    /// A local level that is not Done always yields the remote stats. Otherwise the higher score
    /// wins and ties go to remote: local Done 500 against remote 300 keeps local, while 300 against
    /// 300 returns remote.
    /// </summary>
    private static LevelStats GetMergedLevelStats(LevelStats localStats, LevelStats remoteStats)
    {
        if (localStats.State != LevelState.Done)
            return remoteStats;
        if (localStats.Score > remoteStats.Score)
            return localStats;
        return remoteStats;
    }

    /// <summary>
    /// Expects a JSON array of objects with Level, Status (a BlockerState name) and Started. An
    /// empty response returns before any local state is reset.
    /// </summary>
    private static void SyncBlockersWith(string text)
    {
        if(string.IsNullOrEmpty(text))
        {
            return;
        }
        
        var data = JsonMapper.ToObject(text);
        // Under any merge type other than Merge, all local blockers are reset before the remote
        // states are applied.
        if (DataMerger.MergeType != DataMergeType.Merge)
            ResetAllLocalBlockers();

        for (var i = 0; i < data.Count; i++)
        {
            var blockerNumber = int.Parse(data[i]["Level"].ToString());
            var blockerState = (BlockerState)Enum.Parse(typeof(BlockerState), data[i]["Status"].ToString());
            var startTime = data[i]["Started"].ToString();
            // Reads the local state with a default of 0, not the -1 that GetBlockerState uses. The
            // larger int is stored, so a local 2 and a remote 1 keep 2.
            var localBlockerState = mContainer.GetSaver(SavingType.Normal).GetInt(BlockerStateKey + blockerNumber, 0);
            mContainer.GetSaver(SavingType.Normal).SaveInt(BlockerStateKey + blockerNumber, Mathf.Max((int)blockerState, localBlockerState));

            // For a blocker the server marks Level1Passed, the single shared blocker timer is
            // reconciled with the server's start time.
            if(blockerState == (int)BlockerState.Level1Passed)
            {
                var localLevelStartTimeRaw = mContainer.GetSaver(SavingType.Normal).GetString(BlockerLastTimeKey, null);

                if (!string.IsNullOrEmpty(localLevelStartTimeRaw))
                {
                    var remoteDateTime = DateTime.Parse(startTime);
                    var localDateTime = DateTime.Parse(localLevelStartTimeRaw);

                    // The earlier start time wins. Local 11:00 against remote 12:00 sends the
                    // local time to the server through ProxyOrganism and keeps 11:00; otherwise
                    // the remote time is stored.
                    if(localDateTime < remoteDateTime)
                    {
                        BlockerInfo blockerInfo = new BlockerInfo
                        {
                            Level = blockerNumber.ToString(),
                            Status = blockerState,
                            Started = localLevelStartTimeRaw
                        };
                        SingleScript<ProxyOrganism>.Instance.AddMergedBlocker(blockerNumber, blockerInfo);
                        startTime = localLevelStartTimeRaw;
                    }
                }

                mContainer.GetSaver(SavingType.Normal).SaveString(BlockerLastTimeKey, startTime);
            }
        }
    }

    private static void ResetAllLocalBlockers()
    {
        // Uses the world count as the number of blockers, numbered from 0, and sets each to
        // NoBlocker.
        var blockersAmount = AdventureSceneConfig.Instance.GetWorldsAmount();
        for (var blockerNumber = 0; blockerNumber < blockersAmount; blockerNumber++)
            mContainer.GetSaver(SavingType.Normal).SaveInt(BlockerStateKey + blockerNumber, (int)BlockerState.NoBlocker);
    }

    private static void SyncResourcesWith(string text)
    {
        // A body that is empty or whitespace only is ignored.
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim()))
            return;

        var data = JsonMapper.ToObject(text);

        // Flags from the platform factory decide which resource groups are merged; the result is
        // tested bit by bit.
        var syncResources = PlatformSpecificFactory.GetSyncResType();

        if ((syncResources & SyncResType.Lives) != 0)
            SyncLivesInfo(data["LiveInfo"]);

        if ((syncResources & SyncResType.Gold) != 0)
            SyncGold(int.Parse(data["PurchasedGold"].ToString()), int.Parse(data["Gold"].ToString()));

        // Keys are synced on every response, whatever the flags say.
        SyncKeySenders(data["KeysInfo"]);

        // Only these four booster types are merged; other keys in BoosterInfo are ignored.
        if ((syncResources & SyncResType.Boosters) != 0)
            SyncBoosters(data["BoosterInfo"], new[] { BoosterType.LollipopBoost, BoosterType.LollipopXBoost, BoosterType.ColorBombBoost, BoosterType.UnivBombBoost });

    }

    /// <summary>
    /// Merges the lives count and the lives issue date separately, then sends at most one energy
    /// post, carrying both merged values, when either one changed locally.
    /// </summary>
    private static void SyncLivesInfo(JsonData energyData)
    {
        var syncRequired = false;
        // lives
        var remoteEnergy = energyData["Lives"].ToString().ToInt();
        var localEnergy = GetEnergy();
        // Mathf.Max is the combine function handed to the merger, so under a merging type local 3
        // and remote 5 give 5.
        var mergedEnergy = DataMerger.Merge<int>(localEnergy, remoteEnergy, Mathf.Max);
        if(localEnergy != mergedEnergy)
        {
            syncRequired = true;
            mContainer.GetSaver(SavingType.Normal).SaveInt(EnergyKey, mergedEnergy);
        }

        // date
        var remoteDateRAW = energyData["LivesIssueDate"].ToString();
        var localDateRAW = mContainer.GetSaver(SavingType.Normal).GetString(LastTimeKey, null);
        string mergedDateRAW;

        // With no local date, the remote date is taken as is.
        if (string.IsNullOrEmpty(localDateRAW))
            mergedDateRAW = remoteDateRAW;
        else
            mergedDateRAW = DataMerger.Merge<string>(localDateRAW, remoteDateRAW, compareLivesIssueDate);

        // mergedDateRAW comes from the response or the merge and is non-null here. The comparison
        // therefore also counts a missing local date as a change.
        if(!mergedDateRAW.Equals(localDateRAW))
        {
            syncRequired = true;
            mContainer.GetSaver(SavingType.Normal).SaveString(LastTimeKey, mergedDateRAW);
        }

        if (syncRequired)
            RequestController.PostEnergyInfo(mergedEnergy, DateTime.Parse(mergedDateRAW));
    }

    /// <summary>
    /// Returns whichever string parses to the earlier time; local 10:00 against remote 09:30
    /// returns the remote string.
    /// </summary>
    private static string compareLivesIssueDate(string localLivesIssueDate, string remoteLivesIssueDate)
    {
        var remoteLivesIssueDateParse = DateTime.Parse(remoteLivesIssueDate);
        var localLivesIssueDateParse = DateTime.Parse(localLivesIssueDate);

        return (localLivesIssueDateParse > remoteLivesIssueDateParse) ? remoteLivesIssueDate : localLivesIssueDate;
    }

    private static void SyncGold(int remotePurchasedGold, int remoteGivenGold)
    {
        // gold
        var localGivenGold = mContainer.GetSaver(SavingType.Normal).GetInt(GivenGoldKey, 0);
        var localPurchasedGold = mContainer.GetSaver(SavingType.Normal).GetInt(PurchasedGoldKey, 0);
        // Gold is compared as a total of both buckets, e.g. local 10 + 20 = 30 against remote 15 +
        // 25 = 40.
        var localGold = localPurchasedGold + localGivenGold;
        var remoteGold = remotePurchasedGold + remoteGivenGold;
        // If the merged total stays at the local 30 against a remote 10, nothing is saved locally
        // and the local buckets are posted instead.
        var mergedGold = DataMerger.Merge<int>(localGold, remoteGold, Mathf.Max);

        // When the merged total differs from the local one, both buckets take the remote values.
        // In the example, 40 replaces 30 with 15 and 25. Each SaveGold call also posts the pair.
        if (mergedGold != localGold)
        {
            SaveGold(remotePurchasedGold, true);
            SaveGold(remoteGivenGold, false);
        }

        // sync
        if (mergedGold != remoteGold)
            RequestController.PostGoldInfo(localPurchasedGold, localGivenGold);
    }

    private static void SyncKeySenders(JsonData keysData)
    {
        // BlockerKeysAmount
        var remoteKeysAmount = int.Parse(keysData["Keys"].ToString());
        // The remote key count overwrites the local one directly, without a merge and without
        // posting back.
        mContainer.GetSaver(SavingType.Normal).SaveInt(SaveManager.BlockerKeysAmountKey, remoteKeysAmount);

        // KeySenders
        var remoteUsers = keysData["KeySenders"];
        // Copies each sender entry to a string before handing the whole array to
        // BlockerController.
        var users = new string[remoteUsers.Count];

        for (var userIndex = 0; userIndex < users.Length; userIndex++)
            users[userIndex] = remoteUsers[userIndex].ToString();

        BlockerController.Instance.AddUsers(users);
    }

    private static void SyncBoosters(JsonData boostersData, IEnumerable<BoosterType> syncingBoosters)
    {
        // Casts the booster object to IDictionary to list the names the server sent, so a missing
        // type reads as 0 instead of failing on lookup.
        var parsedBoosterTypes = ((IDictionary)boostersData).Keys.Cast<string>().ToList();

        foreach (var boosterType in syncingBoosters)
        {
            var localBoostersAmount = GetBoostersAmount(boosterType);
            var remoteBoosterAmount = parsedBoosterTypes.Contains(boosterType.ToString())
                                            ? int.Parse(boostersData[boosterType.ToString()].ToString())
                                            : 0;
            var mergedBoostersAmount = DataMerger.Merge<int>(localBoostersAmount, remoteBoosterAmount, Mathf.Max);
            // Saves locally only when the merge changed the local count, and posts only when the
            // merged count differs from the remote one.
            if (localBoostersAmount != mergedBoostersAmount)
                mContainer.GetSaver(SavingType.Normal).SaveInt(BoosterAmountKey + boosterType, mergedBoostersAmount);
            if (remoteBoosterAmount != mergedBoostersAmount)
                RequestController.PostBoosterInfo(boosterType, mergedBoostersAmount);
        }
    }
}
