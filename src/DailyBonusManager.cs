/*
 * Runs the daily bonus: Init must be called first. It keeps only the packs unlocked by the opened
 * level, works out the current day of the login streak, and assigns each pack's drop chance.
 * GetRandomPack then draws a pack and persists it through SaveManager, so repeated calls show the
 * same pack until GiveDailyBonus credits it with the streak day's multiplier and clears the saved
 * choice. DaySequenceLength stays 0 until Init, so the multiplier lookups fail before then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyBonusManager : NSSingleton<DailyBonusManager>
{
    /// <summary>
    /// For 30 days after the saved jackpot win date, the jackpot chance is multiplied by 0.1, so it
    /// drops from 0.03 to 0.003.
    /// </summary>
    private readonly TimeSpan JACK_POT_LOW_CHANCE_DURATION = new TimeSpan(30, 0, 0, 0);
    private const float JACK_POT_LOW_CHANCE_MULTIPLYER = 0.1f;
    private const float JACK_POT_ORDINARY_CHANCE = 0.03f;
    private const float LOLLIPOP_CHANCE = 0.15f;
    private const float LOLLIPOP_X_CHANCE = 0.06f;
    private const float COLOR_BOMB_CHANCE = 0.07f;
    private const float UNIVERSAL_BOMB_CHANCE = 0.07f;
    private const float BUTTERFLY_CHANCE = 0.07f;
    private const float GOLD3_CHANCE = 0.20f;

    /// <summary>
    /// Indexed by DaySequenceLength - 1, which runs from 1 to 7, so day 4 of a streak doubles the
    /// reward and day 7 triples it.
    /// </summary>
    private readonly int[] rewardMultiplyerByDay = new[] { 1, 1, 1, 2, 1, 1, 3 };

    Dictionary<DailyBonusPackType, DailyBonusPack> usingDailyBonusPacks;
    /// <summary>
    /// Gold1 and Jackpot keep the -1 sentinel here. Jackpot gets its chance set first in
    /// CalculateChances, which leaves Gold1 as the pack that takes the remaining probability.
    /// </summary>
    Dictionary<DailyBonusPackType, DailyBonusPack> allDailyBonusPacks = new Dictionary<DailyBonusPackType, DailyBonusPack>
    {
        {DailyBonusPackType.Gold3, new DailyBonusPack{ Gold = 3, ChanceToDrop = GOLD3_CHANCE }},
        {DailyBonusPackType.Butterfly,  new DailyBonusPack{Butterfly = 1, ChanceToDrop = BUTTERFLY_CHANCE }},
        {DailyBonusPackType.UniversalBomb, new DailyBonusPack{ UniversalBomb = 1, ChanceToDrop = UNIVERSAL_BOMB_CHANCE}},
        {DailyBonusPackType.ColorBomb, new DailyBonusPack{ ColorBomb = 1, ChanceToDrop = COLOR_BOMB_CHANCE}},
        {DailyBonusPackType.Lollipop, new DailyBonusPack{ Lollipop = 1, ChanceToDrop = LOLLIPOP_CHANCE}},
        {DailyBonusPackType.LollipopX, new DailyBonusPack{ LollipopX = 1, ChanceToDrop = LOLLIPOP_X_CHANCE}},
        {DailyBonusPackType.Gold1, new DailyBonusPack{ Gold = 1}},
        {DailyBonusPackType.Jackpot, new DailyBonusPack{ Gold = 6, UniversalBomb = 1, LollipopX = 1, UnlimitedLivesDuration = new TimeSpan(0, 15, 0)}}
    };

    /// <summary>
    /// Gives every pack type a fixed position for GetPackIndex, independent of the dictionaries.
    /// </summary>
    readonly DailyBonusPackType[] packSequence = new[]
    {
        DailyBonusPackType.Butterfly,
        DailyBonusPackType.ColorBomb,
        DailyBonusPackType.Lollipop,
        DailyBonusPackType.Gold3,
        DailyBonusPackType.UniversalBomb,
        DailyBonusPackType.LollipopX,
        DailyBonusPackType.Gold1,
        DailyBonusPackType.Jackpot
    };

    DailyBonusLimiter bonusLimiter;
    DailyBonusGiver bonusGiver;
    int givenTimes;

    public bool ActivatedToday
    {
        // Compares local calendar dates only, so any activation earlier the same day counts.
        get { return SaveManager.GetDailyBonusLastActivationDate().Date == DateTime.Now.Date; }
    }

    public int DaySequenceLength { get; private set; }

    /// <summary>
    /// Counts every defined pack (eight), not just the ones unlocked for the player.
    /// </summary>
    public int BonusPacksCount
    {
        get { return allDailyBonusPacks.Keys.Count; }
    }

    /// <summary>
    /// DailyBonusPackType.None means no drawn pack is waiting to be given.
    /// </summary>
    DailyBonusPackType SavedPackChoice
    {
        get { return SaveManager.GetDailyBonusSavedBonusChoice(); }
    }

    public DailyBonusManager()
    {
        bonusGiver = new DailyBonusGiver();
        bonusLimiter = new DailyBonusLimiter(allDailyBonusPacks);
    }

    public void Init()
    {
        usingDailyBonusPacks = bonusLimiter.GetLimitedByLevel(PlayerProfile.GetOpenedLevelNum());
        CalculateDailyBonusSequence();
        CalculateChances();
    }

    public DailyBonusPackType GetRandomPack()
    {
        if (SavedPackChoice != DailyBonusPackType.None)
        {
            return SavedPackChoice;
        }

        // This is a roulette draw over cumulative chances. For example, with packs at 0.20 and
        // 0.03 and a roll of 0.21, the first fails (0.01 > 0), the total becomes 0.20, and the
        // second matches (0.18 <= 0.20).
        var random = UnityEngine.Random.Range(0f, 1f);
        float currentPrecent = 0;

        foreach (var item in usingDailyBonusPacks)
        {
            if ((random - item.Value.ChanceToDrop) <= currentPrecent)
            {
                SaveManager.SetDailyBonusSavedBonusChoice(item.Key);
                return item.Key;
            }

            currentPrecent += item.Value.ChanceToDrop;
        }

        // Reached only if rounding leaves the chances summing below the roll; this fallback is not
        // saved.
        return DailyBonusPackType.Gold1;
    }

    public DailyBonusPack GetPackByType(DailyBonusPackType pack)
    {
        // Before Init, or for a pack the level hasn't unlocked, an all-zero pack comes back.
        if (usingDailyBonusPacks != null && usingDailyBonusPacks.ContainsKey(pack))
            return usingDailyBonusPacks[pack];
        return new DailyBonusPack();
    }

    public void GiveDailyBonus(DailyBonusPackType pack)
    {
        givenTimes++;
        SaveManager.SetDailyBonusSavedBonusChoice(DailyBonusPackType.None);
        SaveManager.ResetDailyBonusActivationDate();

        if (pack == DailyBonusPackType.Jackpot)
        {
            SaveManager.ResetJackPotLastWinDate();
        }

        // The indexer throws for a pack type outside the unlocked pool.
        bonusGiver.GiveToPlayer(usingDailyBonusPacks[pack], rewardMultiplyerByDay[DaySequenceLength - 1]);
    }

    public int GetPackIndex(DailyBonusPackType pack)
    {
        for (int i = 0; i < packSequence.Length; i++)
            if (packSequence[i] == pack)
                return i;
        // -1 means the type is not in packSequence.
        return -1;
    }

    public int GetValueFromPack(DailyBonusPackType pack)
    {
        // This is the pack's single headline amount after the day's multiplier is applied.
        return usingDailyBonusPacks[pack].GetValue(rewardMultiplyerByDay[DaySequenceLength - 1]);
    }

    /// <summary>
    /// if nothing selected season chance than calculate chances with this formula: 
    /// (1 - summOfSetSeasonChances) / lenth_of_other_than_jackPot_packs
    /// </summary>
    void CalculateChances()
    {
        bool jackPotWinLowChance = DateTime.Now.Date - SaveManager.GetJackPotLastWinDate().Date < JACK_POT_LOW_CHANCE_DURATION;

        // The jackpot chance is fixed before the split below, so Jackpot counts among the selected
        // packs.
        float jackPotOrdinaryChance = JACK_POT_ORDINARY_CHANCE * (jackPotWinLowChance ? JACK_POT_LOW_CHANCE_MULTIPLYER : 1);

        usingDailyBonusPacks[DailyBonusPackType.Jackpot].SetChanceToDrop(jackPotOrdinaryChance);

        var autoCalculatedPacks = usingDailyBonusPacks.Values.Where(i => i.AutoCalculateChance).ToList();
        var selectedPacks = usingDailyBonusPacks.Values.Where(i => !i.AutoCalculateChance).ToList();

        float selectedChances = 0;
        selectedPacks.ForEach(i => selectedChances += i.ChanceToDrop);

        // With all eight packs unlocked, the selected chances sum to 0.65, so Gold1 gets 0.35. At
        // level 0, only Gold3 (0.20) and Jackpot (0.03) are set, so Gold1 gets 0.77.
        float autoChance = (1 - selectedChances) / autoCalculatedPacks.Count;

        autoCalculatedPacks.ForEach(i => i.SetChanceToDrop(autoChance));
    }

    void CalculateDailyBonusSequence()
    {
        DateTime firstActivation = SaveManager.GetDailyBonusFirstActivationDate();
        DateTime lastActivation = SaveManager.GetDailyBonusLastActivationDate();
        // Counts calendar days since the streak began, inclusive. A first activation three days
        // ago gives day 4.
        int sequenceLenght = (int)((DateTime.Now.Date - firstActivation.Date).TotalDays) + 1;

        // The streak restarts at day 1 after a missed day, meaning the last activation was over
        // one day ago, or once it passes day 7.
        if ((DateTime.Now.Date - lastActivation.Date).TotalDays > 1 || sequenceLenght > 7)
        {
            SaveManager.ResetDailyBonusFirstActivation();
            sequenceLenght = 1;
        }

        // The lower bound keeps a first activation date in the future from giving day 0 or a
        // negative day.
        DaySequenceLength = Mathf.Max(sequenceLenght, 1);
    }

    public int GetCurDayMultiplier()
    {
        return rewardMultiplyerByDay[DaySequenceLength - 1];
    }
}
