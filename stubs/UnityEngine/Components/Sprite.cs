// Stand-in for UnityEngine's Sprite (no renderer here): a rectangle of a texture, with its pivot and border.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private Vector4 _border;
        private float _pixelsPerUnit = 100f;

        /// <summary>
        /// A blank sprite: no texture and an empty rect.
        /// </summary>
        public Sprite()
        {
        }

        /// <summary>
        /// A sprite showing rect (in pixels) of texture; pivot is given as a fraction of rect's size.
        /// A rect that does not lie inside the texture gives no sprite, as in Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0f || rect.y < 0f || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create sprite: the rect lies outside the texture");
                return null;
            }
            Sprite sprite = new Sprite();
            sprite._texture = texture;
            sprite._rect = rect;
            sprite._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite._pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        /// <summary>
        /// The sprite's place in its texture, in pixels.
        /// </summary>
        public Rect rect
        {
            get { return _rect; }
        }

        /// <summary>
        /// In pixels from the rect's bottom-left corner.
        /// </summary>
        public Vector2 pivot
        {
            get { return _pivot; }
        }

        /// <summary>
        /// Left, bottom, right and top border widths in pixels.
        /// </summary>
        public Vector4 border
        {
            get { return _border; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
        }

        /// <summary>
        /// The texture coordinates of the sprite's four corners (top-left, top-right, bottom-left,
        /// bottom-right); the whole texture when there is no texture to place the rect in.
        /// </summary>
        public Vector2[] uv
        {
            get
            {
                float xMin = 0f;
                float yMin = 0f;
                float xMax = 1f;
                float yMax = 1f;
                if (_texture != null && _texture.width > 0 && _texture.height > 0)
                {
                    xMin = _rect.x / _texture.width;
                    yMin = _rect.y / _texture.height;
                    xMax = (_rect.x + _rect.width) / _texture.width;
                    yMax = (_rect.y + _rect.height) / _texture.height;
                }
                return new Vector2[]
                {
                    new Vector2(xMin, yMax),
                    new Vector2(xMax, yMax),
                    new Vector2(xMin, yMin),
                    new Vector2(xMax, yMin)
                };
            }
        }
    }
}
