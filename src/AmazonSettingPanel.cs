/*
 * Toggles the Amazon game-service sign-in from a settings button that Init activates only on the
 * Amazon market platform. A click asks GameService to connect or disconnect, depending on the
 * current connection state. A coroutine then polls the connection each frame until it matches the
 * request, and only then updates the button text, the disabled overlay and the settings window.
 * Login and logout share one coroutine field, so a new request stops the earlier poll first. If
 * the state does not match within 30 seconds, the poll ends with a warning and no callback runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class AmazonSettingPanel : ISettingPanel
{
    [SerializeField]
    private SettingsWindow settingsWindow;
    [SerializeField]
    private Localize textLocalize;

    private const string AMAZON_LOGIN = "settings.amazon_login_text";
    private const string AMAZON_LOGOUT = "settings.amazon_logout_text";
    private IEnumerator connectionToAmazon;
    private const float TIME_OUT = 30f;

    /// <summary>
    /// Reads the live connection instead of the overlay, so both the button text and the click
    /// branch follow the real service state.
    /// </summary>
    protected override bool isEnabled
    {
        get
        {
            return PlatformSpecificFactory.GetGameServiceIsConnected();
        }
    }

    public override void Init()
    {
        gameObject.SetActive(PlatformSpecificFactory.GetMarketPlatform() == AuthProvider.MarketPlatformType.AMAZON);
        optionDisabled.SetActive(!isEnabled);
        fSetPanelText();
    }

    protected override void fOnClick()
    {
        if (isEnabled)
            fLogout();
        else
            fLogin();
    }

    public override void SliderUpdate()
    {
    }

    protected override void SetEnable(bool value)
    {
        optionDisabled.SetActive(!value);
    }

    private void fLogin()
    {
        NSSingleton<GameService>.Instance.SetService(true);
        fDoThroughAmazonLogin(() => { fOnLogin(); });
    }

    private void fLogout()
    {
        NSSingleton<GameService>.Instance.SetService(false);
        fDoThroughAmazonLogout(()=> { fOnLogout(); });
    }

    private void fOnLogin()
    {
        fSetPanelText();
        SetEnable(true);
        settingsWindow.OnAmazonLogin();
    }

    private void fOnLogout()
    {
        fSetPanelText();
        SetEnable(false);
        settingsWindow.OnAmazonLogout();
    }

    private void fSetPanelText()
    {
        // While connected, the button offers logout; otherwise it offers login.
        string text = isEnabled ? AMAZON_LOGOUT : AMAZON_LOGIN;
        textLocalize.ResetLocalizationText(text);
    }

    private void fDoThroughAmazonLogout(Action callBack)
    {
        // Stopping the earlier poll means only the latest request's callback can run.
        if (connectionToAmazon != null)
            StopCoroutine(connectionToAmazon);
        connectionToAmazon = cDoThroughAmazonConnection(false, callBack);
        StartCoroutine(connectionToAmazon);
    }

    private void fDoThroughAmazonLogin(Action callBack)
    {
        if (connectionToAmazon != null)
            StopCoroutine(connectionToAmazon);
        connectionToAmazon = cDoThroughAmazonConnection(true, callBack);
        StartCoroutine(connectionToAmazon);
    }


    private IEnumerator cDoThroughAmazonConnection(bool login, Action callBack)
    {
        // The timer counts down by Time.deltaTime, which is scaled game time; at 60 fps, about
        // 1800 frames pass before it drops below zero.
        float timer = TIME_OUT;
        while (PlatformSpecificFactory.GetGameServiceIsConnected() != login)
        {
            if (timer < 0)
            {
                Debug.LogWarning("Connection to amazon time out!");
                yield break;
            }
            timer -= Time.deltaTime;
            yield return null;
        }
        callBack();
    }
}
