/*
 * Checks the client version against the server and prompts the player to update. The first arrival
 * at the welcome scene runs a full check, and each regained focus checks only the required
 * version. Nothing is checked before that first welcome scene or when the platform disables the
 * updater, and requests within five seconds of the last one reuse the stored result. A required
 * update found on focus sends the player to the welcome scene before the window opens, and
 * DoIfNoRequiredUpdates runs a caller's action only if that same check passes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VersionUpdater : SingleScript<VersionUpdater>
{
    #region CheckVersionRes
    private enum CheckVersionResult
    {
        /// <summary>
        /// Stored whenever either request reports failure, whatever the cause.
        /// </summary>
        NoInternet,
        IsActual,
        CanBeUpdated,
        ShouldBeUpdated
    }
    #endregion

    private const float MIN_SECONDS_BETWEEN_CHECKS = 5f;
    /// <summary>
    /// Passed to both RequestController calls.
    /// </summary>
    private const float MAX_CHECK_TIME = 1; //seconds

    private bool updaterEnabled = true;

    /// <summary>
    /// default(DateTime) means no check has run yet; it is set when a request starts, not when it
    /// finishes.
    /// </summary>
    private DateTime lastCheckTime;
    private bool wasAtWelcomeSceneOnce; //Т.к. OnApplicationFocus может быть вызван до загрузки самого Unity приложения
    private CheckVersionResult lastCheckResult;

    private void Awake()
    {
        InitInstance();

        updaterEnabled = PlatformSpecificFactory.IsVersionUpdaterEnabled();

        SceneLoader.LevelLoadedAsync_Event += HandleLevelLoaded;
    }

    private void HandleLevelLoaded()
    {
        // Runs once: after the first welcome scene load, the flag makes later loads return here.
        if (wasAtWelcomeSceneOnce ||
            SceneLoader.CurScene != Scenes.WelcomeScene)
            return;

        wasAtWelcomeSceneOnce = true;
        CheckUpdates(DefaultCheckVersionCallback);
    }

    private void DefaultCheckVersionCallback(CheckVersionResult result)
    {
        // IsActual and NoInternet show nothing.
        switch (result)
        {
            case CheckVersionResult.CanBeUpdated:
                ShowUpdateClientWindow(false);
                break;
            case CheckVersionResult.ShouldBeUpdated:
                ShowUpdateClientWindow(true);
                break;
        }
    }

    private void CheckUpdates(Action<CheckVersionResult> callback = null, bool checkOnlyRequiredVersion = false)
    {
        if (!updaterEnabled)
            return;

        if (callback == null)
            return;

        if (!wasAtWelcomeSceneOnce)
            return;

        // Example: checks at 0 s and 3 s give the second one the stored result, and a check at 6 s
        // sends a new request. If no reply has arrived yet, the stored result is the previous one,
        // or NoInternet, the enum default.
        if (!lastCheckTime.Equals(default(DateTime)))
            if ((DateTime.Now - lastCheckTime).TotalSeconds < MIN_SECONDS_BETWEEN_CHECKS)
            {
                callback(lastCheckResult);
                return;
            }

        lastCheckTime = DateTime.Now;
        Debug.Log("Current client version : " + CurrentVersion.ClientVersion);

        // The required version is checked first; a client below it gets ShouldBeUpdated without a
        // second request.
        RequestController.GetClientVersionRequired(vr =>
        {
            Debug.Log("Required version : " + vr);

            if (!CurrentVersion.IsActual(vr))
            {
                lastCheckResult = CheckVersionResult.ShouldBeUpdated;
                callback.Invoke(CheckVersionResult.ShouldBeUpdated);
            }
            else
            {
                if (checkOnlyRequiredVersion)
                {
                    lastCheckResult = CheckVersionResult.IsActual;
                    callback.Invoke(CheckVersionResult.IsActual);
                }
                else
                {
                    // The target version is checked second; a client below it only gets
                    // CanBeUpdated.
                    RequestController.GetClientVersion(v =>
                    {
                        Debug.Log("Target version : " + v);

                        if (!CurrentVersion.IsActual(v))
                        {
                            lastCheckResult = CheckVersionResult.CanBeUpdated;
                            callback.Invoke(CheckVersionResult.CanBeUpdated);
                        }
                        else
                        {
                            lastCheckResult = CheckVersionResult.IsActual;
                            callback.Invoke(CheckVersionResult.IsActual);
                        }
                    }, f =>
                    {
                        Debug.Log("Check target version failed : " + f);

                        lastCheckResult = CheckVersionResult.NoInternet;
                        callback.Invoke(CheckVersionResult.NoInternet);
                    }, MAX_CHECK_TIME);
                }
            }
        }, f =>
        {
            Debug.Log("Check required version failed : " + f);

            lastCheckResult = CheckVersionResult.NoInternet;
            callback.Invoke(CheckVersionResult.NoInternet);
        }, MAX_CHECK_TIME);
    }

    private void ShowUpdateClientWindow(bool hasRequiredUpdates)
    {
        Debug.Log("Show update client window : has required updates - " + hasRequiredUpdates);
        // Waits until WindowsContainer exists before touching windows.
        DeferredRun.Run(() => SingleScript<WindowsContainer>.Exists, () =>
        {
            // необходимо закрыть Black Screen сцены, чтобы он в дальнейшем не выезжал поверх окна
            if (!SceneLoader.I.hideIsInProgress)
                SceneLoader.I.HideThroughAlpha();

            WindowController.I.OpenWindow(PopupType.UpdateClientWindow, hasRequiredUpdates, 0.1f);
        });
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Focus checks ask only for the required version, so an optional update never prompts
        // here.
        if (focusStatus)
            CheckUpdates(CheckVersionCallbackAfterApplicationFocused, true);
    }

    private void CheckVersionCallbackAfterApplicationFocused(CheckVersionResult result)
    {
        if (result != CheckVersionResult.ShouldBeUpdated)
            return;

        // Scene names not listed do nothing.
        switch (UnityVersionDependent.LoadedLevelName)
        {
            case "SceneLoader":
                //Если открыта стартовая страница, то подождем полной загрузки игры
                RunDeferred(() => !UnityVersionDependent.LoadedLevelName.Equals("SceneLoader"), () =>
                {
                    if (!UnityVersionDependent.LoadedLevelName.Equals(Scenes.WelcomeScene.ToString()))
                        OpenWelcomeSceneAndShowUpdateWindow(result);
                    else
                        DefaultCheckVersionCallback(result);
                });
                break;
            case "AdventureScene":
            case "Game":
            case "Entrypoint":
                OpenWelcomeSceneAndShowUpdateWindow(result);
                break;
            case "WelcomeScene":
                DefaultCheckVersionCallback(result);
                break;
        }
    }

    private void OpenWelcomeSceneAndShowUpdateWindow(CheckVersionResult result)
    {
        SceneLoader.LoadScene(Scenes.WelcomeScene, silent: false);
        // Waits for the welcome scene to become active, then a further 1 s before showing the
        // window.
        RunDeferred(() => UnityVersionDependent.LoadedLevelName.Equals(Scenes.WelcomeScene.ToString()), () =>
        {
            RunDeferred(1f, () =>
            {
                DefaultCheckVersionCallback(result);
            });
        });
    }

    /// <summary>
    /// Запускает callback, если не нашлось обязательных обновлений
    /// </summary>
    /// <param name="callback"></param>
    public void DoIfNoRequiredUpdates(Action callback)
    {
        // Runs the callback at once, because CheckUpdates would return without calling it while
        // the updater is off.
        if (!updaterEnabled)
        {
            callback();
            return;
        }

        // CheckUpdates also returns without calling back before the first welcome scene, so
        // callback does not run then.
        CheckUpdates(result =>
        {
            // A required update switches to the welcome-scene flow and drops the callback.
            if (result == CheckVersionResult.ShouldBeUpdated)
            {
                CheckVersionCallbackAfterApplicationFocused(result);
                return;
            }

            callback();
        }, true);
    }
}
