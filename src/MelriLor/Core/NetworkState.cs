/*
 * Reports internet reachability as a State and holds a change event; RaiseChanged passes a state
 * to every subscriber, and Reset drops them all.
 */
using System;
using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// Follows the engine's internet reachability; NetworkStateChanged is raised from the frame
    /// loop when it changes.
    /// </summary>
    public static class NetworkState
    {
        public enum State
        {
            Unknown,
            Offline,
            Online
        }

        public static event Action<State> NetworkStateChanged;

        public static State CurrentState
        {
            get
            {
                // Only Offline or Online comes back, since any reachable network counts as Online;
                // Unknown is never returned here.
                return UnityEngine.Application.internetReachability == NetworkReachability.NotReachable ? State.Offline : State.Online;
            }
        }

        internal static void RaiseChanged(State state)
        {
            // Checks for subscribers first, because invoking a null event throws.
            if (NetworkStateChanged != null)
            {
                NetworkStateChanged(state);
            }
        }

        internal static void Reset()
        {
            NetworkStateChanged = null;
        }
    }
}
