/// <summary>
/// Lock and Unlock, taking no arguments and returning nothing.
/// </summary>
public interface ILocker
    {
        void Lock();

        void Unlock();
    }
