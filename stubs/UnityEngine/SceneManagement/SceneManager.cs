// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (runs the scene builders the host registered).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        sealed class Request
        {
            internal string m_Name;
            internal LoadSceneMode m_Mode;
            internal AsyncOperation m_Operation;
        }

        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<Request> s_Requests = new List<Request>();
        static Scene s_Active;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        // The engine finishes a scene load on the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            Request r = new Request { m_Name = sceneName, m_Mode = mode, m_Operation = new AsyncOperation() };
            s_Requests.Add(r);
            return r.m_Operation;
        }

        // Frame start: loads the requested scenes whose activation is allowed.
        internal static void ProcessRequests()
        {
            if (s_Requests.Count == 0)
                return;
            foreach (Request r in s_Requests.ToArray())
            {
                // A held-back request does not hold up the ones after it, unlike Unity, where an
                // operation waiting on allowSceneActivation blocks the async operations queued
                // behind it.
                if (!r.m_Operation.allowSceneActivation)
                {
                    r.m_Operation.m_Progress = 0.9f;
                    continue;
                }
                s_Requests.Remove(r);
                Messages.Guard(() => Load(r.m_Name, r.m_Mode));
                r.m_Operation.Complete();
            }
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                Lifecycle.DestroyRoots(true);
            Scene scene = new Scene { m_Name = sceneName };
            if (mode == LoadSceneMode.Single || !s_Active.isLoaded)
            {
                s_Active = scene;
                Time.s_LevelLoadTime = Time.s_Time;
            }
            Lifecycle.BuildScene(s_Builders[sceneName]);
        }

        internal static void Clear()
        {
            s_Builders.Clear();
            s_Requests.Clear();
            s_Active = default(Scene);
        }
    }
}
