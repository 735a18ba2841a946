// Stand-in for UnityEngine.EventSystems' event data classes (no engine here): the game takes them only as handler parameters and reads none of their members.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public class AxisEventData : BaseEventData
    {
    }
}
