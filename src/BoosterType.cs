/*
 * Booster kinds, with None last; only the first three carry a Description attribute holding
 * display text.
 */
using System.ComponentModel;

public enum BoosterType
{
    [Description("Add Moves")]
    AddMovesBoost,
    [Description("Lollipop")]
    LollipopBoost,
    [Description("Lollipop X")]
    LollipopXBoost,
    RefillLives,		
	OpenBlocker,
    UnivBombBoost,
    ColorBombBoost,
    ButterflyBoost,
    AddTimerBombTicksBoost,
    None
}
