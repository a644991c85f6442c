// Stand-in for the game server's client component: it connects to a server that cannot be reached.
using System;
using MelriLor.Core;
using UnityEngine;

namespace MelriLor.PCubed
{
    public class PCubedManager : MonoBehaviour
    {
        /// <summary>
        /// Raised when the connection becomes ready or stops being ready; with no server it never is.
        /// </summary>
        public event Action<PCubedManager, bool> ReadyStateChanged;

        public void Connect(ConnectionConfig config)
        {
            Debug.Log("PCubed: server not reachable, staying offline");
        }

        public T GetService<T>() where T : class
        {
            return CoreObjectManager.ServiceManager.GetService<T>();
        }
    }
}
