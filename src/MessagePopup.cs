/*
 * This is a singleton dialog showing a title, a message and one or two buttons. The static
 * ShowMessage fills in the texts, stores the callbacks and opens the Popup. OnYesPressed and
 * OnNoPressed close the Popup and run the matching stored callback once.
 */
using MelriLor;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : SingletonInstance<MessagePopup>
{
    public Popup Popup;
    public Text TitleText;
    public Text MessageText;
    public GameObject NoButton;
    public Text[] YesText;
    public Text[] NoText;

    System.Action m_onYesAction;
    System.Action m_onNoAction;

    public static void ShowOfflineMessage()
    {
        ShowMessage("Dialog_Offline_Message", "Dialog_Offline_Title", false, "Misc_Ok");
    }

    public static void ShowErrorMessage( string error, string title )
    {
        ShowMessage( error, title, false, "Misc_Ok" );
    }

    public static void ShowMessage(string message, string title, bool show2Buttons, string yesText = null, string noText = null, System.Action onYes = null, System.Action onNo = null)
    {
        Instance.MessageText.SetText(message);
        Instance.TitleText.SetText(title);

        var localizationManager = LocalizationManager.Instance;

        // An empty label falls back to the key "Misc_Yes". The key also serves as the fallback
        // text when no localization exists for it.
        if (string.IsNullOrEmpty(yesText)) { yesText = "Misc_Yes"; }
        yesText = localizationManager.GetLocalizedText(yesText, yesText);

        // Every Text in YesText gets the same string.
        foreach (var yt in Instance.YesText)
        {
            yt.text = yesText;
        }

        // With one button, the No button is hidden and noText and onNo are still stored but cannot
        // be triggered.
        Instance.NoButton.SetActive(show2Buttons);
        if (show2Buttons)
        {
            if (string.IsNullOrEmpty(noText)) { noText = "Misc_No"; }
            noText = localizationManager.GetLocalizedText(noText, noText);

            foreach (var nt in Instance.NoText)
            {
                nt.text = noText;
            }
        }

        // These replace any callbacks from a message that is still showing.
        Instance.m_onYesAction = onYes;
        Instance.m_onNoAction = onNo;

        Instance.Popup.OpenPopup();
    }

    public void OnYesPressed()
    {
        // Closes and clears the callbacks before the callback runs, so it can open another message
        // with its own.
        Popup.ClosePopup();

        System.Action onYes = m_onYesAction;
        m_onYesAction = null;
        m_onNoAction = null;

        if (onYes != null)
            onYes();
    }

    public void OnNoPressed()
    {
        Popup.ClosePopup();

        // Both callbacks are cleared, so a No press never runs a stale Yes callback later.
        System.Action onNo = m_onNoAction;
        m_onYesAction = null;
        m_onNoAction = null;

        if (onNo != null)
            onNo();
    }
}
