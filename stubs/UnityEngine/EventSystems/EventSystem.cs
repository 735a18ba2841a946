// Stand-in for UnityEngine.EventSystems' EventSystem (no engine here): the selected object, and whether the pointer is over an enabled raycast-target UI graphic.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private GameObject m_CurrentSelected;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        // The mouse pointer (Unity's pointer id -1), tested against the screen rectangles of the
        // enabled graphics that take raycasts; UI canvases here are screen-space, so world corners are pixels.
        public bool IsPointerOverGameObject()
        {
            Vector3 pointer = Input.mousePosition;
            Vector3[] corners = new Vector3[4];
            foreach (Graphic graphic in Graphic.enabledGraphics)
            {
                if (graphic == null || !graphic.raycastTarget || !graphic.isActiveAndEnabled)
                {
                    continue;
                }
                RectTransform rect = graphic.rectTransform;
                if (rect == null)
                {
                    continue;
                }
                rect.GetWorldCorners(corners);
                float xMin = Mathf.Min(corners[0].x, corners[2].x);
                float xMax = Mathf.Max(corners[0].x, corners[2].x);
                float yMin = Mathf.Min(corners[0].y, corners[2].y);
                float yMax = Mathf.Max(corners[0].y, corners[2].y);
                if (xMax > xMin && yMax > yMin && pointer.x >= xMin && pointer.x <= xMax && pointer.y >= yMin && pointer.y <= yMax)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }
    }
}
