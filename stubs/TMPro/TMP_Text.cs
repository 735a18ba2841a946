// Stand-in for TextMesh Pro's TMP_Text (no renderer here): holds the text, font, size, gradient and the text's own material.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic, ITextable
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected TextMeshProFont m_fontAsset;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected VertexGradient m_fontColorGradient;

        protected Material m_fontMaterial;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                m_text = value;
                SetVerticesDirty();
            }
        }

        public TextMeshProFont font
        {
            get { return m_fontAsset; }
            set
            {
                m_fontAsset = value;
                SetVerticesDirty();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                m_fontSize = value;
                SetVerticesDirty();
            }
        }

        public VertexGradient colorGradient
        {
            get { return m_fontColorGradient; }
            set
            {
                m_fontColorGradient = value;
                SetVerticesDirty();
            }
        }

        // Made on first use, so that changing it changes this text only.
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                {
                    // Starts from a bare shader with no property values, while TextMesh Pro copies
                    // the font's shared material, so the font's atlas and settings are not carried
                    // over.
                    m_fontMaterial = new Material(Shader.Find("TMPro/Distance Field"));
                }
                return m_fontMaterial;
            }
        }
    }
}
