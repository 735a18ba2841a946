using UnityEngine;

/// <summary>
/// Repeats the renderer's texture across the object: the tiling follows the object's scale, so a
/// stretched strip shows more copies instead of a stretched one.
/// </summary>
public class SpriteTiler : MonoBehaviour
{
    protected Renderer _renderer;

    protected virtual void Awake()
    {
        _renderer = GetComponent<Renderer>();
        Vector3 scale = transform.lossyScale;
        _renderer.material.SetVector("_MainTex_ST", new Vector4(scale.x, scale.y, 0f, 0f));
    }
}
