/// <summary>
/// An entry-point loaded handler with a single Invoke that takes no arguments.
/// </summary>
public interface IEntrypointLoadedEventHandler
    {
        void Invoke();
    }
