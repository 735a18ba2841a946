/// <summary>
/// Locking by owner object: add or remove a lock object, then query IsLocked.
/// </summary>
public interface ILockable
    {
        void AddLock(object lockObj);

        void RemoveLock(object lockObj);

        bool IsLocked();
    }
