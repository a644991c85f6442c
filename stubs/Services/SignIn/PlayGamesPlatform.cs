// Stand-in for the sign-in service (play games platform): the player is never signed in.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform s_instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return s_instance; }
        }

        public static void Activate()
        {
        }

        /// <summary>
        /// Answers false: not signed in.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            Debug.Log("PlayGames: sign-in failed, not signed in");
            callback(false);
        }
    }
}
