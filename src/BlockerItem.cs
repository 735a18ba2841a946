using UnityEngine;

/// <summary>
/// The lock standing on the path before the first level of a blocked world. It opens the blocker
/// window once the player has reached it.
/// </summary>
public class BlockerItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _lockedView;
    [SerializeField]
    private Animator _animator;

    public int LockedLevel { get; private set; }
    public LevelItem BlockedLevelItem { get; set; }
    public bool IsLocked { get; private set; }

    /// <summary>
    /// The player has reached a locked blocker when the level before it is done.
    /// </summary>
    public bool CanBeOpened
    {
        get { return IsLocked && PlayerProfile.GetLevelState(LockedLevel - 1) == LevelState.Done; }
    }

    public void Bind(int lockedLevel)
    {
        LockedLevel = lockedLevel;
    }

    public void SetLock(bool value, bool animate = false)
    {
        IsLocked = value;
        _lockedView.SetActive(value);
        if (animate && !value)
            _animator.SetTrigger("Unlock");
    }

    [UICallback]
    public void OnClick()
    {
        if (!CanBeOpened)
            return;

        SoundController.PlaySound(AudioClipName.btn_click);
        NSSingleton<BlockerController>.I.SelectBlocker(this);
        SSingleton<WindowController>.I.OpenWindow(PopupType.BlockerWindow, null, 0.1f);
    }
}
