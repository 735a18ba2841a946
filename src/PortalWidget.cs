using UnityEngine;

/// <summary>
/// A portal at the left or right end of a map section; an opened portal takes the player to the
/// neighbouring section.
/// </summary>
public class PortalWidget : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _portalRenderer;
    [SerializeField]
    private GameObject _closedView;

    private bool _leftSide;
    private bool _opened;

    public void Set(bool leftSide, Vector2 position, Sprite sprite)
    {
        _leftSide = leftSide;
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        _portalRenderer.sprite = sprite;
    }

    public void SetState(bool opened)
    {
        _opened = opened;
        _closedView.SetActive(!opened);
    }

    /// <summary>
    /// A closed portal ignores clicks.
    /// </summary>
    [UICallback]
    public void OnClick()
    {
        if (!_opened)
            return;

        SoundController.PlaySound(AudioClipName.btn_click);
        SingleScript<MapManager>.I.ShowMapSceneWithReloadByPortal(_leftSide);
    }
}
