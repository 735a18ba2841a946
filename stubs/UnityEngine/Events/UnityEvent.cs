// Stand-in for UnityEngine.Events' UnityEvent (no engine here): calls its listeners in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>
        /// Calls only listeners added by AddListener; Unity also calls listeners set in the
        /// Inspector, which this stub does not hold.
        /// </summary>
        public void Invoke()
        {
            List<Delegate> calls = PrepareInvoke();
            for (int i = 0; i < calls.Count; i++)
            {
                ((UnityAction)calls[i])();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            List<Delegate> calls = PrepareInvoke();
            for (int i = 0; i < calls.Count; i++)
            {
                ((UnityAction<T0>)calls[i])(arg0);
            }
        }
    }
}
