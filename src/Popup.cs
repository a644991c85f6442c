/*
 * This opens, reopens and closes a popup by playing an Animator state or a legacy Animation clip.
 * Input is blocked at the start of each transition and unblocked in the matching Complete method,
 * which is called directly when there is no animation or after the clip's length for legacy clips.
 * On the Animator path nothing here schedules completion, so input stays blocked until the
 * Complete method is called from elsewhere. A first open hides the main screen and a close shows
 * it again, keeping MainScreenAnimation's hide count balanced.
 */
using MelriLor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Popup : MonoBehaviour, ITransitionAnimationHandler {
    public Animator     Animator;
    public Animation    Animation;
    public string	    OnEnterAnimation;
    public string	    OnExitAnimation;
    public string		OnReopenAnimation;

    public System.Action OnEnterAnimationStart;
    public System.Action OnEnterAnimationEnd;
    public System.Action OnExitAnimationStart;
    public System.Action OnExitAnimationEnd;
    public System.Action OnReopenAnimationStart;
    public System.Action OnReopenAnimationEnd;

    /// <summary>
    /// When set, each first open and each close also makes one exit or enter call on
    /// MainScreenAnimation.
    /// </summary>
    public bool HideMainScreen = true;

	public PopupManager PopupManager { get; private set; }
    /// <summary>
    /// Stays true from ClosePopup until OnExitAnimationComplete or the next OnEnable, so repeated
    /// close calls during the exit do nothing.
    /// </summary>
    public bool Closing { get; private set; }

    void OnEnable()
    {
        PopupManager = GetComponentInParent<PopupManager>();
        Closing = false;
    }

    public void OpenPopup()
    {
        // A popup that is already active gets the reopen path: no main-screen change and no
        // reordering.
        if (gameObject.activeSelf)
        {
            ClickerGameController.Instance._clickerUIController.BlockInput();

            if (OnReopenAnimationStart != null)
            {
                OnReopenAnimationStart();
            }

            if (Animator != null && !string.IsNullOrEmpty(OnReopenAnimation))
            {
                Animator.Play(OnReopenAnimation);
            }
            else if (Animation != null && !string.IsNullOrEmpty(OnReopenAnimation))
            {
                Animation.Play(OnReopenAnimation);
                var clip = Animation.GetClip(OnReopenAnimation);
                // Completion waits for the clip's length using scaled time.
                StartCoroutine(LegacyAnimationEndEvent(OnReopenAnimationComplete, clip.length));
            }
            else
            {
                OnReopenAnimationComplete();
            }
        }
        else
        {
            gameObject.SetActive(true);

            ClickerGameController.Instance._clickerUIController.BlockInput();

            if (HideMainScreen)
            {
                ClickerGameController.Instance._clickerUIController.MainScreenAnimation.PlayExitAnimation();
            }

            if (OnEnterAnimationStart != null)
            {
                OnEnterAnimationStart();
            }

            if (Animator != null && !string.IsNullOrEmpty(OnEnterAnimation))
            {
                Animator.Play(OnEnterAnimation);
            }
            else if (Animation != null && !string.IsNullOrEmpty(OnEnterAnimation))
            {
                Animation.Play(OnEnterAnimation);
                var clip = Animation.GetClip(OnEnterAnimation);
                StartCoroutine(LegacyAnimationEndEvent(OnEnterAnimationComplete, clip.length));
            }
            else
            {
                OnEnterAnimationComplete();
            }

            // Moves the popup last among its siblings, so it draws above the other popups.
            transform.SetAsLastSibling();
        }
    }

    private IEnumerator LegacyAnimationEndEvent(System.Action endEvent, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (endEvent != null)
        {
            endEvent();
        }
    }

    public virtual void OnEnterAnimationComplete()
    {
        // Reactivates the object in case it was deactivated while the enter clip was playing.
        gameObject.SetActive( true );

        ClickerGameController.Instance._clickerUIController.UnblockInput();

        if (OnEnterAnimationEnd != null)
        {
            OnEnterAnimationEnd();
        }
    }

    public virtual void OnReopenAnimationComplete()
    {
        ClickerGameController.Instance._clickerUIController.UnblockInput();

        if (OnReopenAnimationEnd != null)
        {
            OnReopenAnimationEnd();
        }
    }

    public void ClosePopup()
    {
        // Closing an inactive popup is a no-op, so the main-screen show call is not unbalanced.
        if( gameObject.activeSelf==false )
            return;

        // avoid closing twice
        if (Closing)
            return;
        Closing = true;

        ClickerGameController.Instance._clickerUIController.BlockInput();

        if (HideMainScreen)
        {
            ClickerGameController.Instance._clickerUIController.MainScreenAnimation.PlayEnterAnimation();
        }

        if (OnExitAnimationStart != null)
        {
            OnExitAnimationStart();
        }

        if (Animator != null && !string.IsNullOrEmpty(OnExitAnimation))
        {
            Animator.Play(OnExitAnimation);
        }
        else if (Animation != null && !string.IsNullOrEmpty(OnExitAnimation))
        {
            Animation.Play(OnExitAnimation);
            var clip = Animation.GetClip(OnExitAnimation);
            StartCoroutine( LegacyAnimationEndEvent(OnExitAnimationComplete, clip.length) );
        }
        else
        {
            OnExitAnimationComplete();
        }
    }

    public virtual void OnExitAnimationComplete()
    {
        // Deactivating here means the popup stays visible for the whole exit clip.
        gameObject.SetActive(false);
        Closing = false;

        ClickerGameController.Instance._clickerUIController.UnblockInput();

        if (OnExitAnimationEnd != null)
        {
            OnExitAnimationEnd();
        }
    }
}
