/*
 * Drives the loading screen. Awake fades a splash image out over a few frames, then fills the
 * progress bar slowly toward 85%, and separately creates a percentage and hint text from a prefab.
 * The static GameLoaded fills the bar to 100% at the given speed. Once the bar reports loaded,
 * event_screenClosed fires and the screen destroys itself, and OnDestroy takes its canvas with it.
 * GameLoaded and IsGameLoaded act through the static instance, which is set by the first screen to
 * wake.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressScreen : Script
{
    private const float HIDE_SPLASH_SCREEN_SPEED = 0.2f;

    [SerializeField]
    private GameObject prefab_progressText;

    [SerializeField]
    private Transform progressTextParent;

    [SerializeField]
    private GameObject canvas;

    [SerializeField]
    private Image splashScreen;

    [SerializeField]
    private ProgressBar progressBar;

    private ProgressText progressText;

    /// <summary>
    /// True means no request is pending; ShowProgress and HideProgress set it false before the text
    /// exists, and the first Update after creation applies the stored choice once.
    /// </summary>
    private bool progressTextInited = true;

    private bool shouldShowProgressText;

    private static ProgressScreen instance;

    [HideInInspector]
    public bool WaitingForClose;

    public static event Action SplashHidden;

    public static event Action event_screenClosed;

    private bool gameLoaded => progressBar.IsLoaded();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        fCloseSplashScreen();
        StartCoroutine(InstantiateProgressText());
    }

    private void Update()
    {
        if (!(progressText == null))
        {
            if (!progressTextInited)
            {
                if (shouldShowProgressText)
                {
                    progressText.ShowText();
                }
                else
                {
                    progressText.HideText();
                }
                progressTextInited = true;
            }
            progressText.SetPrecents(progressBar.GetPrecents());
        }
    }

    private void OnDestroy()
    {
        instance = null;
        UnityEngine.Object.Destroy(canvas);
    }

    public void ShowProgress()
    {
        progressBar.ShowProgressBar();
        if (progressText != null)
        {
            progressText.ShowText();
            return;
        }
        progressTextInited = false;
        shouldShowProgressText = true;
    }

    public void HideProgress()
    {
        progressBar.HideProgressBar();
        if (progressText != null)
        {
            progressText.HideText();
            return;
        }
        progressTextInited = false;
        shouldShowProgressText = false;
    }

    public static void GameLoaded(ProgressBar.ProgressFillingSpeed fillingSpeed = ProgressBar.ProgressFillingSpeed.Fast)
    {
        if (instance != null)
        {
            instance.fGameLoaded(fillingSpeed);
        }
    }

    /// <summary>
    /// With no screen present, the game counts as loaded.
    /// </summary>
    public static bool IsGameLoaded()
    {
        if (instance != null)
        {
            return instance.gameLoaded;
        }
        return true;
    }

    private void fInitProgressScreen()
    {
        progressBar.SetProgress(0.85f, ProgressBar.ProgressFillingSpeed.Slow);
    }

    private void fGameLoaded(ProgressBar.ProgressFillingSpeed fillingSpeed = ProgressBar.ProgressFillingSpeed.Fast)
    {
        progressBar.SetProgress(1f, fillingSpeed);
        StartCoroutine(cCloseScreen());
    }

    private void fCloseSplashScreen()
    {
        splashScreen.gameObject.SetActive(value: true);
        StartCoroutine(cCloseSplashScreen());
    }

    private IEnumerator cCloseScreen()
    {
        WaitingForClose = true;
        // Waits for the bar's own fill coroutine to reach 1, so the close follows the fill speed
        // passed to GameLoaded.
        while (!gameLoaded)
        {
            yield return null;
        }
        WaitingForClose = false;
        if (ProgressScreen.event_screenClosed != null)
        {
            ProgressScreen.event_screenClosed();
            // Both static events are cleared after firing, so each subscription runs at most once.
            ProgressScreen.event_screenClosed = null;
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private IEnumerator cCloseSplashScreen()
    {
        Color fadeColor = new Color(splashScreen.color.r, splashScreen.color.g, splashScreen.color.b, splashScreen.color.a);
        while (!splashScreen.color.a.Equals(0f))
        {
            // Mathf.Max lets alpha land exactly on 0 so the exact comparison ends the loop; from
            // full alpha this takes about five frames.
            fadeColor.a = Mathf.Max(0f, fadeColor.a - HIDE_SPLASH_SCREEN_SPEED);
            splashScreen.color = fadeColor;
            yield return null;
        }
        // The slow fill to 85% starts only after the splash has faded, and only if GameLoaded has
        // not been called yet.
        if (!WaitingForClose)
        {
            fInitProgressScreen();
        }
        UnityEngine.Object.Destroy(splashScreen.gameObject);
        yield return new WaitForSeconds(1f);
        if (ProgressScreen.SplashHidden != null)
        {
            ProgressScreen.SplashHidden();
            ProgressScreen.SplashHidden = null;
        }
        Resources.UnloadUnusedAssets();
    }

    private IEnumerator InstantiateProgressText()
    {
        // The text appears 1.5 seconds after Awake; until then Update does nothing.
        yield return new WaitForSeconds(1.5f);
        GameObject go = UnityEngine.Object.Instantiate(prefab_progressText);
        go.transform.SetParent(progressTextParent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        RectTransform progressTextRectTransform = go.GetComponent<RectTransform>();
        // With zero localPosition and zero sizeDelta, the text's rect matches its anchors inside
        // progressTextParent.
        progressTextRectTransform.sizeDelta = Vector2.zero;
        progressText = go.GetComponent<ProgressText>();
    }
}
