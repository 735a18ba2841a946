// Stand-in for UnityEngine.UI's ScrollRect (no engine here): holds its content, scroll position and velocity; nothing is dragged here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        private float m_HorizontalNormalizedPosition;

        private float m_VerticalNormalizedPosition;

        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(m_HorizontalNormalizedPosition, m_VerticalNormalizedPosition); }
            set
            {
                // This stub only stores the values and never moves the content, unlike Unity,
                // which positions the content to match.
                m_HorizontalNormalizedPosition = value.x;
                m_VerticalNormalizedPosition = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
