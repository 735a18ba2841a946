// Stand-in for Stan's Assets' SA_Singleton<T>: a MonoBehaviour singleton that makes its own object on first use.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                Object.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    // The live instance if there is one; unlike Instance it never makes one.
    public static T instance
    {
        get
        {
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return _instance != null;
        }
    }
}
