/*
 * Map-scene GUI that recalculates bonus widgets and refreshes sales info, then handles the map,
 * messages, bonus-event and quests buttons by opening windows and popups; WelcomeScene is its back
 * scene.
 */
using System;
using UnityEngine;

public class SceneGuiAdv : SceneGuiLvlsMap<SceneGuiAdv>
{
    [SerializeField]
    private BonusEventsUI bonusWidgets;

    public BonusEventsUI BonusWidgets => bonusWidgets;

    protected override Scenes BackScene => Scenes.WelcomeScene;

    protected override void Awake()
    {
        bonusWidgets.RecalculateActiveWidgets(PopupType.None);
        base.Awake();
    }

    private void Start()
    {
        NSSingleton<BonusEventsActivator>.I.UpdateSalesInfo();
    }

    [UICallback]
    public void OnMapClick()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);
        OpenPopup(PopupType.MiniMapWindow);
    }

    [UICallback]
    public void OnMsgsCklick()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);
        EventSystemController.SetInputEnabled(false);
        // Input stays off during the internet check; the later delegates either re-enable it
        // directly or open the messenger, which re-enables it first.
        InternetConnection.DoWithInternet(delegate(Action callback)
        {
            callback?.Invoke();
        }, delegate
        {
            EventSystemController.SetInputEnabled(true);
        }, ShowMessengerWindow, ShowMessengerWindow, delegate
        {
            EventSystemController.SetInputEnabled(true);
        }, PopupType.None, true);
    }

    [UICallback]
    public void OnBonusEventClick(string bonusEventId)
    {
        NSSingleton<BonusEventsActivator>.Instance.RunBonusEventNotification(bonusEventId);
    }

    [UICallback]
    public void OnQuestsClick()
    {
        SSingleton<WindowController>.I.OpenWindow(PopupType.QuestsWindow, null, 0.1f);
    }

    private void ShowMessengerWindow()
    {
        EventSystemController.SetInputEnabled(true);
        // Mail is fetched again only when TimeManager allows, and the UTC receipt time is stored
        // for that check; the window opens either way.
        if (SSingleton<TimeManager>.Instance.CanUpdateMessages)
        {
            SingleScript<ProxyOrganism>.Instance.UpdateMail();
            SSingleton<TimeManager>.Instance.LastMessagesRecievedTime = TimeManager.UtcNow;
        }
        SSingleton<WindowController>.I.OpenWindow(PopupType.MessengerWindow, null, 0f);
    }
}
