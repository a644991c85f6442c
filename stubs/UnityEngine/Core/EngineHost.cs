// Stand-in for the Unity engine: the host's handle on the engine loop (scenes, frames, input, focus, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameStep = 0.05f;

        internal static bool s_QuitRequested;

        public static bool QuitRequested => s_QuitRequested;

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.s_Builders[name] = build;
        }

        public static void LoadScene(string name) => SceneManager.Load(name, LoadSceneMode.Single);

        public static void RunFrame()
        {
            // Time advances by the fixed FrameStep each frame, and so does realtime, whereas Unity
            // measures deltaTime and realtimeSinceStartup from the wall clock.
            Time.s_FrameCount++;
            Time.s_DeltaTime = FrameStep * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_UnscaledTime += FrameStep;
            Time.s_Realtime += FrameStep;
            Input.NextFrame();
            SceneManager.ProcessRequests();

            Component[] live = Lifecycle.s_Components.ToArray();
            foreach (Component c in live)
                if (!c.m_Started && c.m_EnabledState && !c.m_Destroyed)
                {
                    c.m_Started = true;
                    MethodInfo start = FrameMessage(c, Messages.StartMessage);
                    if (start != null && Messages.Invoke(c, start, null) is IEnumerator routine && c is MonoBehaviour mb)
                        CoroutineRunner.Start(mb, routine, null);
                }

            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-9)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    Broadcast(live, Messages.FixedUpdateMessage);
                    CoroutineRunner.Run(Coroutine.Wait.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            Broadcast(live, Messages.UpdateMessage);
            CoroutineRunner.Run(Coroutine.Wait.NextFrame);
            Invoker.Run();
            Broadcast(live, Messages.LateUpdateMessage);
            CoroutineRunner.Run(Coroutine.Wait.EndOfFrame);
            Lifecycle.ProcessDestroys();
            Lifecycle.Compact();
        }

        // Update-type messages go to started components that are active and enabled.
        static void Broadcast(Component[] live, int message)
        {
            foreach (Component c in live)
                if (c.m_Started && c.m_EnabledState && !c.m_Destroyed)
                {
                    MethodInfo m = FrameMessage(c, message);
                    if (m != null)
                        Messages.Invoke(c, m, null);
                }
        }

        static MethodInfo FrameMessage(Component c, int message)
        {
            if (c.m_FrameMessages == null)
                c.m_FrameMessages = Messages.FrameMessages(c.GetType());
            return c.m_FrameMessages[message];
        }

        public static void RunSeconds(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - 1e-6;
            while (Time.s_UnscaledTime < end)
                RunFrame();
        }

        public static void PressKey(KeyCode key) => Input.s_Pending.Add(key);

        public static void QueueTouches(params Touch[][] framesOfTouches)
        {
            foreach (Touch[] frame in framesOfTouches)
                Input.s_TouchQueue.Enqueue(frame ?? new Touch[0]);
        }

        public static void SetFocus(bool focus)
        {
            SendToAll("OnApplicationFocus", focus);
            SendToAll("OnApplicationPause", !focus);
        }

        public static void Quit()
        {
            // As on a device, the app loses focus and pauses before it quits.
            SetFocus(false);
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void SendToAll(string message, object arg)
        {
            foreach (Component c in Lifecycle.s_Components.ToArray())
                if (!c.m_Destroyed && c is MonoBehaviour && c.m_GameObject.activeInHierarchy)
                    Messages.Send(c, message, arg);
        }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in Lifecycle.LiveObjects())
                    if (go.m_Transform.m_Parent == null)
                        roots.Add(go);
                return roots;
            }
        }

        public static GameObject Find(string nameOrPath)
        {
            foreach (GameObject go in Lifecycle.FindByNameOrPath(nameOrPath))
                return go;
            return null;
        }

        public static void Reset()
        {
            Lifecycle.Clear();
            CoroutineRunner.Clear();
            Invoker.Clear();
            SceneManager.Clear();
            Input.Clear();
            Time.Reset();
            FrameStep = 0.05f;
            s_QuitRequested = false;
            Application.Reset();
            PlayerPrefs.Reload();
        }
    }
}
