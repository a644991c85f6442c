// Stand-in for the Unity engine: UnityEventBase, the listener list behind every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners only (no persistent calls exist here).
        [SerializeField]
        private List<Delegate> m_Calls = new List<Delegate>();

        private List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());

        protected void AddCall(Delegate call)
        {
            Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public int GetPersistentEventCount() => 0;

        // A copy, so that a listener may add or remove listeners while the event runs.
        protected Delegate[] GetCalls() => Calls.ToArray();
    }
}
