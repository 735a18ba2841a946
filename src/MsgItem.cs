/*
 * One row of the messenger list. SetMail uses fGetParam to pick a row variant for the mail type,
 * clones that template from msgItemChildren under this item, and links the clone back to this row.
 * It also wraps the clone's toggle and sets its localized text. Friend-related mails also get the
 * sender's name prefixed and the avatar loaded, and gift mails parse their payload. A click on the
 * child comes back through MsgItemChild.OnMessageClick to OnClick, which hands Mail to the owning
 * window.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Custom;

public class MsgItem : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Assigned by the owner; while it is null, clicks do nothing.
    /// </summary>
    public MessengerWindow MessengerWindowComponent;

    [SerializeField] private MsgItemChild[] msgItemChildren;

    private IToggler mToggler;

    #endregion

    public MsgItemChild _subItem { get; private set; }

    public void OnClick()
    {
        if (MessengerWindowComponent != null)
        {
            MessengerWindowComponent.OnMessageClick(Mail);
        }
    }

    #region Properties

    public MailItem Mail { get; private set; }

    /// <summary>
    /// Reads and writes go through mToggler, which exists only after SetMail has built a child.
    /// </summary>
    public bool IsOn
    {
        get { return mToggler.IsOn; }
        set { mToggler.SetOn(value); }
    }
  
    #endregion

    public void SetMail(MailItem mail)
    {
        Mail = mail;

        var param = fGetParam(mail.MessageType);
        // The template is chosen by GameObject name, so every ChildName returned by fGetParam must
        // match one of msgItemChildren.
        var mailChild = msgItemChildren.First(itm => itm.gameObject.name == param.ChildName);

        if (mailChild != null)
        {
            // Works on a clone, so the template is left as it is; Init runs before the clone is
            // reparented.
            _subItem = Instantiate(mailChild.gameObject).GetComponent<MsgItemChild>();
        }

        if (_subItem != null)
        {
            _subItem.Init();
            var subItemTransform = _subItem.transform;
            subItemTransform.SetParent(transform);
            subItemTransform.localPosition = Vector3.zero;
            subItemTransform.localScale = Vector3.one;
            _subItem.gameObject.SetActive(true);

            _subItem.Item = this;


            // A child without a toggle gets TogglerFake, which always reports on; every new row
            // starts switched on.
            mToggler = _subItem.Toggle != null ? new TogglerNorm(_subItem.Toggle) : new TogglerFake();

            mToggler.SetOn(true);

            _subItem.gameObject.SetActive(true);

            _subItem.Text.ResetLocalizationText(param.LocalizeKey);

            // These types carry a sender, found through mail.friendID; the enum's default value is
            // handled the same way.
            if (mail.MessageType == MailType.ApprovedBlockerHelpRequest
                || mail.MessageType == MailType.ApprovedLiveRequest
                || mail.MessageType == MailType.BlockerHelpRequest
                || mail.MessageType == default(MailType))

            {

                FBUser friend = ProxyOrganism.Instance.GetFriendByID(mail.friendID);
                // Runs after localization, so the name is added in front of the translated text
                // instead of being overwritten by it. An empty name shows "Anonymous"; otherwise
                // GetShortName(18) is used.
                _subItem.Text.SetAfterLocalizationEvent(() =>
                {
                    _subItem.Text.Text.text = (string.IsNullOrEmpty(friend.Name) ? "Anonymous" : friend.GetShortName(18)) + "\n" + _subItem.Text.Text.text;
                });

                _subItem.LoadUser(friend);
            }
            else if (mail.MessageType.IsGift())
            {
                // Gift types are handled by the MsgItemChild_SystemGift variant, whose
                // ParseGiftInfo reads the message text.
                var gift = _subItem as MsgItemChild_SystemGift;
                gift.ParseGiftInfo(mail.Message);
            }
        }
        else
        {
            Debug.LogWarning("Messenger -> MsgItem -> SetMail -> _subItem is null");
        }
    }

    /// <summary>
    /// Maps a mail type to a child template name and a localization key. Both live-gift types share
    /// LivesGift, and any other type falls back to the plain system message.
    /// </summary>
    private Param fGetParam(MailType mailType)
    {
        switch (mailType)
        {
            case MailType.LiveRequest:
                return new Param
                {
                    ChildName = "LivesAsk",
                    LocalizeKey = "messenger.text_friend_requested_life"
                };
            case MailType.ApprovedLiveRequest:
                return new Param
                {
                    ChildName = "LivesGift",
                    LocalizeKey = "messenger.text_friend_gave_you_lives"
                };
            case MailType.VoluntaryLiveRequest:
                return new Param
                {
                    ChildName = "LivesGift",
                    LocalizeKey = "messenger.text_friend_gave_you_lives"
                };
            case MailType.BlockerHelpRequest:
                return new Param
                {
                    ChildName = "KeyAsk",
                    LocalizeKey = "messenger.text_friend_requested_key"
                };
            case MailType.ApprovedBlockerHelpRequest:
                return new Param
                {
                    ChildName = "KeyGift",
                    LocalizeKey = "messenger.text_friend_gave_you_key"
                };
            case MailType.System:
                return new Param
                {
                    ChildName = "Message",
                    LocalizeKey = "messenger.text_system_message"
                };
            case MailType.SystemLoginFacebook:
                return new Param
                {
                    ChildName = "LoginFacebook",
                    LocalizeKey = "messenger.text_login_fb_message"
                };
            case MailType.SystemInviteFriends:
                return new Param
                {
                    ChildName = "InviteFriends",
                    LocalizeKey = "messenger.text_invite_friends"
                };
            case MailType.SystemGift:
                return new Param
                {
                    ChildName = "SystemGift",
                    LocalizeKey = "messenger.text_gift_lives"
                };

            default:
                return new Param
                {
                    ChildName = "Message",
                    LocalizeKey = "messenger.text_system_message"
                };
        }
    }

    private struct Param
    {
        public string ChildName;
        public string LocalizeKey;
    }

    #region Nested type: IToggler

    /// <summary>
    /// Passes IsOn and SetOn through to a real CustomToggle.
    /// </summary>
    private class TogglerNorm : IToggler
    {
        private CustomToggle mToggle;

        public TogglerNorm(CustomToggle toggle)
        {
            mToggle = toggle;
        }

        public bool IsOn { get { return mToggle.isOn; } }

        public void SetOn(bool value)
        {
            mToggle.Set(value);
        }
    }

    /// <summary>
    /// Used for rows without a toggle: it always reports on and ignores SetOn, so such rows count
    /// as selected.
    /// </summary>
    private class TogglerFake : IToggler
    {
        #region IToggler Members

        public bool IsOn
        {
            get { return true; }
        }

        public void SetOn(bool value) { }

        #endregion
    }

    private interface IToggler
    {
        bool IsOn { get; }

        void SetOn(bool value);
    }

    #endregion
}
