/*
 * Drives a decorative scrollbar every frame, including in edit mode. It shifts a RectTransform
 * horizontally and rotates a handle based on the scrollbar value, holds the bar size at 0.01, and
 * can pin the value to 1 permanently or for a single frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ScrollerHelper : MonoBehaviour
{

    [SerializeField]
    private Scrollbar _scrollbar;

    [SerializeField]
    private RectTransform _handle;

    [SerializeField]
    private RectTransform _rect;

    [SerializeField]
    private Vector2 _xOffset = Vector2.zero;
    [SerializeField]
    private Vector2 _rotation = Vector2.zero;
    public bool ForceSet1;
    public bool ForceSet1OneShot;


    void OnEnable()
    {
        LateUpdate();
    }

    public void LateUpdate()
    {
        float value = _scrollbar.value;

        var pow = value <= 0.5f ? Mathf.Lerp(_xOffset.x, _xOffset.y, value) : Mathf.Lerp(_xOffset.y, _xOffset.x, value);
        _rect.anchoredPosition = new Vector2(pow, _rect.anchoredPosition.y);

        float rotation = value <= 0.5f ? Mathf.Lerp(_rotation.x, _rotation.y, value) : Mathf.Lerp(_rotation.y, _rotation.x, value);
        // Rotation is negated below 0.5, so value 0 gives -_rotation.x and value 1 gives
        // _rotation.x.
        rotation *= value >= 0.5f ? 1: -1;
        _handle.localRotation = Quaternion.Euler(0, 0, rotation);
        _scrollbar.size = 0.01f;
        if(ForceSet1 || ForceSet1OneShot)
        {
            _scrollbar.value = 1;
            ForceSet1OneShot = false;
        }
    }

}
