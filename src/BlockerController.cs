/*
 * Tracks which worlds are gated by a blocker, each world's blocker state, the collected keys and
 * the time the current blocker started, and persists them through SaveManager. DataGotHandler
 * loads the states and sets IsReady, which BackendInteractor waits on before requesting messages.
 * Gating data comes from DynamicVariables, where a world's position in BlockedWorlds indexes
 * BlockerPrices and BlockerTimes. The unblocked states post an analytics event and raise
 * OnWorldUnblock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class BlockerController : NSSingleton<BlockerController>, ISceneLoadAffecter
{

    public event Action<int> OnWorldUnblock;

    public const int KEYS_TO_OPEN_AMOUNT = 3;

    public int Keys { get; private set; }
    public BlockerItem SelectedBlocker { get; private set; }
    public string[] LastUsers { get { return mLastUsers.ToArray(); } }
    public DateTime LastTime { get; private set; }
    /// <summary>
    /// When no blocker is in progress, LastTime is the far-future default from Load, so this value
    /// is negative.
    /// </summary>
    public TimeSpan GoneTime { get { return TimeManager.UtcNow - LastTime; } }
    public BlockerState[] BlockerStates { get { return mBlockerStates; } }
    public int[] BlockedWorlds { get { return DynamicVariables.Instance.BlockedWorlds; } }
    public bool IsReady { get; set; }

    BlockerState[] mBlockerStates;
    /// <summary>
    /// Static, so all instances share it. It is not saved; only the key count is.
    /// </summary>
    static List<string> mLastUsers = new List<string>();

    /// <summary>
    /// LastTime and Keys are read from the save only when some world is InProgress; otherwise Keys
    /// keeps its current value.
    /// </summary>
    public void Load()
    {
        var worldsAmount = AdventureSceneConfig.Instance.GetWorldsAmount();
        mBlockerStates = new BlockerState[worldsAmount];
        var isBlockerInProgressExist = false;
        for (var i = 0; i < worldsAmount; i++)
        {
            mBlockerStates[i] = SaveManager.GetBlockerState(i);
            if (mBlockerStates[i] == BlockerState.InProgress)
                isBlockerInProgressExist = true;
        }
        if (isBlockerInProgressExist)
        {
            LastTime = SaveManager.GetBlockerLastTime();
            Keys = SaveManager.GetBlokerKeysAmount();
        }
        else
            LastTime = new DateTime(9999, 12, 31);
    }

    public void SelectBlocker(BlockerItem blocker)
    {
        SelectedBlocker = blocker;
    }

    /// <summary>
    /// LastTime always becomes now. It is kept in the save for None and InProgress and deleted for
    /// the unblocked states, and None and InProgress raise nothing.
    /// </summary>
    public void SetBlockerState(int worldNumber, BlockerState state)
    {
        LastTime = TimeManager.UtcNow;
        if (state == BlockerState.None || state == BlockerState.InProgress)
            SaveManager.SaveBlockerLastTime(LastTime);
        else
            SaveManager.DeleteBlockerLastTime();
        mBlockerStates[worldNumber] = state;
        SaveManager.SaveBlockerState(state, worldNumber);

        switch (state)
        {
            case BlockerState.InProgress:
                break;
            case BlockerState.UnblockedOverTime:
            case BlockerState.UnblockedByFriend:
            case BlockerState.UnblockedByGold:
                RequestController.PostStatisticsLog(new BlockerOpenedEventModel(state.ToString(), worldNumber), Assets.Scripts.System.AnalyticsReportType.BasicEvent);
                if (OnWorldUnblock != null)
                    OnWorldUnblock(worldNumber);
                break;
        }
    }

    public int GetBlockedWorldIndex()
    {
        var blockedWorldIndex = -1;

        // Starts at world 1 because world i depends on world i - 1. Example: with BlockedWorlds
        // {2, 4}, world 1's last level Done, world 2's last level not Done and world 2 in state
        // None, the result is 2. With no match the result is -1.
        for (int i = 1; i < mBlockerStates.Length; i++)
        {
            if (BlockedWorlds.Contains(i))
            {
                if (mBlockerStates[i] == BlockerState.None || mBlockerStates[i] == BlockerState.InProgress)
                {
                    var previousWorldLastLevel = AdventureSceneConfig.Instance.GetWorldByWorldIndex(i - 1).LastLevelIndex;
                    var currentWorldLastLevel = AdventureSceneConfig.Instance.GetWorldByWorldIndex(i).LastLevelIndex;
                    if (PlayerProfile.GetLevelState(previousWorldLastLevel, LevelsProgressType.Adventure) == LevelState.Done && PlayerProfile.GetLevelState(currentWorldLastLevel, LevelsProgressType.Adventure) != LevelState.Done)
                    {
                        blockedWorldIndex = i;
                        break;
                    }
                }
            }
        }

        return blockedWorldIndex;
    }

    /// <summary>
    /// Maps the level to its world and the world to its position in BlockedWorlds, which indexes
    /// BlockerTimes. Example: BlockedWorlds {2, 4} and BlockerTimes {60, 120} give 120 for a level
    /// in world 4. Returns -1 when the world is not listed.
    /// </summary>
    public int GetBlockerTimeByLevel(int blockedLevel)
    {
        var blockerIndex = GetBlockerIndexByLevel(blockedLevel);
        if (blockerIndex == -1)
            return -1;

        return DynamicVariables.Instance.BlockerTimes[blockerIndex];
    }

    public int GetBlockerPriceByLevel(int blockedLevel)
    {
        var blockerIndex = GetBlockerIndexByLevel(blockedLevel);
        if (blockerIndex == -1)
            return -1;

        return DynamicVariables.Instance.BlockerPrices[blockerIndex];
    }

    public BlockerState GetBlockerState(int num)
    {
        return mBlockerStates[num];
    }

    public void IncreaseKeys(int amount, IEnumerable<string> users)
    {
        Keys += amount;
        mLastUsers.AddRange(users);
        SaveManager.SaveBlokerKeysAmount(Keys);
    }

    /// <summary>
    /// Besides zeroing keys and users, this clears the blocker requests and key mails held by
    /// ProxyOrganism.
    /// </summary>
    public void ResetKeys()
    {
        Keys = 0;
        mLastUsers.Clear();
        ProxyOrganism.Instance.ResetBlockerRequests();
        ProxyOrganism.Instance.RemoveMailsWithKeys();
        SaveManager.SaveBlokerKeysAmount(Keys);
    }

    /// <summary>
    /// Replaces the user list and leaves Keys untouched.
    /// </summary>
    public void AddUsers(IEnumerable<string> users)
    {
        mLastUsers.Clear();
        mLastUsers.AddRange(users);
    }

    public void DataGotHandler()
    {
        Load();
        IsReady = true;
    }

    int GetBlockerIndexByLevel(int blockedLevel)
    {
        var blockerIndex = DynamicVariables.Instance.BlockedWorlds.IndexOf(b => b == AdventureSceneConfig.Instance.GetWorldIndexOfLevel(blockedLevel));
        return blockerIndex;
    }

    public bool WorldIsBlocked(int world) {
        var blockedWorlds = BlockedWorlds.ToList();
        var isWorldblocked = blockedWorlds.Contains (world);
        var state = GetBlockerState (world);

        return isWorldblocked && (state == BlockerState.None || state == BlockerState.InProgress);
    }

    /// <summary>
    /// Moves LastTime back by the blocker time, taken as minutes, so the time runs out timeToOpen
    /// seconds from now. Example: 60 and 5 give now minus 60 minutes plus 5 seconds. This LastTime
    /// is not saved.
    /// </summary>
    public void SetUbnormalBlockerOpenTime(float timeToOpen = 5)
    {
        var blockerTime = GetBlockerTimeByLevel(SingleScript<BlockerItemsProvider>.I.GetCurBlocker().LockedLevel);
        LastTime = TimeManager.UtcNow.AddMinutes(-blockerTime).AddSeconds(timeToOpen);
    }

}
