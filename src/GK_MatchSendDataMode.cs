/// <summary>
/// Data send mode, RELIABLE 0 or UNRELIABLE 1.
/// </summary>
public enum GK_MatchSendDataMode
{
    RELIABLE = 0,
    UNRELIABLE = 1
}
