/*
 * This slides its children horizontally as a row of screens, one screen at a time. Next and
 * Previous call StartAnimation, which turns on the incoming child, plays a direction clip and
 * blocks input. Update then moves the container along Curve over MaxTime. When the slide ends,
 * EndAnimation raises OnAnimationComplete and unblocks input two frames later. SwapScreens hides
 * the outgoing child, and ResetPosition returns to the first child at the starting x.
 */
using MelriLor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(StaticLinearLayout))]
public class ItemScrollAnimation : MonoBehaviour
{
	public float MaxTime;
	public AnimationCurve Curve;
	public Animation ScreenAnimation;
    public UnityEvent OnAnimationComplete;

    /// <summary>
    /// Index of the child screen now in view. The CanScroll properties keep it within 0 to
    /// childCount-1.
    /// </summary>
    public int CurrentIndex { get; private set; }
    public bool CanScrollNext { get { return CurrentIndex < transform.childCount-1; } }
    public bool CanScrollPrevious { get { return CurrentIndex > 0; } }

    /// <summary>
    /// Captured on the first slide, so ResetPosition does nothing until a slide has started at
    /// least once.
    /// </summary>
    float? OriginalPosition { get; set; }
    /// <summary>
    /// A value of -1 means idle. Next and Previous are ignored while it is 0 or more, so a slide
    /// cannot be interrupted.
    /// </summary>
    float ElapsedTime { get; set; }
    float StartPosition { get; set; }
    float EndPosition { get; set; }
    int PreviousIndex { get; set; }

    void Awake()
    {
        ElapsedTime = -1;
        OriginalPosition = null;
    }

    public void Next()
    {
        if( ElapsedTime < 0 && CanScrollNext )
        {
            StartAnimation(CurrentIndex + 1);
        }
    }

    public void Previous()
    {
        if( ElapsedTime < 0 && CanScrollPrevious )
        {
            StartAnimation(CurrentIndex - 1);
        }
    }

    public void ResetPosition()
    {
        if( OriginalPosition.HasValue )
        {
            var p = transform.localPosition;
            p.x = OriginalPosition.Value;
            transform.localPosition = p;
            ElapsedTime = -1;

            PreviousIndex = 0;
            CurrentIndex = 0;

            // Only child 0 stays active after a reset.
            for( int i = 0; i < transform.childCount; i++ )
            {
                var showScreen = i == CurrentIndex;
                transform.GetChild(i).gameObject.SetActive(showScreen);
            }
        }
    }

    void StartAnimation(int newIndex)
    {
        if( !OriginalPosition.HasValue )
        {
            OriginalPosition = transform.localPosition.x;
        }

        var prev = transform.GetChild(CurrentIndex);
        var next = transform.GetChild(newIndex);

        ElapsedTime = 0;
        StartPosition = transform.localPosition.x;
        // Moves the container by the offset between the two children, so the incoming child lands
        // where the outgoing one was. Example: with prev at x 0 and next at x 800, a start of 0
        // gives an end of -800.
        EndPosition = StartPosition + prev.localPosition.x - next.localPosition.x;

        PreviousIndex = CurrentIndex;
        CurrentIndex = newIndex;

        // The direction of travel picks the clip. Stopping the clip first restarts it from the
        // beginning if it is already playing.
        if (PreviousIndex > CurrentIndex)
        {
            ScreenAnimation.Stop("screen_left_to_right");
            ScreenAnimation.Play("screen_left_to_right");
        }
        else if (CurrentIndex > PreviousIndex)
        {
            ScreenAnimation.Stop("screen_right_to_left");
            ScreenAnimation.Play("screen_right_to_left");
        }

        // The incoming screen must be visible during the slide; SwapScreens hides the outgoing one
        // later.
        next.gameObject.SetActive(true);

        // Input stays blocked for the whole slide. ReenableInput releases it after the slide
        // finishes.
        ClickerGameController.Instance._clickerUIController.BlockInput();
    }

    void EndAnimation()
    {
        OnAnimationComplete.Invoke();
        ElapsedTime = -1;
        StartCoroutine(ReenableInput());
    }

    IEnumerator ReenableInput()
    {
        // Waits two frame ends before unblocking, so input from the final frames of the slide is
        // not processed.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
		ClickerGameController.Instance._clickerUIController.UnblockInput();
	}

    /// <summary>
    /// Uses the indices from the last StartAnimation. Nothing in this class calls it, so it must be
    /// triggered from outside.
    /// </summary>
    public void SwapScreens()
    {
        var prev = transform.GetChild(PreviousIndex);
        var next = transform.GetChild(CurrentIndex);

        prev.gameObject.SetActive(false);
        next.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if( ElapsedTime >= 0 )
        {
            ElapsedTime += Time.deltaTime;

            // The clamp makes the last frame land exactly on EndPosition, even when ElapsedTime
            // overshoots MaxTime.
            var normalize = Mathf.Clamp(ElapsedTime / MaxTime, 0, 1);
            var alpha = Curve.Evaluate(normalize);
            var p = transform.localPosition;
            p.x = Mathf.Lerp(StartPosition, EndPosition, alpha);
            transform.localPosition = p;
            if ( ElapsedTime >= MaxTime )
            {
                EndAnimation();
            }
        }
    }
}
