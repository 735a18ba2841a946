/*
 * Waits for in-app products to become ready before a purchase flow continues. Show packs the
 * callbacks and settings into InAppPurchasesInitWindowParam and opens the window, chained after
 * callingWindow when one is given. InitializeView either starts in the failed view or starts a
 * coroutine that polls the price setter until every requested product has a unique price. The poll
 * closes with success, or falls back to the failed view with a retry button. Close routes the
 * outcome: failure closes one window in sequence with OnFail, while success either closes
 * CloseWindowsCountIfReconnected windows with OnSuccess or only calls OnSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InAppPurchasesInitWindow : BaseWindow
{
    private const string NO_CONNECTION_NO_INTERNET_TEXT = "int_inapps.cant_init";
    private const string NO_CONNECTION_CONNECTION_TEXT = "init_inapps.init_in_progress";
    
    /// <summary>
    /// The first check waits MIN_SECONDS_TO_SHOW, and polling lasts at most MAX minus MIN seconds
    /// after that.
    /// </summary>
    private const float MIN_SECONDS_TO_SHOW = 0.5f;
    private const float MAX_SECONDS_TO_SHOW = 5f;

    [SerializeField] private GameObject _wifiIconBar;
    [SerializeField] private GameObject _wifiIconFailed;
    [SerializeField] private GameObject _retryButton;
    [SerializeField] private Localize   _hintLocalize;
    
    private InAppPurchasesInitWindowParam windowParam;
    private IEnumerator            cor_CheckInApps;
    private IGoldPriceSetter       goldPriceSetter;



    public static void Show(bool showAsFailed, bool closeOnSuccess, System.Action onSucces, System.Action onFail, List<string> productsToCheck, PopupType callingWindow = PopupType.None, float delayForCloseWindow = 0.1f, int closeWindowsCount = 2)
    {
        var windowParam = new InAppPurchasesInitWindowParam(showAsFailed, closeOnSuccess, onSucces, onFail, productsToCheck, closeWindowsCount);
        if (callingWindow != PopupType.None)
            SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.InAppPurchasesInitWindow, callingWindow, windowParam, delayForCloseWindow);
        else
            SSingleton<WindowController>.I.OpenWindow(PopupType.InAppPurchasesInitWindow, windowParam, BUTTON_ACTION_DELAY);
    }


    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        windowParam = param as InAppPurchasesInitWindowParam;
        // Created once per window instance and reused on later openings.
        if (goldPriceSetter == null)
            goldPriceSetter = PlatformSpecificFactory.GetGoldPriceSetter();

        // Without a parameter nothing is started, and the view keeps whatever state it had.
        if (windowParam == null)
        {
            Debug.LogError("Initilizing internet connection window w/o param");
            return;
        }

        if (windowParam.ShowAsFailed)
        {
            SetFailed();
        }
        else
        {
            StartCheckInApps();
        }
    }

    public override void Purge()
    {
        
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
    }

    #region Internet Actions
    private void StartCheckInApps()
    {
        SetConnecting();

        // Stops any earlier poll so a retry never runs two coroutines at once.
        if (cor_CheckInApps != null)
            StopCoroutine(cor_CheckInApps);
        cor_CheckInApps = CheckInApps_Cor();
        StartCoroutine(cor_CheckInApps);
    }

    private IEnumerator CheckInApps_Cor()
    {
        yield return new WaitForSeconds(MIN_SECONDS_TO_SHOW);

        float time = 0f;
        // With 0.5 and 5, checks happen at about 0.5, 1.5, 2.5, 3.5 and 4.5 seconds, five in all,
        // and SetFailed follows the last one-second wait.
        while (time < MAX_SECONDS_TO_SHOW - MIN_SECONDS_TO_SHOW)
        {
            if (IsInAppsInited())
            {
                Close(true);
                StopCoroutine(cor_CheckInApps);
                cor_CheckInApps = null;
                yield break;
            }
            yield return new WaitForSeconds(1f);
            time += 1f;
        }

        SetFailed();
    }

    private bool IsInAppsInited()
    {
        // All returns true for an empty list, so no products to check counts as ready on the first
        // check.
        return windowParam.ProductsToCheck.All(a => goldPriceSetter.UniquePriceExists(a) );
    }

    public void OnRetryClick()
    {
        // Deferred by BUTTON_ACTION_DELAY so the button press can finish before the view switches
        // back to connecting.
        DeferredRun.Run(BUTTON_ACTION_DELAY, () => 
        {
            SetConnecting();

            StartCheckInApps();            
        });
    }

    private void Close(bool inited)
    {
        if (!inited)
        {
            // cancel seqence when failed
            SSingleton<WindowController>.I.CloseWindowInSequence(1, windowParam.OnFail, BUTTON_ACTION_DELAY);
        }
        else if (windowParam.CloseOnSuccess)
        {
            // close internet window and calling from seqence window
            SSingleton<WindowController>.I.CloseWindowInSequence(windowParam.CloseWindowsCountIfReconnected, windowParam.OnSuccess, BUTTON_ACTION_DELAY);
        }
        else
        {
            if (windowParam.OnSuccess != null)
                windowParam.OnSuccess();
        }

        // Stops polling so no later check can run after the window has been closed.
        if (cor_CheckInApps != null)
        {
            StopCoroutine(cor_CheckInApps);
            cor_CheckInApps = null;
        }
    }

    #endregion


    public void Exit()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        Close(false);
    }


    #region UI Actions
    private void SetConnecting()
    {
        _hintLocalize.ResetLocalizationText(NO_CONNECTION_CONNECTION_TEXT);
        _wifiIconBar.SetActive(true);
        _wifiIconFailed.SetActive(false);
        _retryButton.SetActive(false);
    }

    private void SetFailed()
    {
        _hintLocalize.ResetLocalizationText(NO_CONNECTION_NO_INTERNET_TEXT);
        _wifiIconBar.SetActive(false);
        _wifiIconFailed.SetActive(true);
        _retryButton.SetActive(true);
    }
    #endregion

}
