// Stand-in for UnityEngine.UI's Image (no renderer here): holds its sprite, type and aspect setting, and builds a sprite quad on request.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField]
        private Sprite m_Sprite;

        private Sprite m_OverrideSprite;

        private Type m_Type = Type.Simple;

        private bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                // Only the vertices are marked dirty here, while Unity marks the whole graphic
                // dirty when the sprite changes and skips an unchanged sprite.
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set
            {
                m_OverrideSprite = value;
                SetVerticesDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        // The sprite's pixels per unit over its canvas's reference pixels per unit (Unity's 100 for either when missing).
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = 100f;
                Sprite active = overrideSprite;
                if (active != null)
                {
                    spritePixelsPerUnit = active.pixelsPerUnit;
                }
                float referencePixelsPerUnit = 100f;
                Canvas canvas = GetComponentInParent<Canvas>();
                if (canvas != null)
                {
                    referencePixelsPerUnit = canvas.referencePixelsPerUnit;
                }
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        // One quad over the rectangle, mapped to the part of the texture the sprite covers.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // This stub ignores type and preserveAspect and always draws one simple quad, unlike
            // Unity, which slices, tiles, fills or letterboxes by those settings.
            Sprite active = overrideSprite;
            if (active == null || active.texture == null || active.texture.width == 0 || active.texture.height == 0)
            {
                base.OnPopulateMesh(vh);
                return;
            }
            Rect r = GetPixelAdjustedRect();
            Rect s = active.rect;
            float w = active.texture.width;
            float h = active.texture.height;
            Vector4 uv = new Vector4(s.x / w, s.y / h, (s.x + s.width) / w, (s.y + s.height) / h);
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y), color32, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(r.x, r.y + r.height), color32, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color32, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(r.x + r.width, r.y), color32, new Vector2(uv.z, uv.y));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
