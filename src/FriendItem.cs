using UnityEngine;
using UnityEngine.UI.Custom;
using TMPro;

/// <summary>
/// One friend row of the ask and invite windows: photo, name, a toggle to pick the friend and a
/// mark for friends already asked. On VK, friends not in the game get an invite button instead of
/// the toggle.
/// </summary>
public class FriendItem : AvatarLoader
{
    [SerializeField]
    private TextMeshProUGUI _nameLabel;
    [SerializeField]
    private GameObject _sentMark;
    [SerializeField]
    private GameObject _inviteButton;

    public CustomToggle Toggle;

    [HideInInspector]
    public AskWindow AskWindowComponent;

    public string Id { get; private set; }

    public bool Loaded
    {
        get { return PhotoLoaded; }
    }

    public void SetFriend(FBUser friend, bool excluded, bool isSelected)
    {
        Id = friend.Id;
        _nameLabel.text = friend.GetShortName();
        _sentMark.SetActive(excluded);
        SetToggleState(isSelected);
        LoadUser(friend);
    }

    public void SetToggleState(bool isOn)
    {
        Toggle.Set(isOn, false);
    }

    public void InitVKItem(bool isInGame)
    {
        Toggle.gameObject.SetActive(isInGame);
        _inviteButton.SetActive(!isInGame);
    }

    [UICallback]
    public void OnInviteClick()
    {
        AskWindowComponent.InviteFriend(Id);
    }
}
