/*
 * Runs one shared dialog in two modes: info mode shows only the OK button, and yes/no mode shows
 * the pair of buttons. Both show methods fill the title and the two message labels, set the
 * optional image, show the screen and store one callback. OnClickYes runs that callback and
 * OnClickNo does not; both hide the dialog and clear it. Every scene reference is null-checked, so
 * missing pieces are skipped, but nothing appears at all without dialogScreen.
 */
using UnityEngine;

public class PopupDialog : MonoBehaviour {
    public GameObject dialogScreen;
    public GameObject yesNoButtons;
    public GameObject OKButton;
    public GameObject girlImage;

    public UILabel titleLabel;
    public UILabel messageLabel;
    public UILabel message2Label;

    public ClickerButtonSound yesButtonSound;

    public delegate void objectDelegate();
    event objectDelegate OnClickOk;

    private static PopupDialog _instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; stays null while no PopupDialog is
    /// in the scene.
    /// </summary>
    public static PopupDialog Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<PopupDialog>();
            }
            return _instance;
        }
    }

    void Start() {
        HideDialog();
    }

    public void ShowInfoDialog(string title, string message, string message2, objectDelegate response, bool showGirl = true) {
        if (dialogScreen != null) {
            if (titleLabel != null) titleLabel.text = title;
            if (messageLabel != null) messageLabel.text = message;
            if (message2Label != null) {
                message2Label.text = message2;
                // Only a null message2 hides the second label; an empty string leaves it visible.
                message2Label.gameObject.SetActive(!(message2 == null));
            }
            if (girlImage != null) girlImage.SetActive(showGirl);

            if (yesNoButtons != null) yesNoButtons.SetActive(false);
            if (OKButton != null) OKButton.SetActive(true);
            
            dialogScreen.SetActive(true);
            // Assignment replaces any earlier pending response, so only the latest caller's
            // response can run; a null response makes the yes button just close the dialog.
            OnClickOk = response;
        }
    }

    public void ShowYesNoDialog(string title, string message, string message2, objectDelegate response, bool showGirl = true, ClickerSound soundOnYes = ClickerSound.selection) {
        if (dialogScreen != null) {
            if (titleLabel != null) titleLabel.text = title;
            if (messageLabel != null) messageLabel.text = message;
            if (message2Label != null) {
                message2Label.text = message2;
                message2Label.gameObject.SetActive(!(message2 == null));
            }
            if (girlImage != null) girlImage.SetActive(showGirl);

            if (yesNoButtons != null) yesNoButtons.SetActive(true);
            if (OKButton != null) OKButton.SetActive(false);
            
            // Info mode never sets this sound, so the yes button keeps the sound from the last
            // yes/no call.
            if (yesButtonSound != null) yesButtonSound.sound = soundOnYes;
            
            dialogScreen.SetActive(true);
            OnClickOk = response;
        }
    }


    public bool IsDialogShowing() {
        // activeSelf reads only dialogScreen's own flag, so this can be true while a parent object
        // is inactive.
        return ((dialogScreen != null) && (dialogScreen.activeSelf));
    }

    void HideDialog() {
        if (dialogScreen != null) {
            dialogScreen.SetActive(false);
        }
        OnClickOk = null;
    }

    /// <summary>
    /// The dialog hides before the callback runs, so a response that opens another dialog keeps it
    /// and its callback.
    /// </summary>
    public void OnClickYes() {
        // The copy is needed because HideDialog nulls the field before the response runs.
        objectDelegate response = OnClickOk;
        HideDialog();
        if (response != null) {
            response();
        }
    }

    public void OnClickNo() {
       HideDialog();
    }
}
