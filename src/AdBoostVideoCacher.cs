/*
 * Keeps a rewarded video cached for the ad boost and retries with a growing delay when caching
 * fails. PreCacheVideo is started on Start, on regaining focus and whenever the multiplier drops
 * back to 1. m_caching makes overlapping runs exit early until OnVideoReady clears it, and
 * OnVideoReady then bumps or resets m_attempts and broadcasts success through OnVideoReadyEvent.
 */
using MelriLor.Advertising;
using System;
using System.Collections;
using UnityEngine;

public class AdBoostVideoCacher : MonoBehaviour
{
    /// <summary>
    /// Raised only after a successful cache, always with true.
    /// </summary>
    public static Action<bool> OnVideoReadyEvent;

    private bool m_caching;
    private int m_attempts;

    private void Start()
    {
        AdBoostManager.Instance.onMultiplierChanged += OnMultiplierChanged;
        StartCoroutine(PreCacheVideo());
    }

    private void OnApplicationFocus(bool focused)
    {
        if(focused && SingletonInstance<AdvertisingManager>.Instance != null)
        {
            m_attempts = 0;
            // Regaining focus resets the backoff so caching retries at once, unless a run is already
            // under way.
            StartCoroutine(PreCacheVideo());
        }
    }

    private void OnMultiplierChanged()
    {
        if (AdBoostManager.Instance.CurrentMultiplier == 1)
        {
            StartCoroutine(PreCacheVideo());
        }
    }

    private IEnumerator PreCacheVideo()
    {
        if (m_caching)
        {
            yield break;
        }
        m_caching = true;
        // The delay grows linearly with failed attempts, e.g. after 2 failures the wait is 60
        // seconds, and with 0 attempts there is no delay.
        yield return new WaitForSeconds(m_attempts * 30f);

        while (Advertising.CanRequestVideos() == false)
        {
            yield return new WaitForSeconds(5f);
        }

        // When a video is already available nothing is requested and the flag is cleared here,
        // because OnVideoReady will not run for this pass.
        if(Advertising.GetVideo() == null)
        {
            SingletonInstance<AdvertisingManager>.Instance.CacheVideo(OnVideoReady);
        }
        else
        {
            m_caching = false;
        }
    }

    private void OnVideoReady(bool ready)
    {
        m_caching = false;

        if(!ready)
        {
            //Retry
            m_attempts++;
            StartCoroutine(PreCacheVideo());
        }
        else
        {
            m_attempts = 0;
            if(OnVideoReadyEvent != null)
            { 
                OnVideoReadyEvent(ready);
            }
        }
    }
}
