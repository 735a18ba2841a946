using System.Collections.Generic;

/// <summary>
/// Locked while any lock object is held; the same object added twice needs two removals.
/// </summary>
public class Lockable : ILockable
{
    private readonly List<object> locks = new List<object>();

    public void AddLock(object lockObj)
    {
        locks.Add(lockObj);
    }

    public void RemoveLock(object lockObj)
    {
        locks.Remove(lockObj);
    }

    public bool IsLocked()
    {
        return locks.Count > 0;
    }
}
