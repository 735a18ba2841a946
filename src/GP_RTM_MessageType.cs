/// <summary>
/// Message type, Reliable 0 or Unreliable 1.
/// </summary>
public enum GP_RTM_MessageType
{
    Reliable = 0,
    Unreliable = 1
}
