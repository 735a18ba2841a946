/*
 * Shows the player's inbox. InitializeView collects mail items from the proxy, adds system prompts
 * and debug items, then FillMessages spawns one MsgItem per mail from a hidden template over
 * several frames. Selection state lives on the spawned rows, and SelectOne, SelectAll and
 * CheckCurrentState keep the main toggle and the accept button in step with it. Accept defers
 * Accepting, which pulls the selected non-system rows, groups their IDs by mail type, and runs a
 * success callback through the internet check. That callback posts requests, grants rewards and
 * removes the mails from the proxy, and the two static events are raised around the flow.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Custom;

#endregion

public class MessengerWindow : BaseWindow
{
    #region Serialized Fields

    /// <summary>
    /// Parent that InstantiateMessageItem attaches every spawned row to.
    /// </summary>
    [SerializeField]
    RectTransform contentBoard;
    /// <summary>
    /// Template row that InstantiateMessageItem clones; InitializeView hides it after the clones
    /// are made.
    /// </summary>
    [SerializeField]
    MsgItem defaulItem;
    [SerializeField]
    CustomToggle mainToggle;
    [SerializeField]
    GameObject noMessages;
    [SerializeField]
    GameObject haveMessages;
    /// <summary>
    /// Accept button; BlockAcceptButton leaves it disabled and locked, UnblockAcceptButton unlocks
    /// and re-enables it.
    /// </summary>
    [SerializeField]
    ActiveButtonSettings _activeButtonAccept;
    #endregion

    #region Default Fields

    /// <summary>
    /// Mail data for the current opening; its count, not the row count, picks between the
    /// haveMessages and noMessages panels.
    /// </summary>
    List<MailItem> _mailItems = new List<MailItem>();
    /// <summary>
    /// Spawned rows, null until the first InitializeView; the properties below read null as "not
    /// generated".
    /// </summary>
    List<MsgItem> _messageItemsInstances;
    /// <summary>
    /// Mails accepted by the last success callback, handed to RemoveGotMails for removal from the
    /// proxy.
    /// </summary>
    List<MailItem> mailItemsToRemoveFromProxy = new List<MailItem>();

    #endregion

    #region Events

    /// <summary>
    /// Initialized with empty delegates so both events can be raised without a null check.
    /// </summary>
    public static event Action<object> Start_Getting_Messages_Event = delegate { };
    public static event Action<object> End_Getting_Messages_Event = delegate { };

    #endregion

    #region Properties

    /// <summary>
    /// TrueForAll returns true on an empty list, so with no rows the main toggle is made
    /// non-interactable.
    /// </summary>
    bool IsOnlySystemMessages
    {
        get { return _messageItemsInstances.TrueForAll(mail => mail.Mail.IsSystemMessage); }
    }

    bool IsAnyNormalMessageSelected
    {
        get { return _messageItemsInstances.Any(mail => mail.IsOn && !mail.Mail.IsSystemMessage); }
    }

    bool IsMessageItemsInstancesGenerated
    {
        get { return _messageItemsInstances != null; }
    }

    #endregion

    #region BaseWindow

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        SoundController.PlaySound(AudioClipName.optn_wnd_open);
        // Drops mails accepted earlier from the proxy before its list is read again, so they are
        // not shown twice.
        RemoveGotMails();

        if (!SSingleton<FacebookController>.I.IsLoggedInOrSaved)
        {
            _mailItems.Add(new MailItem { MessageType = MailType.SystemLoginFacebook });
            SingleScript<ProxyOrganism>.Instance.FacebookLoginMessageSeen = true;
        }

        // A logged-in player, or any run in the editor, gets the full mail list; otherwise only
        // gifts are shown.
        if (AuthProvider.IsLoggedIn || Application.isEditor)
            _mailItems.AddRange(SingleScript<ProxyOrganism>.Instance.GetMailList());
        else
            _mailItems.AddRange(SingleScript<ProxyOrganism>.Instance.GetGiftsList());

        if (GameDebug.IsEnabled)
            _mailItems.AddRange(fGetDebugMessages().ToList());

        var loggedIn = SSingleton<FacebookController>.I.IsLoggedInOrSaved;
        if (loggedIn)
        {
            // The invite prompt is appended after the proxy and debug mails, so its row is spawned
            // last.
            _mailItems.Add(new MailItem { MessageType = MailType.SystemInviteFriends });
            SingleScript<ProxyOrganism>.Instance.FacebookInviteFriendsMessageSeen = true;
        }

        // Raised after the seen flags above are set, so listeners see the updated flags.
        SingleScript<ProxyOrganism>.Instance.CallMailChangedEvent();

        // Starts with the main toggle on and interactable; CheckCurrentState overrides this once
        // rows exist.
        SetDefaultState();

        _messageItemsInstances = new List<MsgItem>(_mailItems.Count);
        // StartCoroutine runs FillMessages at once up to its first yield, so with three mails
        // every row exists before the next lines run; with ten, only the first four do.
        StartCoroutine(FillMessages(_mailItems));

        defaulItem.gameObject.SetActive(false);
        // Sets up panels and buttons with the rows spawned so far; FillMessages repeats this after
        // the last row.
        RecalculateCurrentState();
    }

    public override void Purge()
    {
        // Reset so the next InitializeView starts from an empty list.
        _mailItems = new List<MailItem>();
        SoundController.PlaySound(AudioClipName.optn_wnd_close);
        // Stops a FillMessages that is still running before its rows are destroyed.
        StopAllCoroutines();

        for (var i = 0; i < _messageItemsInstances.Count; i++)
        {
            var msg = _messageItemsInstances[i];
            Destroy(msg.gameObject);
        }
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        if (WindowController.Instance != null)
            WindowController.Instance.CloseWindowInSequence();
    }

    #endregion

    #region Main Logic

    void SetMainToggleState(bool state, bool interactable)
    {
        // The toggle's value is set first; any exception from changing interactable is discarded,
        // so the value still holds.
        mainToggle.Set(state, false);
        try
        {
            mainToggle.interactable = interactable;
        } catch (Exception) {}
    }

    /// <summary>
    /// With no rows yet the button is unblocked; once rows exist it is blocked unless a non-system
    /// row is selected.
    /// </summary>
    void RecalculateAcceptButtonState()
    {
        if (IsMessageItemsInstancesGenerated && !IsAnyNormalMessageSelected)
            BlockAcceptButton();
        else
            UnblockAcceptButton();
    }

    void BlockAcceptButton()
    {
        // Disables before locking, and UnblockAcceptButton unlocks before enabling, so each change
        // is made while unlocked.
        _activeButtonAccept.DisableButton();
        _activeButtonAccept.ButtonStateIsLocked = true;
    }

    void UnblockAcceptButton()
    {
        _activeButtonAccept.ButtonStateIsLocked = false;
        _activeButtonAccept.EnableButton();
    }

    #endregion

    #region Setters

    void SetDefaultState()
    {
        //default active state - main toggle      
        SetMainToggleState(true, true);
    }

    #endregion

    #region Messages Layouting

    void RecalculateCurrentState()
    {
        CheckCurrentState();
    }

    /// <summary>
    /// The main toggle shows on when any non-system row is selected and is interactable only if at
    /// least one non-system row exists.
    /// </summary>
    void CheckCurrentState()
    {
        //checking all messages is empty
        var haveItems = _mailItems.Count > 0;

        haveMessages.SetActive(haveItems);
        noMessages.SetActive(!haveItems);

        //if have items
        if (haveItems)
        {
            //setting toggle all value
            SetMainToggleState(IsMessageItemsInstancesGenerated && IsAnyNormalMessageSelected,
                IsMessageItemsInstancesGenerated && !IsOnlySystemMessages);

            RecalculateAcceptButtonState();
        }
    }

    IEnumerator FillMessages(List<MailItem> items)
    {
        // Destroys rows from an earlier fill; it runs before the loop adds new rows to the same
        // list.
        _messageItemsInstances.ForEach(instance => Destroy(instance.gameObject));

        for (int i = 0, j = 0; i < items.Count; i++, j++)
        {
            var item = InstantiateMessageItem();
            var currentItem = items[i];
            item.SetMail(currentItem);

            // Each mail is marked seen as soon as its row is spawned.
            SingleScript<ProxyOrganism>.I.SeenMessage(currentItem);

            // Yields after i is 3, 6, 9, and so on: the first frame gets four rows and each later
            // frame three, because j is reset to 0 and then incremented by the loop.
            if (j >= 3)
            {
                j = 0;
                yield return new WaitForEndOfFrame();
            }
        }

        RecalculateCurrentState();
        
        // Raised once after every mail has been marked seen.
        SingleScript<ProxyOrganism>.I.CallMailChangedEvent();
    }

    MsgItem InstantiateMessageItem()
    {
        var item = Instantiate(defaulItem);
        // SetParent keeps world scale by default, which can change local scale, so local scale is
        // reset to one afterwards.
        item.transform.SetParent(contentBoard);
        item.gameObject.SetActive(true);
        item.transform.localScale = Vector3.one;

        // Lets the row call back into this window, for example SelectOne and OnMessageClick.
        item.MessengerWindowComponent = this;

        _messageItemsInstances.Add(item);

        return item;
    }

    #endregion

    #region Messages Selecting

    public void SelectOne(CustomToggle toggle)
    {
        SoundController.PlaySound(AudioClipName.btn_click);

        // Unchecking any row clears the main toggle; checking one turns it on only if every row,
        // system rows included, is now on.
        if (!toggle.isOn)
            mainToggle.Set(false, false);
        else
            mainToggle.Set(_messageItemsInstances.All(itm => itm.IsOn), false);

        RecalculateAcceptButtonState();
    }

    public void OnMessageClick(MailItem item)
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);

        // Only the two system prompt types react to a click; other mail types do nothing here.
        if (item.MessageType == MailType.SystemLoginFacebook)
        {
            WindowController.Instance.OpenWindowInSequence(PopupType.SocialNetworkConnectionWindow, WindowController.CurrentWindowType, false, BUTTON_ACTION_DELAY);
        }
        else if (item.MessageType == MailType.SystemInviteFriends)
        {            
            RunDeferred(BUTTON_ACTION_DELAY, () =>
            {
                PlatformSpecificFactory.InviteButtonAction();
            });
        }
    }

    #endregion

    #region Accepting Logic

    public void Accepting()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);

        // Iterates a copy because the loop removes rows from _messageItemsInstances.
        var instances = _messageItemsInstances.ToArray();

        var askMessages = new List<string>();
        var giftMessages = new List<string>();
        var askBlokerMessages = new List<string>();
        var giftBlokerMessages = new List<string>();
        var systemGiftMessages = new List<MsgItemChild_SystemGift>();
        var systemGiftMessagesIds = new List<string>();
        var keySenders = new List<string>();
        var mailsToRemove = new List<MailItem>();

        for (var i = 0; i < instances.Length; i++)
        {
            var msgItem = instances[i];
            // Unselected rows and system messages are skipped; a selected row whose type has no
            // case below is still removed and destroyed but sends no request.
            if (!msgItem.IsOn || msgItem.Mail.IsSystemMessage)
                continue;

            mailsToRemove.Add(msgItem.Mail);
            _messageItemsInstances.Remove(msgItem);

            // Both actions destroy the row; the second waits CLOSING_TIME through DeferredRun
            // first.
            RequestController.PingWithAction(
                () => UnityExtensions.Destroy(msgItem.gameObject, 0f),
                () => DeferredRun.Run(CLOSING_TIME, () => UnityExtensions.Destroy(msgItem.gameObject, 0f)));

            var messageId = msgItem.Mail.messageID;
            switch (msgItem.Mail.MessageType)
            {
                case MailType.LiveRequest:
                    askMessages.Add(messageId);
                    break;
                case MailType.ApprovedLiveRequest:
                    giftMessages.Add(messageId);
                    break;
                // Voluntary and approved life requests share one list, so e.g. two approved and
                // one voluntary give three IDs and three energy.
                case MailType.VoluntaryLiveRequest:
                    giftMessages.Add(messageId);
                    break;
                case MailType.BlockerHelpRequest:
                    askBlokerMessages.Add(messageId);
                    break;
                case MailType.ApprovedBlockerHelpRequest:
                    giftBlokerMessages.Add(messageId);
                    // Each approved blocker request also records its sender for IncreaseKeys, so
                    // keySenders matches giftBlokerMessages one to one.
                    keySenders.Add(msgItem.Mail.friendID);
                    break;
                case MailType.SystemGift:
                    systemGiftMessages.Add(msgItem._subItem as MsgItemChild_SystemGift);
                    systemGiftMessagesIds.Add(messageId);
                    break;
            }
        }

        Action success = delegate
        {
            // The accepted mails replace the pending list, and RemoveGotMails removes them from
            // the proxy and then empties it.
            mailItemsToRemoveFromProxy = mailsToRemove;
            RemoveGotMails();

            if (askMessages.Count > 0)
                RequestController.PostApproveLiveRequests(askMessages);

            if (giftMessages.Count > 0)
            {
                RequestController.PostProcessApprovedLiveRequests(giftMessages);
                PlayerProfile.IncreaseEnergy(giftMessages.Count);
            }

            if (askBlokerMessages.Count > 0)
                RequestController.PostApproveUnlockRequests(askBlokerMessages);

            if (giftBlokerMessages.Count > 0)
            {
                RequestController.PostProcessApprovedUnlockRequests(giftBlokerMessages);
                NSSingleton<BlockerController>.Instance.IncreaseKeys(giftBlokerMessages.Count, keySenders);
            }

            var curBlocker = SingleScript<BlockerItemsProvider>.I.GetCurBlocker();

            // Checked after this batch's keys are added: two held plus one accepted gives three,
            // which moves the camera to the current blocker and later closes the window instead of
            // refreshing this one.
            var needMove = NSSingleton<BlockerController>.Instance.Keys >= 3;
            if (needMove)
            {
                if (curBlocker != null)
                    MoveToBlocker(curBlocker);
            }
            else
                RecalculateCurrentState();


            if (systemGiftMessages.Count > 0)
            {
                // Each reward field is summed over all selected gifts after ActualAmount, and a
                // total is granted only when it is positive; e.g. results of 50 and 20 give one
                // IncreaseGold(70).
                var goldCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.goldAmount));

                if (goldCount > 0)
                    PlayerProfile.IncreaseGold(goldCount, true);

                var lifeCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.livesAmount));
                if (lifeCount > 0)
                    PlayerProfile.IncreaseEnergy(lifeCount);

                var lollypopXBoostCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.lollypopGoldAmount));
                if (lollypopXBoostCount > 0)
                    PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopXBoost, lollypopXBoostCount);
                
                var lollypopBoostCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.lollypopSilverAmount));
                if (lollypopBoostCount > 0)
                    PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, lollypopBoostCount);
                
                var bombCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.colorBombAmount));
                if (bombCount > 0)
                    PlayerProfile.ChangeBoostersAmount(BoosterType.ColorBombBoost, bombCount);

                var universalCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.universalBombAmount));
                if (universalCount > 0)
                    PlayerProfile.ChangeBoostersAmount(BoosterType.UnivBombBoost, universalCount);

                var butterflyCount = systemGiftMessages.Sum(a => a.giftInfo.ActualAmount(a.giftInfo.butterflyAmount));
                if (butterflyCount > 0)
                    PlayerProfile.ChangeBoostersAmount(BoosterType.ButterflyBoost, butterflyCount);

                RequestController.ProcessGifts(systemGiftMessagesIds);
            }
           
            // Closes only after the rewards above are granted.
            if (needMove)
                SSingleton<WindowController>.Instance.CloseWindow();

            End_Getting_Messages_Event(this);
        };

        // Raised before the internet check; End_Getting_Messages_Event follows from the success
        // callback or from the last callback in AcceptWithInternet.
        Start_Getting_Messages_Event(this);

        // The main toggle's value is passed on as closeMessageWindow.
        AcceptWithInternet(success, mainToggle.isOn);
    }

    void AcceptWithInternet(Action success, bool closeMessageWindow)
    {
        // The same success delegate fills both of those positions; the last lambda only raises the
        // end event.
        InternetConnection.DoWithInternet(callback => callback(), null, success, success, () =>
        {
            End_Getting_Messages_Event(this);
        }, ShowedAs, closeMessageWindow);
    }

    void MoveToBlocker(BlockerItem blockerItem)
    {
        // The blocker's world is marked unblocked by a friend, the lock is removed, the level is
        // unlocked and the keys are reset, all when the camera move completes.
        SingleScript<CameraMover>.Instance.MoveToBlocker(blockerItem, () =>
        {
            NSSingleton<BlockerController>.Instance.SetBlockerState(AdventureSceneConfig.Instance.GetWorldIndexOfLevel(blockerItem.LockedLevel), BlockerState.UnblockedByFriend);

            blockerItem.SetLock(false, true);
            SingleScript<MapManager>.Instance.UnlockLevel(blockerItem.LockedLevel);

            NSSingleton<BlockerController>.Instance.ResetKeys();
        }, CustomTweensHelper.Easing.Normal);
    }

    #endregion

    #region Activation

    void SetAllMessagesStateByMainToggle()
    {
        SetAllMessagesState(mainToggle.isOn);
    }

    void SetAllMessagesState(bool state)
    {
        // Sets every row, system rows included, to the same value.
        foreach (var mail in _messageItemsInstances)
        {
            mail.IsOn = state;
        }
    }

    #endregion

    #region Actions

    void RemoveGotMails()
    {
        // Each pending mail is removed from the proxy, then the list is emptied so it cannot be
        // removed again.
        mailItemsToRemoveFromProxy.ForEach(SingleScript<ProxyOrganism>.Instance.RemoveMail);
        mailItemsToRemoveFromProxy.Clear();
    }
    #endregion

    #region UIActions

    [UICallback]
    public void SelectAll()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        // Copies the main toggle's new value onto every row, then updates the accept button.
        SetAllMessagesStateByMainToggle();
        RecalculateAcceptButtonState();
    }

    [UICallback]
    public void Accept()
    {
        // Input stays disabled while Accepting waits for BUTTON_ACTION_DELAY.
        EventSystemController.SetInputEnabled(false);
        DeferredRun.Run(BUTTON_ACTION_DELAY, Accepting);
    }

    [UICallback]
    public void Exit()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        SSingleton<WindowController>.Instance.CloseWindow();
    }

    #endregion

    #region DEBUG

    /// <summary>
    /// Fixed sample mails, added only when GameDebug is enabled.
    /// </summary>
    MailItem[] fGetDebugMessages()
    {
        Debug.Log("Debug messages");

        return new[]
        {
            new MailItem{ MessageType = MailType.ApprovedBlockerHelpRequest, Message = "TEST!!!", friendID = "10000001" },
            new MailItem{ MessageType = MailType.ApprovedLiveRequest, Message = "TEST!!!", friendID = "10000002" },
            new MailItem{ MessageType = MailType.LiveRequest, Message = "TEST!!!", friendID = "10000003" }, 
            new MailItem{ MessageType = MailType.BlockerHelpRequest, Message = "TEST!!!", friendID = "10000003" },
            new MailItem{ MessageType = MailType.BlockerHelpRequest, Message = "TEST!!!", friendID = "10000003" },
            new MailItem{ MessageType = MailType.BlockerHelpRequest, Message = "TEST!!!", friendID = "10000003" }
        };
    }

    #endregion
}
