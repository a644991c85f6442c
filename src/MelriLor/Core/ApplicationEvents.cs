using System;
using UnityEngine;
using MelriLor.Core.Storage;

namespace MelriLor.Core
{
    /// <summary>
    /// Hidden object that receives the engine's application messages for the framework: a pause
    /// or quit flushes the storage, and network changes are noticed each frame. It is created on
    /// the storage's first use and kept across scene loads; what the framework holds in memory
    /// goes with it, so the next use reads PlayerPrefs afresh, as on a new start.
    /// </summary>
    public class ApplicationEvents : MonoBehaviour
    {
        public static event Action<bool> ApplicationPaused;

        private static ApplicationEvents s_instance;

        private NetworkState.State m_networkState;

        internal static void Create()
        {
            if (s_instance == null)
            {
                var host = new GameObject("ApplicationEvents");
                DontDestroyOnLoad(host);
                s_instance = host.AddComponent<ApplicationEvents>();
            }
        }

        private void Awake()
        {
            m_networkState = NetworkState.CurrentState;
        }

        private void Update()
        {
            NetworkState.State state = NetworkState.CurrentState;
            if (state != m_networkState)
            {
                m_networkState = state;
                NetworkState.RaiseChanged(state);
            }
        }

        private void OnApplicationPause(bool paused)
        {
            if (ApplicationPaused != null)
            {
                ApplicationPaused(paused);
            }
            if (paused)
            {
                KeyValueStorage.Flush();
            }
        }

        private void OnApplicationQuit()
        {
            KeyValueStorage.Flush();
        }

        private void OnDestroy()
        {
            ApplicationPaused = null;
            NetworkState.Reset();
            KeyValueStorage.Unload();
        }
    }
}
