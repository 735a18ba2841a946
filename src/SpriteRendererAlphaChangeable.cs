/*
 * Applies the shared alpha interface to one SpriteRenderer, changing only the alpha of its colour.
 */
using UnityEngine;

public class SpriteRendererAlphaChangeable : AlphaChangeable
{
    [SerializeField]
    private SpriteRenderer sprite;
    
    public override void SetAlpha(float t)
    {
        // Color is a struct, so it is copied, edited and assigned back.
        Color color = sprite.color;
        color.a = t;
        sprite.color = color;
    }

    public override float GetAlpha()
    {
        return sprite.color.a;
    }
}
