// Stand-in for the game server's remote config service: every request answers "failed".
using System;
using UnityEngine;

namespace MelriLor.PCubed.Services
{
    public class RemoteConfigService
    {
        public int AppVersionForConfigs { get; set; }

        public bool ConfigLoadedFromServer
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing was loaded from the server, so there is no resource.
        /// </summary>
        public RemoteConfigResource GetResource(string name)
        {
            return null;
        }

        /// <summary>
        /// Returns a complete, unsuccessful operation; the callback hears "failed" on the next frame,
        /// as a real answer would come after the request.
        /// </summary>
        public AsyncPCubedOperation<bool> RequestLatestConfig(bool force, Action<bool> onComplete = null)
        {
            Debug.Log("PCubed: remote config request failed, server not reachable");
            if (onComplete != null)
            {
                DeferredCallbacks.NextFrame(() => onComplete(false));
            }
            return new AsyncPCubedOperation<bool>(true, false);
        }
    }
}
