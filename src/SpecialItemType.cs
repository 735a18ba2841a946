/// <summary>
/// Special kinds of board items; None is a plain colour item.
/// </summary>
public enum SpecialItemType
{
    None,
    VerticalLine,
    HorizontalLine,
    Butterfly,
    Bomb,
    ColorBomb,
    Flash,
    Rubber,
    TimerBomb,
    Bottle,
    Bubble
}
