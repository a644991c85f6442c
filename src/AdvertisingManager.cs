/*
 * Wraps the advertising library's rewarded video: it can request a video and wait for it to cache,
 * and it can show one while game audio is muted. A caller first caches, then shows with a
 * callback; when the video finishes, the callback learns whether the user earned the reward and
 * music is restored.
 */
using UnityEngine;
using MelriLor.Advertising;
using System;
using System.Collections;

public class AdvertisingManager : SingletonInstance<AdvertisingManager> {

    public bool VideoAvailable
    {
        get
        {
            Video video = Advertising.GetVideo();

            if(video == null)
            {
                return false;
            }

            // Only a video in the Ready state counts; loading or unavailable ones do not.
            return video.State == Video.AdState.Ready;
        }
    }

    public bool ShouldShowVideoAdvert
    {
        get
        {
            return true;
        }
    }

    private const string PlacementID = "";

    private Action<bool> m_onVideoComplete = null;

    public void CacheVideo(Action<bool> onVideoReady = null)
    {
        Advertising.CacheVideo(string.Empty);

        // The coroutine reports the outcome to the optional callback instead of this method
        // returning it.
        StartCoroutine(CheckVideoStatus(onVideoReady));
    } 

    private IEnumerator CheckVideoStatus(Action<bool> onVideoCacheFinished)
    {
        Video ad = Advertising.GetVideo();

        if (ad == null || ad.State == Video.AdState.Unavailable)
        {
            if (onVideoCacheFinished != null)
            {
                onVideoCacheFinished(false);
            }
            yield break;
        }

        if (ad.State == Video.AdState.Ready)
        {
            if (onVideoCacheFinished != null)
            {
                onVideoCacheFinished(true);
                yield break;
            }
        }

        // Loading is awaited for at most 15 seconds of real time, which time scale does not
        // affect; a video still loading after that is reported as not ready.
        float timeout = Time.realtimeSinceStartup + 15;

        while (ad.State == Video.AdState.Loading && Time.realtimeSinceStartup < timeout)
        {
            yield return null;
        }

        if (ad.State == Video.AdState.Ready)
        {
            if (onVideoCacheFinished != null)
                onVideoCacheFinished(true);
        }
        else
        {
            if (onVideoCacheFinished != null)
                onVideoCacheFinished(false);
        }
    }

    public bool ShowVideo(Action<bool> onVideoComplete = null)
    {
        Video ad = Advertising.GetVideo();

        if (ad != null && ShouldShowVideoAdvert)
        {
            // The handler is attached before Show so the finish event is not missed, and it is
            // detached again if Show fails.
            ad.Finished += OnVideoFinished;

            if (ad.Show())
            {
                MusicManager.Instance.MuteMusic();
                SoundManager.Instance.ClearSounds();

                // Stored only on success; OnVideoFinished passes the reward flag to it.
                m_onVideoComplete = onVideoComplete;

                return true;
            }
            else
            {
                ad.Finished -= OnVideoFinished;
            }
        }

        Debug.Log("Failed to show video");

        return false;
    }

    private void OnVideoFinished(Video ad)
    {
        bool awardUser = false;

        if (ad != null)
        {
            awardUser = ad.AwardUser;

            ad.Finished -= OnVideoFinished;

            ad.Destroy();

            if (m_onVideoComplete != null)
            {
                m_onVideoComplete(awardUser);
            }
        }

        // Music is restored even when no ad object arrives.
        MusicManager.Instance.RestoreMusicSetting();
    }
}
