// Stand-in for UnityEngine.Events' UnityEventBase (no engine here): the list of listeners an event calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        // A copy, so that a listener that adds or removes listeners does not change the running call.
        protected List<Delegate> PrepareInvoke()
        {
            return new List<Delegate>(m_Calls);
        }
    }
}
