// Stand-in for UnityEngine.UI's AnimationTriggers (no engine here): the animator trigger names a selectable uses.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public class AnimationTriggers
    {
        [SerializeField]
        private string m_PressedTrigger = "Pressed";

        public string pressedTrigger
        {
            get { return m_PressedTrigger; }
            set { m_PressedTrigger = value; }
        }
    }
}
