/*
 * Asks the player to rate the app with one to five stars. The stars pulse in a looping coroutine
 * until the first star tap, which stops the loop, enables the rate button and, after a short
 * delay, lights the chosen number of stars. A rating below four opens a feedback email with the
 * user id and client version; four or more opens the store page. Every close goes through
 * CloseWindow with the Action passed in as the param.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


#pragma warning disable 649
public class RateAppWindow : BaseWindow
{

    const string PRESSED_TRIGGER = "Pressed";
    const string MAIL_ADRESS = "info@gamestudio.example";
    const string MAIL_SUBJECT_KEY = "rate_app.email_title";
    const string MAIL_BODY_KEY = "rate_app.email_message";
    /// <summary>
    /// For example, 3 stars sends the feedback email and 4 opens the store.
    /// </summary>
    const int MIN_STARS_TO_OPEN_STORE = 4;
    private const string STAR_ANIMATION_NAME = "button1_starshine";
    private const float DELAY_BETWEEN_WHOLE_STAR_ANIMATION = 0.8f;
    private const float DELAY_BETWEEN_EACH_STAR_ANIMATION = 0.1f;

    public GameObject[] Stars;

    [SerializeField]
    private Sprite buttonEnabled;
    [SerializeField]
    private Image buttonImage;

    [SerializeField]
    private EventTrigger trigger;
    [SerializeField]
    private Button button;

    [SerializeField]
    private Animator[] StarsAnimators;
    
    private int starsNum;

    private IEnumerator starsAnimation;
    private System.Action closeCallBack;

    public override void InitializeView(WindowTransitionInfo transitionInfo, object gameResult)
    {
        starsNum = 0;
        // Null when the param is not an Action.
        closeCallBack = gameResult as System.Action;

        fSetActiveButton(false);
        StartAnimateStars();
    }

    public override void Purge()
    {
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        OnExitClick(false);
    }

    // Публичные методы
    public void OnStarClick(int num)
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        fSetActiveButton(true);
        StopAnimateStars();
        System.Action callback = () =>
        {
            starsNum = num;
            // The chosen count is lit and the rest, up to index 4, are switched off, so Stars
            // needs at least five entries; for example, num 3 turns on 0–2 and turns off 3–4.
            for (var i = 0; i < num; i++)
            {
                Stars[i].SetActive(true);
            }
            for (var i = num; i < 5; i++)
            {
                Stars[i].SetActive(false);
            }
        };
        RunDeferred(BUTTON_ACTION_DELAY, callback);
    }

    public void OnRateClick()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);
        // Rate does nothing until a star is chosen, which is detected by the first star being
        // active.
        if (!Stars[0].activeSelf)
        {
            return;
        }

        System.Action callback = () =>
        {
            RateManager.Instance.RateButtonClicked();
            if (starsNum < MIN_STARS_TO_OPEN_STORE)
            {
                var market = PlatformSpecificFactory.GetMarketPlatform().ToString();
                // The id is prefixed with "FB_" for users flagged by FacebookController, otherwise
                // with the market platform name and an underscore.
                var userId = (FacebookController.PlayerPrefsIsFbUser? "FB_": market + "_") + PlayerProfile.PlayerPrefsUserId;
                var body = "User id: " + userId + "\n" + "ClientVersion: " + CurrentVersion.ClientVersion + "\n\n" + fGetLocalizationByKey(MAIL_BODY_KEY);

                DeviceMailer.WriteMail(MAIL_ADRESS, fGetLocalizationByKey(MAIL_SUBJECT_KEY), body);
            }
            else
            {
                fOpenRateAppPage();
            }
            fCloseWindow();
        };
        RunDeferred(BUTTON_ACTION_DELAY, callback);
    }

    public void OnExitClick()
    {
        OnExitClick(true);
    }

    public void OnExitClick(bool withSound)
    {
        if (withSound)
        {
            SoundController.PlaySound(AudioClipName.btn_click);
        }
        fCloseWindow();
    }



    //PrivateMethods
    private string fGetLocalizationByKey(string key)
    {
        return Localization.Value(key);
    }

    private void fCloseWindow()
    {
        WindowController.Instance.CloseWindow(closeCallBack);
    }

    private void fOpenRateAppPage()
    {
        var url = PlatformSpecificFactory.GetRateAppURL();
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }   
    }

    private void fSetActiveButton(bool value)
    {
        // When value is false, the pressed trigger is cleared and the event trigger is disabled,
        // so the button neither animates nor responds; the sprite is only ever switched to the
        // enabled one.
        button.animationTriggers.pressedTrigger = value? PRESSED_TRIGGER : string.Empty;
        trigger.enabled = value;
        if (value)
        {
            buttonImage.sprite = buttonEnabled;
        }
    }

    #region Animation
    private void StartAnimateStars()
    {
        starsAnimation = AnimateStars();
        StartCoroutine(starsAnimation);
    }

    private void StopAnimateStars()
    {
        if (starsAnimation != null)
        {
            StopCoroutine(starsAnimation);
        }
    }

    private IEnumerator AnimateStars()
    {
        // Loops until StopAnimateStars: each animator plays in turn 0.1 seconds apart, then there
        // is a 0.8-second pause before the loop restarts from the first star.
        yield return new WaitForSeconds(DELAY_BETWEEN_WHOLE_STAR_ANIMATION);

        int index = 0;
        while (true)
        {
            StarsAnimators[index].Play(string.Empty);
            StarsAnimators[index].Play(STAR_ANIMATION_NAME);
            ++index;

            if (index < StarsAnimators.Length)
            {
                yield return new WaitForSeconds(DELAY_BETWEEN_EACH_STAR_ANIMATION);
            }
            else
            {
                index = 0;
                yield return new WaitForSeconds(DELAY_BETWEEN_WHOLE_STAR_ANIMATION);
            }
        }
        
    }
    #endregion Animation
}
