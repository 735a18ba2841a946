/// <summary>
/// Match type, TurnBased 0 or RealTime 1.
/// </summary>
public enum GK_MatchType
{
    TurnBased = 0,
    RealTime = 1
}
