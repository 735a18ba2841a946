/*
 * Map avatar that, on top of the base multiple-user state, swaps its mark sprite between the
 * player's look and a friend's look.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapPlayer : BorderedAvatar
{
    #region Fields

    [SerializeField] private Image _markImage;
    [SerializeField] private Sprite _playerMark;
    [SerializeField] private Sprite _friendMark;

    #endregion

    #region Methods

    public override void SetMultiple(bool isPlayer = false, bool isMulti = false)
    {
        base.SetMultiple(isPlayer, isMulti);
        _markImage.sprite = isPlayer ? _playerMark : _friendMark;
    }

    #endregion
}
