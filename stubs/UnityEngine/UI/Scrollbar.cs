// Stand-in for UnityEngine.UI's Scrollbar (no engine here): holds its position and handle size, each kept within 0..1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField]
        private float m_Value;

        [SerializeField]
        private float m_Size = 0.2f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
