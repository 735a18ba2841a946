/*
 * Keeps the player's progress, energy, gold, boosters and a few device-stored flags in one static
 * profile that the rest of the game reads and changes. Init (normally through DataGotHandler)
 * loads everything from SaveManager into a private Container, repairs level progress and must run
 * before any member that reads mInst. Each change is written in memory and, for most of them,
 * saved through SaveManager at once, then announced through StuffUpd_Event or the lives events.
 * Level queries pick the Adventure or Holiday progress by asking HolidayController whether a
 * holiday level is being played. User id, the IsFB flag, bought gold and daily ad counters live in
 * PlayerPrefs rather than in the Container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PlayerProfile      
{
    
    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers never throws a
    /// null reference.
    /// </summary>
    public static event Action StuffUpd_Event           = delegate { };
    public static event Action IsReady_Event            = delegate { };
    public static event Action<int, int> LivesIncreased_Event = delegate { };
    public static event Action<int, int> LivesDecreased_Event = delegate { };
	

	/// <summary>
	/// Null until Init runs; members that dereference it throw before then, while InitLevelProgress
	/// uses the null check to tell a first load from a reload.
	/// </summary>
	static Container mInst;

    public static bool UnlimitedEnergy  { get { return mInst.UnlimitedEnergyEnabled; } }
	
	public static bool PlayerPrefsContainsUser
	{
		get { return PlayerPrefs.HasKey("UserId") && 
				!string.IsNullOrEmpty(PlayerPrefs.GetString("UserId")); }
	}
	
	public static string PlayerPrefsUserId
	{
		get { 
            // Reading the id has a side effect: when no non-empty id is stored, a new GUID is
            // generated and persisted, so the first read creates the user's identity.
            if (!PlayerPrefsContainsUser)
            {
                string newId = Guid.NewGuid().ToString();
                if (string.IsNullOrEmpty(newId) || newId == "null")
                {
                    RequestController.PostLogInfo("Generating new userid: Generated null");
                }
                PlayerPrefs.SetString("UserId", newId);
            }
			string userId = PlayerPrefs.GetString("UserId", Guid.NewGuid().ToString());
            if (string.IsNullOrEmpty(userId) || userId=="null")
            {
                RequestController.PostLogInfo("Get userid from PlayerPrefs: got null");
            }
            return userId;
        }
		set { 
            // Changing to a different id, or setting one when none is stored, clears the backend
            // login state before the new value is written.
            if (!PlayerPrefsContainsUser || PlayerPrefs.GetString("UserId", Guid.NewGuid().ToString()) != value) 
            {
                BackendInteractor.ResetLoginState();
            }
            if (string.IsNullOrEmpty(value) || value == "null")
            {
                RequestController.PostLogInfo("Set userid to PlayerPrefs: null."+Environment.StackTrace);
            }
            PlayerPrefs.SetString("UserId", value); 
        }
	}
	
	public static bool PlayerPrefsIsFB
	{
		// Thanks to the short-circuit, the user id (and its possible creation) is only read when
		// the stored IsFB flag is 1.
		get { return PlayerPrefs.GetInt("IsFB", 0) == 1 && !string.IsNullOrEmpty(PlayerPrefsUserId); }
		set { PlayerPrefs.SetInt("IsFB", (value ? 1 : 0 )); }
	}
	
	public static float GoldBoughtAmount
	{
		get { return PlayerPrefs.GetFloat("GoldBoughtAmount", 0); }
		set { PlayerPrefs.SetFloat("GoldBoughtAmount", value); }
	}

    public static int Ad_AddMovesWatchedCount
    {
        get 
        {
            int dayOfYear = DateTime.UtcNow.DayOfYear;
            // The count resets the first time it is read on a UTC day of year other than the
            // stored one; e.g. stored day 41, today 42, so the count becomes 0 and day 42 is
            // stored.
            if (PlayerPrefs.GetInt("Ad_AddMovesWatchedCount_lastDay", 0) != dayOfYear)
            {
                PlayerPrefs.SetInt("Ad_AddMovesWatchedCount", 0);
                PlayerPrefs.SetInt("Ad_AddMovesWatchedCount_lastDay", dayOfYear);
            }
            return PlayerPrefs.GetInt("Ad_AddMovesWatchedCount", 0);
        }
        set { PlayerPrefs.SetInt("Ad_AddMovesWatchedCount", value); }
    }

    public static int Ad_AddLivesWatchedCount
    {
        get
        {
            int dayOfYear = DateTime.UtcNow.DayOfYear;
            // Same daily reset as the moves counter, kept under its own pair of keys.
            if (PlayerPrefs.GetInt("Ad_AddLivesWatchedCount_lastDay", 0) != dayOfYear)
            {
                PlayerPrefs.SetInt("Ad_AddLivesWatchedCount", 0);
                PlayerPrefs.SetInt("Ad_AddLivesWatchedCount_lastDay", dayOfYear);
            }
            return PlayerPrefs.GetInt("Ad_AddLivesWatchedCount", 0);
        }
        set { PlayerPrefs.SetInt("Ad_AddLivesWatchedCount", value); }
    }

    public static bool IsReady { get; set; }

    public static int CurrentLevel()
    {
		// CurLevel is the zero-based index of the level being played in the active progress type.
		return mInst.LevelsProgresses[CurrentProgressType()].CurLevel;
	}

	public static int CurrentGameInfoStateLevel()
	{
		int curLevel = CurrentLevel();
		if (HolidayController.I.PlayingHolidayLevel)
			curLevel = HolidayController.I.GetGameInfoStateLevelNumberByLevelNumber(curLevel);
		return curLevel;
	}
    
    public static int CurrentLevel(LevelsProgressType progressType)
	{
		return mInst.LevelsProgresses[progressType].CurLevel;
	}
	
	public static bool LastLevelComplete()
	{
		var progressType = CurrentProgressType();
		var curLevel = mInst.LevelsProgresses[progressType].CurLevel;
        switch (progressType)
        {
            case LevelsProgressType.Adventure:
                // Levels are zero-based, so with 50 adventure levels this is true once CurLevel
                // reaches 49.
                return curLevel >= AdventureSceneConfig.Instance.GetLevelsAmount() - 1;
			case LevelsProgressType.Holiday:
				return curLevel >= HolidayController.I.GetHolidayLevelCount() - 1;
            default:
                Debug.LogError("Unexpected progress type while calculating last level complete: "+progressType);
                return false;
        }
	}

	static LevelsProgressType CurrentProgressType()
	{
		return HolidayController.I.PlayingHolidayLevel ? LevelsProgressType.Holiday : LevelsProgressType.Adventure;
	}

	public static int Energy
	{
		get { return mInst.EnergyAmount; }
	}
	
	public static bool NoEnergy
	{
		get { return mInst.EnergyAmount == 0; }
	}
	
	public static bool EnergyIsFull
	{
		get { return mInst.EnergyAmount >= DynamicVariables.Instance.HeartsMax; }
	}

    public static int Gold
    {
        get { return mInst.PurchasedGoldAmount + mInst.GivenGoldAmount; }
    }

	public static bool IsStartDialogShown
	{
		get { return mInst.IsStartDialogShownValue; }
	}

    public static bool IsLastLevelWin
    {
        get { return mInst.LastLevelWin; }
    }
	
    public static int GetCurrentLevel()
    {
        int level = CurrentLevel();
        // Level index 0 gives 0; any other index is shifted by one, e.g. index 4 gives 5.
        return level == 0 ? 0 : (level + 1);
    }
    
    public static int GetOpenedLevelNum(LevelsProgressType? progressType = null)
    {
        var progType = progressType.HasValue ? progressType.Value : CurrentProgressType();
        // Takes the first level marked Opened; InitLevelProgress and CompleteLevel keep at most
        // the level after the highest Done one in that state.
        int levelNum = mInst.LevelsProgresses[progType].LevelStats.IndexOf(itm => itm.State == LevelState.Opened);
        if (levelNum == -1)
        {
            // With no opened level everything is done, so the last index is returned, e.g. 49 of
            // 50 levels; this becomes -1 only when GetMaxLevel reports zero levels.
            levelNum = GetMaxLevel() - 1;
        }
        return levelNum;
    }

    /// <summary>
    /// Every adventure type is played on the one levels map here, so each reads its progress.
    /// </summary>
    public static int GetOpenedLevelNum(AdventureType adventureType)
    {
        return GetOpenedLevelNum(LevelsProgressType.Adventure);
    }

    public static bool IsNewPlayer()
    {
        return GetOpenedLevelNum() == 0 && !IsStartDialogShown;
    }

    public static int GetCompletedLevelNum()
    {
		return mInst.LevelsProgresses[CurrentProgressType()].LevelStats.Count(itm => itm.State == LevelState.Done);
    }

    public static int GetOpenedWorldNum()
    {
        int levelNum = GetOpenedLevelNum();
        // A negative index only comes from an empty level list, and then the last world index is
        // reported.
        if (levelNum < 0)
            return AdventureSceneConfig.Instance.GetWorldsAmount() - 1;
        return AdventureSceneConfig.Instance.GetWorldIndexOfLevel(levelNum);
    }

    public static int GetOpenedWorldNum(AdventureType adventureType)
    {
        int levelNum = GetOpenedLevelNum(adventureType);
        if (levelNum < 0)
            return AdventureSceneConfig.Instance.GetWorldsAmount() - 1;
        return AdventureSceneConfig.Instance.GetWorldIndexOfLevel(levelNum);
    }

    public static bool IsWorldFull(int worldNum)
    {
		// Checks only the world's last level; progress repair and CompleteLevel keep every earlier
		// level Done once a later one is.
		return mInst.LevelsProgresses[CurrentProgressType()].LevelStats[AdventureSceneConfig.Instance.GetWorldByWorldIndex(worldNum).LastLevelIndex].State == LevelState.Done;
    }
    
    public static LevelStats GetLevelStats(int level)
    {
		return mInst.LevelsProgresses[CurrentProgressType()].LevelStats[level];
    }

    public static LevelState GetLevelState(int level)
    {
        return mInst.LevelsProgresses[CurrentProgressType()].LevelStats[level].State;
    }

    public static LevelState GetLevelState(int level, LevelsProgressType progressType)
    {
        return mInst.LevelsProgresses[progressType].LevelStats[level].State;
    }

    public static int GetLevelScore(int level)
    {
        return mInst.LevelsProgresses[CurrentProgressType()].LevelStats[level].Score;
    }

    public static int GetLevelStars(int level)
    {
        return mInst.LevelsProgresses[CurrentProgressType()].LevelStats[level].Stars;
    }

    public static void Init()
    {
		var progressTypes = Enum.GetValues(typeof(LevelsProgressType));
		var container = new Container();
		container.LevelsProgresses = new Dictionary<LevelsProgressType, LevelsProgress>();
		// Each LevelsProgressType value gets its own progress entry; mInst is replaced only after
		// the loop, so a reload can still read the old CurLevel values.
		foreach (LevelsProgressType progressType in progressTypes)
		{
			InitLevelProgress(progressType, container);
		}

		mInst = container;

		mInst.EnergyAmount = SaveManager.GetEnergy();
		mInst.PurchasedGoldAmount = SaveManager.GetGold(true);
		mInst.GivenGoldAmount = SaveManager.GetGold(false);
		mInst.IsStartDialogShownValue = SaveManager.GetIsStartDialogShown();

        var boosterTypes = Enum.GetValues(typeof(BoosterType)) as BoosterType[];
        // Loads every booster type's saved amount, then drops None, so asking for BoosterType.None
        // later throws KeyNotFoundException from the dictionary indexer.
        mInst.BoostersAmounts = boosterTypes.ToDictionary(itm => itm, a => SaveManager.GetBoostersAmount(a));
        mInst.BoostersAmounts.Remove(BoosterType.None);
        // Fires while IsReady is still false; DataGotHandler sets IsReady only after Init returns.
        IsReady_Event();
    }

	static void InitLevelProgress(LevelsProgressType progressType, Container container)
	{
		var maxLevel = GetMaxLevel(progressType);
					
		var curLevel = 0;
		// On a reload the current level index is carried over from the previous container instead
		// of resetting to 0.
		if(mInst!=null)
			curLevel = CurrentLevel(progressType);
					
		var levelsProgress = new LevelsProgress()
		{
			CurLevel = curLevel,
			LevelStats = new LevelStats[maxLevel]
		};
		
		container.LevelsProgresses.Add(progressType, levelsProgress);
		
		for (int i = 0; i < maxLevel; i++)
		{
			levelsProgress.LevelStats[i] = SaveManager.GetLevelProgress(i, progressType);
		}

		//fix completed levels count
		var maxFinishedLevel = -1;
		// Searches from the end for the highest Done level; it stays -1 when nothing is done.
		for(int i = maxLevel - 1; i >= 0; --i)
		{
			if(levelsProgress.LevelStats[i].State == LevelState.Done)
			{
				maxFinishedLevel = i;
				break;
			}
		}

		var corruptedLevels = string.Empty;
		// Any level before the highest Done one is forced to Done; e.g. Done, Opened, Done, Locked
		// becomes Done, Done, Done, Opened and logs "1". The repair is kept in memory only and not
		// saved here.
		for(int i = 0; i < maxFinishedLevel; ++i)
		{
			if(levelsProgress.LevelStats[i].State != LevelState.Done)
			{
				if(corruptedLevels != string.Empty)
					corruptedLevels += ", ";
				levelsProgress.LevelStats[i].State = LevelState.Done;
				corruptedLevels += i.ToString();
			}
		}
		if(corruptedLevels != string.Empty)
		{
            Debug.Log("Level progress is corrupted for levels:\n " + corruptedLevels + "\nof user " + SingleScript<ProxyOrganism>.Instance.Me.Id);
		}

		// Opens the level after the highest Done one, or level 0 when none is done, unless the
		// highest Done is already the last level.
		if(maxFinishedLevel < (maxLevel - 1))
		{
			levelsProgress.LevelStats[maxFinishedLevel + 1].State = LevelState.Opened;
		}
	}

    public static void SetCurrentLevel(int num)
    {
        mInst.LevelsProgresses[CurrentProgressType()].CurLevel = num;
    }

    public static void SetLastLevelWin(bool value)
    {
        mInst.LastLevelWin = value;
    }
    
    public static void CompleteLevel(int score, int stars)
    {
        CompleteLevel(mInst.LevelsProgresses[CurrentProgressType()].CurLevel, score, stars);
    }
    
    public static void CompleteLevel(int level, int score, int stars)
    {
        LevelsProgressType progressType;
        if (HolidayController.I.PlayingHolidayLevel)
            progressType = LevelsProgressType.Holiday;
        else
            progressType = LevelsProgressType.Adventure;
        var levelStats = mInst.LevelsProgresses[progressType].LevelStats[level];

        // Called before the stats change, so the map receives the previously stored star count
        // next to the new one.
        MapManager.SetAnimateStarsInfo(level, stars, levelStats.Stars);
        if (levelStats.State == LevelState.Done)
        {
            // For a replayed level the best score and best stars are kept separately; e.g. stored
            // 1000 points and 2 stars, new 800 and 3, gives 1000 and 3, saved once.
            if (levelStats.Score < score || levelStats.Stars < stars)
            {
                if (levelStats.Score < score)
                {
                    levelStats.Score = score;
                }
                if (levelStats.Stars < stars)
                {
                    levelStats.Stars = stars;
                }
                SaveManager.SaveLevelProgress(level, levelStats, progressType);
            }
        }
        else
        {
            levelStats.SetStats(LevelState.Done, score, stars);
            SaveManager.SaveLevelProgress(level, levelStats, progressType);

            // A first completion also opens and saves the next level, except for the last level in
            // the list.
            if (level < GetMaxLevel() - 1)
            {
                var nextLevelStats = mInst.LevelsProgresses[progressType].LevelStats[level + 1];
                nextLevelStats.State = LevelState.Opened;
                SaveManager.SaveLevelProgress(level + 1, nextLevelStats, progressType);
            }
        }
    }

    public static int GetMaxLevel(LevelsProgressType? progressType = null)
    {
        if (progressType == null)
        {
            progressType = CurrentProgressType();
        }
        // An unknown progress type value falls through the switch, is logged, and yields 0 levels.
        if(progressType != null)
        switch (progressType.Value)
		{
			case LevelsProgressType.Adventure:
					return AdventureSceneConfig.Instance.GetLevelsAmount();
			case LevelsProgressType.Holiday:
					return HolidayController.I.GetHolidayLevelCount();
        }
        Debug.LogError("Unexpected progress type while calculating max level: " + progressType);
        return 0;
    }

    public static int GetBoostersAmount(BoosterType type)
    {
        return mInst.BoostersAmounts[type];
    }

    public static void ChangeBoostersAmount(BoosterType type, int difference)
    {
        int newValue = GetBoostersAmount(type) + difference;
        mInst.BoostersAmounts[type] = newValue;
        // Persists the new amount; ChangeBoostersLocalAmount below changes only the in-memory
        // count.
        SaveManager.SaveBoostersAmount(type, newValue);
        StuffUpd_Event();
    }

    public static void ChangeBoostersLocalAmount(BoosterType type, int difference)
    {
        int newValue = GetBoostersAmount(type) + difference;
        mInst.BoostersAmounts[type] = newValue;
        StuffUpd_Event();
    }

    #region Energy

    public static void SetUnlimitedEnergy(DateTime endDate)
    {
        // Saves and notifies only when the end date really changes.
        if (endDate != SaveManager.GetUnlimitedLivesEndDate())
        {
            SaveManager.SaveUnlimitedLivesEndDate(endDate);
            StuffUpd_Event();
        }
    }

    public static void AddUnlimitedLivesTime(TimeSpan time)
    {
        DateTime newEndDate;
        if (UnlimitedEnergy)
        {
            // While unlimited lives are active the time is added to the current end date; e.g. 10
            // minutes left plus 30 gives 40. Otherwise it counts from now.
            newEndDate = SaveManager.GetUnlimitedLivesEndDate() + time;
        }
        else
        {
            newEndDate = DateTime.UtcNow + time;
        }
        PlayerProfile.SetUnlimitedEnergy(newEndDate);
    }

    public static void AddUnlimitedLivesSeconds(int seconds)
    {
        TimeSpan time = new TimeSpan(0, 0, seconds);
        AddUnlimitedLivesTime(time);
    }

    public static void IncreaseEnergy(int value = 1)
    {
        // While unlimited lives are active the stored energy is left unchanged.
        if (mInst.UnlimitedEnergyEnabled)
            return;
        var oldValue = mInst.EnergyAmount;
        mInst.EnergyAmount += value;
        // Clamped to HeartsMax; e.g. 4 of 5 plus 3 gives 5 and LivesIncreased_Event(4, 5). Nothing
        // is raised or saved if the value did not move.
        if (mInst.EnergyAmount > DynamicVariables.Instance.HeartsMax)
            mInst.EnergyAmount = DynamicVariables.Instance.HeartsMax;
        if(oldValue != mInst.EnergyAmount)
        {
            LivesIncreased_Event(oldValue, mInst.EnergyAmount);
            SaveManager.SaveEnergy(mInst.EnergyAmount);
            StuffUpd_Event();
        }
    }
    
    public static void DecreaseEnergy(int value = 1)
    {
        if (mInst.UnlimitedEnergyEnabled)
            return;
        var oldValue = mInst.EnergyAmount;
        mInst.EnergyAmount -= value;
        // Clamped at zero, with events and saving only on a real change.
        if (mInst.EnergyAmount < 0)
            mInst.EnergyAmount = 0;
        if(oldValue != mInst.EnergyAmount)
        {
            LivesDecreased_Event(oldValue, mInst.EnergyAmount);
            SaveManager.SaveEnergy(mInst.EnergyAmount);
            StuffUpd_Event();
        }
    }
	#endregion Energy

	#region Gold
	/// <summary>
	/// Purchased and given gold are separate balances saved under separate flags; Gold is their
	/// sum.
	/// </summary>
	public static void IncreaseGold(int value, bool isPurchased)
    {
        if (isPurchased)
        {
            mInst.PurchasedGoldAmount += value;
			SaveManager.SaveGold(mInst.PurchasedGoldAmount, true);
        }
        else
        {
			mInst.GivenGoldAmount += value;
			SaveManager.SaveGold(mInst.GivenGoldAmount, false);
        }
        StuffUpd_Event();
    }
    
	public static void DecreaseGold(int value)
	{
		int purchasedGoldSpent;
		int givenGoldSpent;
		DecreaseGold(value, out purchasedGoldSpent, out givenGoldSpent);
	}

	public static void DecreaseGold(int value, out int purchasedGoldSpent, out int givenGoldSpent)
	{
		purchasedGoldSpent = 0;
		givenGoldSpent = 0;

		// When the total is zero or less nothing is spent and both out values stay 0.
		if (Gold > 0)
		{
			int justGivenSpent = 0;
			if (mInst.GivenGoldAmount > 0)
			{
				// Given gold is spent first; a negative result means the shortfall must come from
				// purchased gold.
				mInst.GivenGoldAmount -= value;
				if (mInst.GivenGoldAmount < 0)
				{
					justGivenSpent = -mInst.GivenGoldAmount;
					mInst.GivenGoldAmount = 0;
				}
				SaveManager.SaveGold(mInst.GivenGoldAmount, false);
			}
			else
			{
				// With no given gold left the whole amount is taken from purchased gold.
				justGivenSpent = value;
			}

			if (justGivenSpent > 0)
			{
				mInst.PurchasedGoldAmount -= justGivenSpent;
				SaveManager.SaveGold(mInst.PurchasedGoldAmount, true);
			}

			// Example: given 30, purchased 100, value 50 gives given 0, purchased 80,
			// purchasedGoldSpent 20 and givenGoldSpent 30.
			purchasedGoldSpent = justGivenSpent;
			givenGoldSpent = value - justGivenSpent;
		    // The Millionaire achievement advances by the full amount spent, whichever balances
		    // paid for it.
		    NSSingleton<GameService>.Instance.IncreaseAchievementByType(AchievementType.Millionaire, value);

		    StuffUpd_Event();
		}
	}

	#endregion Gold

	#region StartDialog
	public static void StartDialogShown()
	{
		mInst.IsStartDialogShownValue = true;
		SaveManager.SaveIsStartDialogShown(true);
	}
	#endregion StartDialog

	public static void DataGotHandler()
	{
		// Reloads everything first, so the resources handler below always has a container to write
		// to.
		Init ();

		SaveManager.ResourcesUpdated_Event += ResourcesUpdatedHandler;

		IsReady = true;
	}

	public static void ResourcesUpdatedHandler()
	{
		// Refreshes only energy and gold from SaveManager; level progress and boosters stay as
		// they are in memory.
		mInst.EnergyAmount = SaveManager.GetEnergy();
		mInst.PurchasedGoldAmount = SaveManager.GetGold(true);
		mInst.GivenGoldAmount = SaveManager.GetGold(false);

		StuffUpd_Event();
	}

	public static bool EnoughGold (int compareWithAmount)
	{
		return Gold >= compareWithAmount;
	}

	class Container
	{
		public Dictionary<LevelsProgressType, LevelsProgress> LevelsProgresses;
		public bool LastLevelWin;

		public int EnergyAmount;
	    /// <summary>
	    /// Worked out on every read from the saved end date against current UTC time, so it turns
	    /// off by itself when the date passes.
	    /// </summary>
	    public bool UnlimitedEnergyEnabled
	    {
	        get { return SaveManager.GetUnlimitedLivesEndDate() > DateTime.UtcNow; }
	    }

		public int PurchasedGoldAmount;
		public int GivenGoldAmount;

		public bool IsStartDialogShownValue;

		public Dictionary<BoosterType, int> BoostersAmounts;
	}
}
