// Stand-in for a video ad: it plays through at once and awards the user.
using System;
using UnityEngine;

namespace MelriLor.Advertising
{
    public class Video
    {
        public enum AdState
        {
            Unavailable,
            Loading,
            Ready,
            Showing,
        }

        public AdState State { get; internal set; }

        public bool AwardUser { get; private set; }

        public event Action<Video> Finished;

        /// <summary>
        /// Starts the video if it is ready; it finishes on the next frame, after the caller has
        /// returned, as a real video ends after it was shown.
        /// </summary>
        public bool Show()
        {
            if (State != AdState.Ready)
            {
                return false;
            }

            State = AdState.Showing;
            Debug.Log("Advertising: showing video");
            DeferredCallbacks.NextFrame(Finish);
            return true;
        }

        public void Destroy()
        {
            State = AdState.Unavailable;
            Advertising.Remove(this);
        }

        private void Finish()
        {
            AwardUser = true;
            State = AdState.Unavailable;
            Debug.Log("Advertising: video finished, user awarded");

            if (Finished != null)
            {
                Finished(this);
            }
        }
    }
}
