// Stand-in for UnityEngine.Sprites.DataUtility (no engine here): every sprite fills its whole texture, so outer UVs are the unit rect and there is no padding.
namespace UnityEngine.Sprites
{
    public sealed class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            return new Vector4(0f, 0f, 1f, 1f);
        }

        // The unit rect less the sprite's borders (left, bottom, right, top in pixels).
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            Rect rect = sprite.rect;
            Vector4 border = sprite.border;
            if (rect.width <= 0f || rect.height <= 0f)
            {
                return new Vector4(0f, 0f, 1f, 1f);
            }
            return new Vector4(border.x / rect.width, border.y / rect.height, 1f - border.z / rect.width, 1f - border.w / rect.height);
        }

        public static Vector4 GetPadding(Sprite sprite)
        {
            return Vector4.zero;
        }
    }
}
