/*
 * This slides the main screen horizontally between its on-screen x, captured in Awake, and that x
 * plus Distance, easing along Curve over MaxTime. It can also play optional legacy enter and exit
 * clips. m_HideCount lets several callers ask to hide the screen, and it comes back only when each
 * of them has asked it to show again. Content is switched off only after an exit slide has
 * finished.
 */
using MelriLor;
using System;
using UnityEngine;

public class MainScreenAnimation : MonoBehaviour {
    public AnimationCurve Curve;
    public float Distance; // the amount to move left and right
    public float MaxTime;
    public GameObject Content;
    public Animation Animation;
    public string ExitAnimationName;
    public string EnterAnimationName;

    float StartPosition { get; set; } // not serialised, used for runtime processing
    float EndPosition { get; set; }
    float ElapsedTime { get; set; }
    /// <summary>
    /// Counts the outstanding exit requests. Example: two popups open make it 2. The first close
    /// brings it to 1 with no slide, and the second brings it to 0 and slides the screen back.
    /// </summary>
    int m_HideCount;
    float m_OnScreenPosition;
    Action OnAnimationComplete { get; set; }

    void Awake()
    {
        ElapsedTime = -1; // -1 seconds, means not started
        m_OnScreenPosition = transform.localPosition.x;
        m_HideCount = 0;
    }

    void Update()
    {
        if( ElapsedTime >= 0 )
        {
            ElapsedTime += Time.deltaTime;

            var normalize = Mathf.Clamp(ElapsedTime / MaxTime, 0, 1);
            var alpha = Curve.Evaluate(normalize);
            var x = Mathf.Lerp(StartPosition, EndPosition, alpha);
            var p = transform.localPosition;
            p.x = x;
            transform.localPosition = p;

            if( ElapsedTime >= MaxTime )
            {
                // Resets to idle before running the callback, so the callback is free to start a
                // new slide.
                ElapsedTime = -1;
                if( OnAnimationComplete != null )
                	OnAnimationComplete();
            }
        }
    }

    public void PlayEnterAnimation()
    {
        // Keeps the count from going below zero when enter is called without a matching exit.
        if (m_HideCount > 0)
        {
            m_HideCount--;
        }

        if (m_HideCount == 0)
        {
            StartPosition = transform.localPosition.x;
            EndPosition = m_OnScreenPosition;
            // A slide already running is redirected from where it stands, over the full time.
            ElapsedTime = 0;

            Content.SetActive( true );
            // Clears any deactivate callback left from an interrupted exit slide, so Content is
            // not hidden when the enter slide finishes.
            OnAnimationComplete = null;

            if (Animation != null && !string.IsNullOrEmpty(EnterAnimationName))
            {
                Animation.Play(EnterAnimationName);
            }
        }
    }

    public void PlayExitAnimation()
    {
        m_HideCount++;
        if (m_HideCount > 0)
        {
            StartPosition = transform.localPosition.x;
            // Every exit request restarts the slide from the current x, even when the screen is
            // already hidden.
            EndPosition = m_OnScreenPosition + Distance;
            ElapsedTime = 0;

            Content.SetActive(true);
            // Content is hidden only when the exit slide completes, unless an enter call replaces
            // this callback first.
            OnAnimationComplete = () => {
                Content.SetActive(false);
            };

            if (Animation != null && !string.IsNullOrEmpty(ExitAnimationName))
            {
                Animation.Play(ExitAnimationName);
            }
        }
    }
}
