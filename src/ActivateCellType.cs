/// <summary>
/// How a cell is reached by an action on the board.
/// </summary>
public enum ActivateCellType
{
    Match,
    SimpleMatch,
    InMatch,
    InBonusMatch,
    NearMatch,
    NearItem,
    NearBonusEffect,
    Damage
}
