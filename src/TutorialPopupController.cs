/*
 * Fills and animates the tutorial popup. ShowUI stores a completion callback, sets the text and
 * the one visible facial expression, opens the popup and plays its sound, or closes the popup when
 * given no part. Popup animation events drive the tap-to-continue visual and button: they appear
 * after TapToContinueDelay once entering or reopening ends, and they are hidden when reopening
 * starts and when exiting ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Popup))]
public class TutorialPopupController : MonoBehaviour
{
    public Text Text;
    public Image[] EvolutionStates;
    public GameObject[] ExpressionStates;
    public GameObject TapToContinueVisual;
    public GameObject TapToContinueButton;
    public float TapToContinueDelay;

    /// <summary>
    /// Replaced on every ShowUI call, including a closing call with a null part, and invoked after
    /// both the enter and the exit animation.
    /// </summary>
    private Action OnAnimationCompleteHandler { get; set; }

    private void Awake()
    {
        Popup popup = GetComponent<Popup>();
        popup.OnEnterAnimationEnd += OnEnterAnimationEnd;
        popup.OnReopenAnimationStart += OnReopenAnimationStart;
        popup.OnReopenAnimationEnd += OnReopenAnimationEnd;
        popup.OnExitAnimationEnd += OnExitAnimationEnd;
    }

    private void OnEnterAnimationEnd()
    {
        if (OnAnimationCompleteHandler != null)
        {
            OnAnimationCompleteHandler();
        }

        StartCoroutine(ShowTapToContinue());
    }

    private IEnumerator ShowTapToContinue()
    {
        yield return new WaitForSeconds(TapToContinueDelay);
        TapToContinueVisual.gameObject.SetActive(true);
        TapToContinueButton.gameObject.SetActive(true);
    }

    private void OnReopenAnimationStart()
    {
        TapToContinueVisual.gameObject.SetActive(false);
        TapToContinueButton.gameObject.SetActive(false);
    }

    private void OnReopenAnimationEnd()
    {
        StartCoroutine(ShowTapToContinue());
    }

    private void OnExitAnimationEnd()
    {
        if (OnAnimationCompleteHandler != null)
        {
            OnAnimationCompleteHandler();
        }

        TapToContinueVisual.gameObject.SetActive(false);
        TapToContinueButton.gameObject.SetActive(false);
    }

    public void OnTutorialButtonClicked()
    {
        TutorialManager.Instance.OnTutorialButtonClicked();
    }

    public void ShowUI(Tutorial.TutorialPart tutorialPart, Action onComplete)
    {
        OnAnimationCompleteHandler = onComplete;

        if (tutorialPart == null)
        {
            GetComponent<Popup>().ClosePopup();
            return;
        }

        Text.SetText(tutorialPart.TextKey);

        // The expression index is the enum's integer value; a value outside the array hides every
        // expression.
        int emotionIndex = (int)tutorialPart.FacialExpression;
        for (int i = 0; i < ExpressionStates.Length; i++)
        {
            bool isEnabled = i == emotionIndex;
            ExpressionStates[i].SetActive(isEnabled);
        }

        GetComponent<Popup>().OpenPopup();
        SoundManager.Instance.PlaySoundType(ClickerSound.nufPopup, 0.35f);
    }
}
