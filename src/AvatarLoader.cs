using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a user's photo, loaded through RequestController, or an empty slot when there is no
/// user.
/// </summary>
public class AvatarLoader : MonoBehaviour
{
    [SerializeField]
    private RawImage _photo;

    /// <summary>
    /// True once the photo of the last loaded user is shown.
    /// </summary>
    protected bool PhotoLoaded { get; private set; }

    public void LoadUser(string userId)
    {
        LoadUser(SingleScript<ProxyOrganism>.Instance.GetFriendByID(userId));
    }

    public void LoadUser(FBUser user)
    {
        PhotoLoaded = false;
        _photo.gameObject.SetActive(true);
        var loading = SSingleton<RequestController>.I.GetUserImage(user, loaded =>
        {
            if (this != null)
            {
                _photo.texture = loaded.Image;
                PhotoLoaded = true;
            }
        });
        if (loading != null)
            StartCoroutine(loading);
    }

    public void SetNoUser()
    {
        PhotoLoaded = false;
        _photo.texture = null;
        _photo.gameObject.SetActive(false);
    }
}
