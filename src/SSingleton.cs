using UnityEngine;

/// <summary>
/// Singleton component that makes itself when first asked for: a new object named after the type,
/// kept across scene loads.
/// </summary>
public class SSingleton<T> : Script where T : SSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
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
    /// True while the instance has been made and is alive; asking does not make it.
    /// </summary>
    public static bool Exists
    {
        get { return _instance != null; }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
