/// <summary>
/// Turn-based match status, from Unknown 0 through Matching 3.
/// </summary>
public enum GK_TurnBasedMatchStatus
{
    Unknown = 0,
    Open = 1,
    Ended = 2,
    Matching = 3
}
