// Stand-in for the Unity engine: MonoBehaviour.Invoke / InvokeRepeating calls that are due.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invoker
    {
        sealed class Call
        {
            internal MonoBehaviour m_Owner;
            internal string m_Method;
            internal double m_Time;
            internal float m_Repeat;
            internal bool m_Cancelled;
        }

        static readonly List<Call> s_Calls = new List<Call>();

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            s_Calls.Add(new Call { m_Owner = owner, m_Method = methodName, m_Time = Time.s_Time + time, m_Repeat = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Call c in s_Calls)
                if (c.m_Owner == (object)owner && (methodName == null || c.m_Method == methodName))
                    c.m_Cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (Call c in s_Calls)
                if (!c.m_Cancelled && c.m_Owner == (object)owner && (methodName == null || c.m_Method == methodName))
                    return true;
            return false;
        }

        internal static void Run()
        {
            if (s_Calls.Count == 0)
                return;
            foreach (Call c in s_Calls.ToArray())
            {
                if (c.m_Cancelled || c.m_Time > Time.s_Time + 1e-9)
                    continue;
                if (c.m_Owner.m_Destroyed)
                {
                    c.m_Cancelled = true;
                    continue;
                }
                if (c.m_Repeat > 0f)
                    c.m_Time += c.m_Repeat;
                else
                    c.m_Cancelled = true;
                if (Messages.Has(c.m_Owner.GetType(), c.m_Method))
                    Messages.Call(c.m_Owner, c.m_Method, null, true);
                else
                    Debug.LogError("Trying to Invoke method: " + c.m_Owner.GetType().Name + "." + c.m_Method + " couldn't be called.");
            }
            s_Calls.RemoveAll(c => c.m_Cancelled);
        }

        internal static void Clear() => s_Calls.Clear();
    }
}
