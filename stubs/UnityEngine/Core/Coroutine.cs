// Stand-in for the Unity engine: UnityEngine.Coroutine, a running coroutine and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Custom, Routine, Async }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal CustomYieldInstruction m_Custom;
        internal Coroutine m_Child;
        internal AsyncOperation m_Async;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }
}
