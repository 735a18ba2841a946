// Stand-in for UnityEngine.UI's Selectable (no engine here): holds whether the control is interactable and its animation triggers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public AnimationTriggers animationTriggers
        {
            get { return m_AnimationTriggers; }
            set { m_AnimationTriggers = value; }
        }
    }
}
