// Stand-in for UnityEngine.Events' UnityAction delegates (no engine here): the listener shapes of UnityEvent.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
