/*
 * Base class for purchase popups: it holds the shared labels, the fading panel and the amount, and
 * provides helpers to show or hide the whole object and to restore full opacity.
 */
using UnityEngine;

public abstract class PurchasePopups : MonoBehaviour {
    public UILabel titleLabel;
    public UILabel dataLabel;

    public UIPanel panel;

    protected double _amount;

    public abstract void BeginAnimation(double amount);

    protected void ShowPopup(bool show) {
        // Hiding deactivates the whole object, which also triggers each subclass's OnDisable.
        gameObject.SetActive(show);
    }

    protected void ResetPanel() {
        if (panel != null) {
            panel.alpha = 1f;
        }
    }
	
}
