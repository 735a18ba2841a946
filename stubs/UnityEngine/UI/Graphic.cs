// Stand-in for UnityEngine.UI's Graphic (no renderer here): holds colour, material and raycast state, builds its quad on request, and lists the enabled graphics for the event system.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        internal static readonly List<Graphic> enabledGraphics = new List<Graphic>();

        private static Material s_DefaultMaterial;

        private Color m_Color = Color.white;

        private Material m_Material;

        private bool m_RaycastTarget = true;

        private bool m_VerticesDirty;

        private bool m_MaterialDirty;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                // The vertices are marked dirty even when the colour is unchanged, while Unity
                // skips an equal colour.
                m_Color = value;
                SetVerticesDirty();
            }
        }

        // With no material of its own a graphic draws with the shared default UI material, as in Unity.
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return s_DefaultMaterial;
            }
            set
            {
                m_Material = value;
                m_MaterialDirty = true;
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetVerticesDirty()
        {
            m_VerticesDirty = true;
        }

        public Rect GetPixelAdjustedRect()
        {
            // Returns the rectangle unchanged, while Unity snaps it to whole pixels on a
            // pixel-perfect canvas.
            return rectTransform.rect;
        }

        // One quad over the rectangle, in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.x, r.y + r.height), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledGraphics.Add(this);
            m_VerticesDirty = true;
            m_MaterialDirty = true;
        }

        protected override void OnDisable()
        {
            enabledGraphics.Remove(this);
            base.OnDisable();
        }
    }
}
