using UnityEngine;

public static class UnityExtensions
{
    /// <summary>
    /// Destroys obj after delay seconds (0: at the end of this frame).
    /// </summary>
    public static void Destroy(this Object obj, float delay)
    {
        Object.Destroy(obj, delay);
    }

    /// <summary>
    /// A sprite showing the whole texture, pivot given in fractions of its size.
    /// </summary>
    public static Sprite ToSprite(Texture2D texture, Vector2 pivot)
    {
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), pivot);
    }
}
