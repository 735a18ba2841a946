/*
 * Applies the shared alpha interface to a UI Image by rebuilding its colour with the same RGB and
 * the new alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAlphaChangeable : AlphaChangeable
{
    [SerializeField]
    private Image image;
    
    public override void SetAlpha(float t)
    {
        image.color = new Color(
            image.color.r, 
            image.color.g, 
            image.color.b,
            t);
    }

    public override float GetAlpha()
    {
        return image.color.a;
    }
}
