/*
 * Toggles Google Play game-service sign-in from a settings button. A click disables all input and
 * checks for internet through InternetConnection. Once internet is found, either directly or after
 * reconnecting, it schedules the login or logout for the next frame; cancelling the reconnect
 * re-enables input instead. Login sets the requested service state on GameService and starts a
 * polling coroutine, whose callback updates the button text, the disabled overlay and the settings
 * window. The panel keeps a single coroutine field, so each new request stops the previous poll.
 */
using UnityEngine;
using System.Collections;
using System;

public class GooglePlaySettingPanel : ISettingPanel
{
    [SerializeField]
    private SettingsWindow settingsWindow;
    [SerializeField]
    private Localize textLocalize;

    private const string GOOLE_PLAY_LOGIN = "settings.google_play_login_text";
    private const string GOOLE_PLAY_LOGOUT = "settings.google_play_logout_text";
    private IEnumerator connectionToGoogplePlay;
    /// <summary>
    /// The poll waits this many seconds of scaled frame time, a third of the Amazon panel's limit.
    /// </summary>
    private const float TIME_OUT = 10f;

    protected override bool isEnabled
    {
        get
        {
            // Unlike the poll, which reads PlatformSpecificFactory, this reads
            // GameService.IsConnected directly.
            return NSSingleton<GameService>.Instance.IsConnected;
        }
    }

    public override void Init()
    {
        optionDisabled.SetActive(!isEnabled);
        fSetPanelText();
    }

    protected override void fOnClick()
    {
        EventSystemController.SetInputEnabled(false);
        
        // The lambdas read !isEnabled only when they run, so the target state reflects the
        // connection at the moment internet is confirmed, not at the moment of the click.
        InternetConnection.DoWithInternet(
            delayer: callback => DeferredRun.Run(0.1f, callback),
            delayerCallback: null,
            cancelReconnectAction: () => EventSystemController.SetInputEnabled(true),
            hasInternetAction: () => CallLoginNextFrame(!isEnabled),
            reconnectedAction: () => CallLoginNextFrame(!isEnabled),
            callingWindow: settingsWindow.ShowedAs );
    }

    public override void SliderUpdate()
    {
    }

    protected override void SetEnable(bool value)
    {
        optionDisabled.SetActive(!value);
    }

    void CallLoginNextFrame(bool value)
    {
        DeferredRun.RunNextFrame_s(()=>Login(value));
    }

    void Login(bool value)
    {
        NSSingleton<GameService>.Instance.SetService(value);
        // True waits until connected and then runs fOnLogin; false waits until disconnected and
        // then runs fOnLogout.
        if (value)
            LoginThroughGooglePlay(value, fOnLogin);
        else
            LoginThroughGooglePlay(value, fOnLogout);
    }

    private void fOnLogin()
    {
        fSetPanelText();
        SetEnable(true);
        settingsWindow.OnGooglePlayLogin();
    }

    private void fOnLogout()
    {
        fSetPanelText();
        SetEnable(false);
        settingsWindow.OnGooglePlayLogout();
    }

    private void fSetPanelText()
    {
        string text = isEnabled ? GOOLE_PLAY_LOGOUT : GOOLE_PLAY_LOGIN;
        textLocalize.ResetLocalizationText(text);
    }

    private void LoginThroughGooglePlay(bool login, Action callBack)
    {
        if (connectionToGoogplePlay != null)
            StopCoroutine(connectionToGoogplePlay);
        connectionToGoogplePlay = cDoThroughGooglePlayConnection(login, callBack);
        StartCoroutine(connectionToGoogplePlay);
    }

    /// <summary>
    /// Same polling as the Amazon panel, but with a 10 second limit. On timeout a warning is
    /// logged, input is enabled again and callBack is not called.
    /// </summary>
    private IEnumerator cDoThroughGooglePlayConnection(bool login, Action callBack)
    {
        float timer = TIME_OUT;
        while (PlatformSpecificFactory.GetGameServiceIsConnected() != login)
        {
            if (timer < 0)
            {
                Debug.LogWarning("Connection to google play time out!");
                EventSystemController.SetInputEnabled(true);
                yield break;
            }
            timer -= Time.deltaTime;
            yield return null;
        }
        callBack();
    }
}
