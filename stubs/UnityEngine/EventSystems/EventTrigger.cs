// Stand-in for UnityEngine.EventSystems' EventTrigger (no engine here): the game only holds a reference to one and uses none of its members.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
