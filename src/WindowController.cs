using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the game's popup windows, one on screen at a time, on the windows canvas
/// (WindowsContainer). Window prefabs come from WindowsPrefabs; each is made once and kept.
/// Requests run one after another in the order made, each after its delay. A window opened in
/// sequence remembers the root window under it: CloseWindowInSequence brings the root back,
/// CloseWindow closes the whole sequence.
/// </summary>
public class WindowController : SSingleton<WindowController>, ISceneLoadAffecter
{
    public enum BGType
    {
        None
    }

    /// <summary>
    /// The windows the welcome screen can open: PreloadAllWindows loads them even before
    /// canPreloadWindows is set.
    /// </summary>
    private static readonly PopupType[] preloadAnywayPopups =
    {
        PopupType.ApplicationExitWindow,
        PopupType.GuestWindow,
        PopupType.SocialNetworkConnectionWindow,
        PopupType.InternetConnectionWindow,
        PopupType.UpdateClientWindow
    };

    /// <summary>
    /// Raised with the window once it is on screen.
    /// </summary>
    public static event Action<object> Opened_Event;

    /// <summary>
    /// Raised with the window once it has closed.
    /// </summary>
    public static event Action<object> Hide_Event;

    /// <summary>
    /// Raised with the window's type when a window closes and no window of its sequence comes back.
    /// </summary>
    public static event Action<PopupType> LastWindowInSequenceClose_Event;

    public static PopupType CurrentWindowType { get; private set; }

    /// <summary>
    /// The window shown before the current (or last) one.
    /// </summary>
    public static PopupType PreviousWindowType { get; private set; }

    /// <summary>
    /// Set once the player leaves the welcome screen: from then on every window is preloaded.
    /// </summary>
    public bool canPreloadWindows;

    public bool preloadAnywayPopupsLoaded;

    /// <summary>
    /// UI objects still warming up.
    /// </summary>
    public int uiBundleClientsCount;

    private readonly Dictionary<PopupType, BaseWindow> windows = new Dictionary<PopupType, BaseWindow>();

    /// <summary>
    /// Root windows of the open sequence, the last one on top.
    /// </summary>
    private readonly List<PopupType> sequence = new List<PopupType>();

    private readonly Queue<IEnumerator> requests = new Queue<IEnumerator>();

    private bool isRunning;

    private PopupType lastShownType = PopupType.None;

    public BaseWindow FocusWindow { get; private set; }

    /// <summary>
    /// True while a window is on screen or a request is waiting to run.
    /// </summary>
    public bool IsActiveUI
    {
        get { return FocusWindow != null || isRunning; }
    }

    /// <summary>
    /// False while a request runs: a scene load waits for the windows to close.
    /// </summary>
    public bool IsReady
    {
        get { return !isRunning; }
    }

    public Transform CanvasTransform
    {
        get { return SingleScript<WindowsContainer>.I.transform; }
    }

    private void Awake()
    {
        CurrentWindowType = PopupType.None;
        PreviousWindowType = PopupType.None;
    }

    public void OpenWindow(PopupType windowType, object param = null, float delay = 0f)
    {
        Request(Open(windowType, PopupType.None, param, delay, false));
    }

    /// <summary>
    /// Opens windowType over rootWindow: when it closes in sequence, rootWindow opens again
    /// (PopupType.None for no root).
    /// </summary>
    public void OpenWindowInSequence(PopupType windowType, PopupType rootWindow, object param = null, float delay = 0f)
    {
        Request(Open(windowType, rootWindow, param, delay, true));
    }

    public void CloseWindow()
    {
        CloseWindow(null, 0f);
    }

    /// <summary>
    /// Closes the window and drops its sequence; callback runs once it has closed.
    /// </summary>
    public void CloseWindow(Action callback, float delay = 0f)
    {
        Request(Close(1, callback, delay, null, false));
    }

    /// <summary>
    /// Closes the window and opens the root under it with param.
    /// </summary>
    public void CloseWindowInSequence(Action callback = null, object param = null, float delay = 0f)
    {
        Request(Close(1, callback, delay, param, true));
    }

    /// <summary>
    /// Closes the window and count - 1 roots under it, then opens the next root with param.
    /// </summary>
    public void CloseWindowInSequence(int count, Action callback = null, float delay = 0f, object param = null)
    {
        Request(Close(count, callback, delay, param, true));
    }

    public void ClearSequence()
    {
        sequence.Clear();
    }

    public bool SequenceContains(PopupType windowType)
    {
        return sequence.Contains(windowType);
    }

    /// <summary>
    /// Called on every scene load: closes the open window and drops its sequence.
    /// </summary>
    public void Load()
    {
        Request(Unload());
    }

    public void PreInitializeWindow(PopupType windowType, object param)
    {
        BaseWindow window = GetWindow(windowType);
        if (window != null)
        {
            window.PreInitialize(param);
        }
    }

    /// <summary>
    /// Makes the welcome screen's windows, and every other window once canPreloadWindows is set.
    /// preloadAnywayPopupsLoaded turns true when they are all warmed up.
    /// </summary>
    public void PreloadAllWindows()
    {
        foreach (PopupType windowType in preloadAnywayPopups)
        {
            PreloadWindow(windowType);
        }
        RunDeferred(() => uiBundleClientsCount == 0, () => preloadAnywayPopupsLoaded = true);
        if (!canPreloadWindows)
        {
            return;
        }
        foreach (PopupType windowType in Enum.GetValues(typeof(PopupType)))
        {
            PreloadWindow(windowType);
        }
        LeaderBoardWidget.PreloadContent(() => uiBundleClientsCount++, () => uiBundleClientsCount--);
        MiniMapWindow.PreloadContent();
    }

