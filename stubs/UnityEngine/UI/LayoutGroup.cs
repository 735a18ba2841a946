// Stand-in for UnityEngine.UI's LayoutGroup (no engine here): the base of layout groups; the game uses none of its own members.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
