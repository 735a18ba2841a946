using System;

/// <summary>
/// Resources synced with the backend; a set of flags.
/// </summary>
[Flags]
public enum SyncResType
{
    Gold = 1,
    Lives = 2,
    Boosters = 4
}
