using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A user's photo in a border: the player's border or a friend's, with a mark when several users
/// stand on the same level.
/// </summary>
public class BorderedAvatar : MonoBehaviour
{
    [SerializeField]
    private RawImage _photo;
    [SerializeField]
    private GameObject _playerBorder;
    [SerializeField]
    private GameObject _friendBorder;
    [SerializeField]
    private GameObject _multipleMark;

    public bool IsMultiple { get; private set; }

    public void SetUser(FBUser user, bool isPlayer, bool isMulti)
    {
        SetMultiple(isPlayer, isMulti);
        var loading = SSingleton<RequestController>.I.GetUserImage(user, loaded =>
        {
            if (this != null)
                _photo.texture = loaded.Image;
        });
        if (loading != null)
            StartCoroutine(loading);
    }

    public virtual void SetMultiple(bool isPlayer = false, bool isMulti = false)
    {
        IsMultiple = isMulti;
        _playerBorder.SetActive(isPlayer);
        _friendBorder.SetActive(!isPlayer);
        _multipleMark.SetActive(isMulti);
    }
}
