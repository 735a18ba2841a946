/*
 * Filters the full bonus pack table down to the packs the player's opened level has unlocked. The
 * manager uses the result as the pool it draws from.
 */
using System.Collections.Generic;

public class DailyBonusLimiter
{
    Dictionary<DailyBonusPackType, DailyBonusPack> allDailyBonusPacks;

    /// <summary>
    /// Each key is the lowest opened level that unlocks its pack types, so level 10 gets the
    /// level-0 and level-8 groups and level 19 adds ColorBomb.
    /// </summary>
    Dictionary<int, DailyBonusPackType[]> addPacksOnlevels = new Dictionary<int, DailyBonusPackType[]>
    {
        {0, new[] { DailyBonusPackType.Gold3, DailyBonusPackType.Gold1, DailyBonusPackType.Jackpot}},
        {8, new[] {  DailyBonusPackType.Lollipop, DailyBonusPackType.LollipopX, DailyBonusPackType.UniversalBomb }},
        {19, new[] { DailyBonusPackType.ColorBomb }},
        {29, new[] { DailyBonusPackType.Butterfly }}
    };

    public DailyBonusLimiter(Dictionary<DailyBonusPackType, DailyBonusPack> allDailyBonusPacks)
    {
        this.allDailyBonusPacks = allDailyBonusPacks;
    }

    public Dictionary<DailyBonusPackType, DailyBonusPack> GetLimitedByLevel(int level)
    {
        var filteredByLevelPacks = new Dictionary<DailyBonusPackType, DailyBonusPack>();
        foreach (var levels in addPacksOnlevels)
        {
            if (levels.Key > level) continue;
            for (int i = 0; i < levels.Value.Length; i++)
            {
                // The indexer throws if the supplied table lacks a listed type. The result holds
                // the same pack instances, not copies, so chances set on them later also show in
                // the source table.
                filteredByLevelPacks.Add(levels.Value[i], allDailyBonusPacks[levels.Value[i]]);
            }
        }

        return filteredByLevelPacks;
    }
}
