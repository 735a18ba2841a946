/*
 * Sets and reads one alpha across a list of SpriteRenderers. The Bake context-menu command fills
 * the list from this object and its children, and Clear empties it.
 */
using System.Linq;
using UnityEngine;

public class AlphaChangeableSpriteRenderers : AlphaChangeable
{
    [SerializeField] 
    private SpriteRenderer[] _spriteRenderers;

    [ContextMenu("Bake")]
    public void Bake()
    {
        // GetComponentsInChildren includes this object's own renderer and, by default, skips
        // inactive children.
        _spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
    }

    [ContextMenu("Clear")]
    public void Clear()
    {
        _spriteRenderers = null;
    }
    
    public override void SetAlpha(float t)
    {
        if (_spriteRenderers == null)
        {
            return;
        }

        foreach (SpriteRenderer spriteRenderer in _spriteRenderers)
        {
            // Null entries are skipped, so renderers destroyed after baking do not break the loop.
            if (spriteRenderer == null)
            {
                continue;
            }
            Color color = spriteRenderer.color;
            color.a = t;
            spriteRenderer.color = color;
        }
    }
    public override float GetAlpha()
    {
        if (_spriteRenderers == null)
        {
            return 0;
        }

        // The alpha reported is that of the first non-null renderer. It is 0 when the list is null
        // or every entry is null.
        SpriteRenderer firstSpriteRenderer = _spriteRenderers.FirstOrDefault(r => r != null);
        if (firstSpriteRenderer != null)
        {
            return firstSpriteRenderer.color.a;
        }

        return 0;
    }
}
