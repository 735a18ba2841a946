/// <summary>
/// Singleton of a plain class, made on first use.
/// </summary>
public class NSSingleton<T> where T : NSSingleton<T>, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    public static T I
    {
        get { return Instance; }
    }

    public static T instance
    {
        get { return Instance; }
    }

    /// <summary>
    /// True while nothing has used the singleton yet, so it is not made.
    /// </summary>
    public static bool isNull
    {
        get { return _instance == null; }
    }
}
