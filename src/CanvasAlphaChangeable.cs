/*
 * Maps the shared alpha interface onto a CanvasGroup, fading the whole UI subtree under it
 * together.
 */
using UnityEngine;

public class CanvasAlphaChangeable : AlphaChangeable
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    
    public override void SetAlpha(float t)
    {
        canvasGroup.alpha = t;
    }

    public override float GetAlpha()
    {
        return canvasGroup.alpha;
    }
}
