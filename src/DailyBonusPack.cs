/*
 * Holds one daily bonus reward's amounts and drop chance, and reduces the amounts to one
 * displayable number.
 */
using System;

public class DailyBonusPack
{
    public int Gold;
    public int Lollipop;
    public int LollipopX;
    public int UniversalBomb;
    public int ColorBomb;
    public int Butterfly;
    public TimeSpan UnlimitedLivesDuration;
    /// <summary>
    /// -1 marks a chance that DailyBonusManager is to fill in from what the other packs leave.
    /// </summary>
    public float ChanceToDrop = -1;

    public bool AutoCalculateChance
    {
        get { return ChanceToDrop.Equals(-1f); }
    }

    public void SetChanceToDrop(float chanceToDrop)
    {
        ChanceToDrop = chanceToDrop;
    }

    public int GetValue(int multiplyer)
    {
        // Returns only the first non-zero amount in field order. For a jackpot with multiplier 2
        // that is 12 gold; its other rewards are ignored.
        if (Gold != 0) return Gold * multiplyer;
        if (Lollipop != 0) return Lollipop * multiplyer;
        if (LollipopX != 0) return LollipopX * multiplyer;
        if (UniversalBomb != 0) return UniversalBomb * multiplyer;
        if (ColorBomb != 0) return ColorBomb * multiplyer;
        if (Butterfly != 0) return Butterfly * multiplyer;
        if (UnlimitedLivesDuration != new TimeSpan(0, 0, 0)) return (int)UnlimitedLivesDuration.TotalMinutes * multiplyer;
        return 0;
    }
}
