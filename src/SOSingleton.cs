using UnityEngine;

/// <summary>
/// Singleton of a ScriptableObject asset kept in Resources under the type's name, loaded on first
/// use.
/// </summary>
public class SOSingleton<T> : ScriptableObject where T : ScriptableObject
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<T>(typeof(T).Name);
            }
            return _instance;
        }
    }

    public static T I
    {
        get { return Instance; }
    }
}
