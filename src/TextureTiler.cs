/*
 * After the base SpriteTiler setup, sets the renderer material's main texture to the assigned
 * texture.
 */
using UnityEngine;

public class TextureTiler : SpriteTiler
{
    [SerializeField] private Texture2D _texture;

    protected override void Awake()
    {
        base.Awake();
        _renderer.material.SetTexture("_MainTex", _texture);
    }
}
