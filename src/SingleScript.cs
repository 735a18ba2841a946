using UnityEngine;

/// <summary>
/// Singleton of a component placed in a scene. The component registers itself with InitInstance
/// in its Awake; before that (or without it) Instance finds the scene's live one.
/// </summary>
public class SingleScript<T> : Script where T : SingleScript<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<T>();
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
    /// True while a live instance is registered or can be found in the loaded scenes.
    /// </summary>
    public static bool Exists
    {
        get { return Instance != null; }
    }

    /// <summary>
    /// Makes this component the instance. With instanceShouldBeInScene the instance is to stay in
    /// the scene for the whole game, so its object is kept across scene loads.
    /// </summary>
    protected void InitInstance(bool instanceShouldBeInScene = false)
    {
        _instance = (T)this;
        if (instanceShouldBeInScene)
        {
            Object.DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
