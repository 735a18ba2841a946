// Stand-in for UnityEngine.UI's RawImage (no renderer here): holds the texture it shows.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                m_Texture = value;
                SetVerticesDirty();
            }
        }
    }
}
