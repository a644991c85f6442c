/*
 * Refreshes the ad boost multiplier display every frame from AdBoostManager. A multiplier above 1
 * shows the active containers and the remaining boost time, and any other value shows only the
 * inactive container. Each UI reference is optional and is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdBoostMultiplier : MonoBehaviour
{
    public GameObject CurrentMultiplierContainer;
    public Text CurrentMultiplierText;
    public GameObject RemainingTimeContainer;
    public Text RemainingTimeText;
    public GameObject InactiveMultiplierContainer;

    public int XSize = 40;

    void Update()
    {
        int multiplier = AdBoostManager.Instance.CurrentMultiplier;
        bool hasMultiplier = multiplier > 1;

        if (CurrentMultiplierText != null)
        {
            // The label is visible only once the pressure gauge screen is unlocked and a boost is
            // active.
            CurrentMultiplierText.gameObject.SetActive(TutorialManager.Instance.IsUnlocked(TutorialManager.Unlockable.PressureGaugeScreen) && multiplier > 1);
            // A multiplier of 0 or below displays as 1, and the x is sized by XSize, e.g. a
            // multiplier of 3 with XSize 40 gives "3<size=40>x</size>".
            CurrentMultiplierText.text = string.Format("{0}<size={1}>x</size>", multiplier > 0 ? multiplier : 1, XSize);
        }

        if (CurrentMultiplierContainer != null)
        {
            CurrentMultiplierContainer.SetActive(hasMultiplier);
        }

        if (RemainingTimeContainer != null)
        {
            RemainingTimeContainer.SetActive(hasMultiplier);
        }

        if (RemainingTimeText != null)
        {
            RemainingTimeText.text = ClickerHelpers.DoubleToTime(AdBoostManager.Instance.BoostTimeRemaining);
        }

        if (InactiveMultiplierContainer != null)
        {
            InactiveMultiplierContainer.SetActive(!hasMultiplier);
        }

        if (CurrentMultiplierContainer != null)
        {
            CurrentMultiplierContainer.SetActive(hasMultiplier);
        }
    }
}
