using UnityEngine;

/// <summary>
/// Makes the avatars that stand on the map's level items.
/// </summary>
public class AvatarConfigurator : SingleScript<AvatarConfigurator>
{
    [SerializeField]
    private BorderedAvatar _avatarPrefab;
    [SerializeField]
    private Transform _avatarsRoot;

    private void Awake()
    {
        InitInstance(false);
    }

    public BorderedAvatar Instantiate(Vector3 position)
    {
        BorderedAvatar avatar = Instantiate(_avatarPrefab, _avatarsRoot);
        avatar.transform.position = position;
        avatar.gameObject.SetActive(true);
        return avatar;
    }

    /// <summary>
    /// The player's own photo, marked multiple when a friend stands on the same level.
    /// </summary>
    public void SetPlayerAvatarSettings(BorderedAvatar avatar, bool anyFriendOnSameLevel)
    {
        avatar.SetUser(SingleScript<ProxyOrganism>.I.Me, true, anyFriendOnSameLevel);
    }
}
