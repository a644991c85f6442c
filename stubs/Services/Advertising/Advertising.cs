// Stand-in for the ad service: a cached video is ready at once.
using System;
using UnityEngine;

namespace MelriLor.Advertising
{
    public static class Advertising
    {
        private static Video s_video;

        public static event Action VideoReady;

        public static bool CanRequestVideos()
        {
            return true;
        }

        /// <summary>
        /// The cached video, or null while none is cached.
        /// </summary>
        public static Video GetVideo()
        {
            return s_video;
        }

        public static void CacheVideo(string placementId)
        {
            if (s_video == null)
            {
                s_video = new Video();
            }
            s_video.State = Video.AdState.Ready;
            Debug.Log("Advertising: video ready");

            if (VideoReady != null)
            {
                VideoReady();
            }
        }

        internal static void Remove(Video video)
        {
            if (s_video == video)
            {
                s_video = null;
            }
        }
    }
}
