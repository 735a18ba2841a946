/// <summary>
/// Player connection state, from Unknown 0 through Disconnected 2.
/// </summary>
public enum GK_PlayerConnectionState
{
    Unknown = 0,
    Connected = 1,
    Disconnected = 2
}
