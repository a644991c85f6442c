// Stand-in for the Unity engine: runs coroutines (steps them and decides when each resumes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_All.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    more = false;
                }
                if (c.m_Done)
                    return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object y = c.m_Routine.Current;
                c.m_Custom = null;
                c.m_Child = null;
                c.m_Async = null;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.m_Wait = Coroutine.Wait.Seconds;
                        c.m_WaitUntil = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_Wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        c.m_Wait = Coroutine.Wait.FixedUpdate;
                        return;
                    case Coroutine child:
                        if (child.m_Done)
                            continue;
                        WaitFor(c, child);
                        return;
                    case CustomYieldInstruction custom:
                        // As in the engine, it is first asked after Update, never at the yield.
                        c.m_Wait = Coroutine.Wait.Custom;
                        c.m_Custom = custom;
                        return;
                    case IEnumerator nested:
                        Coroutine sub = Start(c.m_Owner, nested, null);
                        if (sub == null || sub.m_Done)
                            continue;
                        WaitFor(c, sub);
                        return;
                    case AsyncOperation op:
                        if (op.isDone)
                            continue;
                        c.m_Wait = Coroutine.Wait.Async;
                        c.m_Async = op;
                        return;
                    default:
                        c.m_Wait = Coroutine.Wait.NextFrame;
                        c.m_WaitFrame = Time.frameCount;
                        return;
                }
            }
        }

        static void WaitFor(Coroutine c, Coroutine child)
        {
            c.m_Wait = Coroutine.Wait.Routine;
            c.m_Child = child;
            if (child.m_Waiters == null)
                child.m_Waiters = new List<Coroutine>();
            child.m_Waiters.Add(c);
        }

        static bool KeepWaiting(Coroutine c, CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e, c.m_Owner);
                Stop(c);
                return true;
            }
        }

        // A finished coroutine resumes the ones waiting for it at once.
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            if (c.m_Waiters == null)
                return;
            foreach (Coroutine w in c.m_Waiters)
                if (!w.m_Done && w.m_Child == c)
                    Step(w);
            c.m_Waiters = null;
        }

        // Resumes the coroutines that are due in this phase of the frame.
        internal static void Run(Coroutine.Wait phase)
        {
            if (s_All.Count == 0)
                return;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || !Due(c, phase))
                    continue;
                Step(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        static bool Due(Coroutine c, Coroutine.Wait phase)
        {
            if (phase == Coroutine.Wait.EndOfFrame || phase == Coroutine.Wait.FixedUpdate)
                return c.m_Wait == phase;
            switch (c.m_Wait)
            {
                case Coroutine.Wait.NextFrame: return Time.frameCount > c.m_WaitFrame;
                case Coroutine.Wait.Seconds: return Time.s_Time >= c.m_WaitUntil - 1e-9;
                case Coroutine.Wait.Custom: return !KeepWaiting(c, c.m_Custom);
                case Coroutine.Wait.Routine: return c.m_Child.m_Done;
                case Coroutine.Wait.Async: return c.m_Async.isDone;
                default: return false;
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null)
                c.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner)
                routine.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_All)
                if (c.m_Owner == owner && c.m_Routine == routine)
                    c.m_Done = true;
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_All)
                if (c.m_Owner == owner && c.m_MethodName == methodName)
                    c.m_Done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All)
                if (c.m_Owner == owner)
                    c.m_Done = true;
        }

        internal static void StopAllOn(GameObject go)
        {
            foreach (Coroutine c in s_All)
                if (c.m_Owner.m_GameObject == go)
                    c.m_Done = true;
        }

        internal static void Clear() => s_All.Clear();
    }
}