    public void PreloadWindow(PopupType windowType)
    {
        BaseWindow cached;
        if (windows.TryGetValue(windowType, out cached) && cached != null)
        {
            return;
        }
        BaseWindow window = GetWindow(windowType);
        if (window != null)
        {
            WarmUpWindowAsync(window.gameObject, null, true);
        }
    }

    /// <summary>
    /// Shows uiObject for one frame, so it wakes and lays out, then hides it; with isWindow its
    /// BaseWindow.WarmUp runs before it hides (a window's warm-up may start its coroutines). callback runs at the end.
    /// </summary>
    public void WarmUpWindowAsync(GameObject uiObject, Action callback, bool isWindow)
    {
        uiBundleClientsCount++;
        StartCoroutine(WarmUp(uiObject, callback, isWindow));
    }

    private IEnumerator WarmUp(GameObject uiObject, Action callback, bool isWindow)
    {
        uiObject.SetActive(true);
        yield return null;
        if (isWindow)
        {
            uiObject.GetComponent<BaseWindow>().WarmUp();
        }
        uiObject.SetActive(false);
        uiBundleClientsCount--;
        if (callback != null)
        {
            callback();
        }
    }

    private void Request(IEnumerator request)
    {
        requests.Enqueue(request);
        if (!isRunning)
        {
            isRunning = true;
            StartCoroutine(RunRequests());
        }
    }

    private IEnumerator RunRequests()
    {
        while (requests.Count > 0)
        {
            yield return StartCoroutine(requests.Dequeue());
        }
        isRunning = false;
    }

    private IEnumerator Open(PopupType windowType, PopupType rootWindow, object param, float delay, bool inSequence)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (!inSequence)
        {
            sequence.Clear();
        }
        else if (rootWindow != PopupType.None)
        {
            sequence.Add(rootWindow);
        }
        if (FocusWindow != null)
        {
            yield return StartCoroutine(Hide(FocusWindow));
        }
        Show(windowType, param);
    }

    private IEnumerator Close(int count, Action callback, float delay, object param, bool inSequence)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (!inSequence)
        {
            sequence.Clear();
        }
        PopupType closedType = CurrentWindowType;
        if (FocusWindow != null)
        {
            yield return StartCoroutine(Hide(FocusWindow));
        }
        for (int i = 1; i < count && sequence.Count > 0; i++)
        {
            sequence.RemoveAt(sequence.Count - 1);
        }
        if (sequence.Count > 0)
        {
            PopupType root = sequence[sequence.Count - 1];
            sequence.RemoveAt(sequence.Count - 1);
            Show(root, param);
        }
        else if (closedType != PopupType.None && LastWindowInSequenceClose_Event != null)
        {
            LastWindowInSequenceClose_Event(closedType);
        }
        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator Unload()
    {
        sequence.Clear();
        if (FocusWindow != null)
        {
            // The window left open closes under the loading screen: the scene that loads finds none in focus.
            BaseWindow window = FocusWindow;
            FocusWindow = null;
            CurrentWindowType = PopupType.None;
            yield return StartCoroutine(Hide(window));
        }
        if (canPreloadWindows)
        {
            PreloadAllWindows();
        }
    }

    private void Show(PopupType windowType, object param)
    {
        BaseWindow window = GetWindow(windowType);
        if (window == null)
        {
            Debug.LogError("No window prefab for " + windowType);
            return;
        }
        PreviousWindowType = lastShownType;
        lastShownType = windowType;
        CurrentWindowType = windowType;
        FocusWindow = window;
        window.ShowedAs = windowType;
        window.transform.SetAsLastSibling();
        window.transform.localScale = Vector3.one;
        window.gameObject.SetActive(true);
        window.InitializeView(new WindowTransitionInfo { PreviousWindowType = PreviousWindowType }, param);
        EventSystemController.SetInputEnabled(true);
        if (Opened_Event != null)
        {
            Opened_Event(window);
        }
    }

    /// <summary>
    /// Runs the window's close (its closing animation when it has one) and waits for its end.
    /// </summary>
    private IEnumerator Hide(BaseWindow window)
    {
        bool closed = false;
        window.Close(new Action[] { () => closed = true });
        while (!closed)
        {
            yield return null;
        }
        FocusWindow = null;
        CurrentWindowType = PopupType.None;
        EventSystemController.SetInputEnabled(true);
        if (Hide_Event != null)
        {
            Hide_Event(window);
        }
    }

    private BaseWindow GetWindow(PopupType windowType)
    {
        BaseWindow window;
        if (windows.TryGetValue(windowType, out window) && window != null)
        {
            return window;
        }
        GameObject prefab = WindowsPrefabs.I.GetPrefab(windowType);
        if (prefab == null)
        {
            return null;
        }
        GameObject windowObject = Instantiate(prefab, CanvasTransform);
        windowObject.SetActive(false);
        window = windowObject.GetComponent<BaseWindow>();
        windows[windowType] = window;
        return window;
    }
}
