using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The welcome-back panel: shows what was earned while away. Tutorials wait while it is shown.
/// </summary>
public class WelcomeBackController : MonoBehaviour
{
    public Popup Popup;
    public Text TimeAwayText;
    public Text EarningsText;

    /// <summary>
    /// Adds the offline earnings since the last save as welcome-back cash and shows them. Nothing
    /// is shown when there are none, as before any save or right after one.
    /// </summary>
    public void Show()
    {
        ClickerGameController gameController = ClickerGameController.Instance;
        double seconds = gameController.SecondsSinceLastSave();
        double earnings = gameController.EarningsSinceLastSave(true);

        if (earnings > 0)
        {
            gameController.AddCash(earnings, true);
            Show(seconds, earnings);
        }
    }

    /// <summary>
    /// Shows earnings already granted for the given time, as the day skip does.
    /// </summary>
    public void Show(double seconds, double earnings)
    {
        TimeAwayText.text = ClickerHelpers.DoubleToTimeLongVersion(seconds);
        EarningsText.text = "+" + ClickerHelpers.PrettyPrintCash(earnings);

        TutorialManager.Instance.WelcomeBack = true;
        Popup.OpenPopup();
    }

    public void OnCloseClicked()
    {
        TutorialManager.Instance.WelcomeBack = false;
        Popup.ClosePopup();
    }
}
