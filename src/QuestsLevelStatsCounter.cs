using System;
using System.Collections.Generic;

/// <summary>
/// Counts what the player does in one play of a level (pieces and special pieces used, specials
/// made, special pairs swapped, blocker layers removed, goal items collected) and hands the totals to the quests when the
/// play ends.
/// </summary>
public class QuestsLevelStatsCounter : SSingleton<QuestsLevelStatsCounter>
{
    public event Action<ItemType, int> event_itemUsed;
    public event Action<SpecialItemType, int> event_specialItemUsed;
    public event Action<SpecialItemType, int> event_specialItemCreated;
    public event Action<GoalInfo.GoalType, int> event_goalCollected;
    public event Action<CellType, int> event_specialCellRemoved;
    public event Action<Pair<SpecialItemType>, int> event_specialMatch;

    public Dictionary<ItemType, int> usedItems = new Dictionary<ItemType, int>();
    public Dictionary<SpecialItemType, int> usedSpecialItems = new Dictionary<SpecialItemType, int>();
    public Dictionary<SpecialItemType, int> createdSpecialItems = new Dictionary<SpecialItemType, int>();
    public Dictionary<CellType, int> removedSpecialCells = new Dictionary<CellType, int>();
    public Dictionary<GoalInfo.GoalType, int> collectedGoals = new Dictionary<GoalInfo.GoalType, int>();
    public List<Pair<SpecialItemType>> specialMatches = new List<Pair<SpecialItemType>>();

    public void Init()
    {
        usedItems.Clear();
        usedSpecialItems.Clear();
        createdSpecialItems.Clear();
        removedSpecialCells.Clear();
        collectedGoals.Clear();
        specialMatches.Clear();
    }

    /// <summary>
    /// Reports the totals of the play that ends, then starts counting anew.
    /// </summary>
    public void Deinit()
    {
        Report(usedItems, event_itemUsed);
        Report(usedSpecialItems, event_specialItemUsed);
        Report(createdSpecialItems, event_specialItemCreated);
        Report(removedSpecialCells, event_specialCellRemoved);
        foreach (var match in specialMatches)
        {
            if (event_specialMatch != null)
            {
                event_specialMatch(match, 1);
            }
        }
        Report(collectedGoals, event_goalCollected);
        Init();
    }

    /// <summary>
    /// A plain piece counts by colour, a special piece by its kind.
    /// </summary>
    public void HandleItemMatched(Item item)
    {
        if (item.SpecialType == SpecialItemType.None)
        {
            AddItem(item.Type, ref usedItems);
        }
        else
        {
            HandleItemMatched(item.SpecialType);
        }
    }

    public void HandleItemMatched(SpecialItemType specialItemType)
    {
        AddItem(specialItemType, ref usedSpecialItems);
    }

    /// <summary>
    /// Only a swap of two special pieces counts as a special match.
    /// </summary>
    public void HandleSpecialItemsMatched(SpecialItemType first, SpecialItemType second)
    {
        if (first != SpecialItemType.None && second != SpecialItemType.None)
        {
            specialMatches.Add(new Pair<SpecialItemType>(first, second));
        }
    }

    public void OnSpecialItemRespawned(SpecialItemType specialItemType)
    {
        AddItem(specialItemType, ref createdSpecialItems);
    }

    public void AddItem<T>(T key, ref Dictionary<T, int> counts, int amount = 1)
    {
        int count;
        counts.TryGetValue(key, out count);
        counts[key] = count + amount;
    }

    private static void Report<T>(Dictionary<T, int> counts, Action<T, int> handler)
    {
        if (handler == null)
        {
            return;
        }
        foreach (var pair in counts)
        {
            handler(pair.Key, pair.Value);
        }
    }
}
