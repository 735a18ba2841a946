/// <summary>
/// Daily bonus pack kinds, from Jackpot to Gold3, with None last.
/// </summary>
public enum DailyBonusPackType
{    
    Jackpot,
    UniversalBomb,
    ColorBomb,
    Gold1,
    Lollipop,
    LollipopX,
    Butterfly,
    Gold3,
    None
}
