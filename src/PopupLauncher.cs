/*
 * This forwards button actions to the Popup registered in PopupManager under PopupName. It offers
 * open, toggle and show-or-hide by flag, and does nothing when no popup is found. Closing through
 * it also closes every popup listed in OtherPopsToClose, but opening does not.
 */
using MelriLor;
using UnityEngine;

public class PopupLauncher : MonoBehaviour {
    public string   PopupName;
	public DCToggle Button;

    public string[] OtherPopsToClose;

    public void OpenPopup()
    {
        Popup popup = GetPopup();
        
        if (popup != null)
        {
            Open(popup);
        }
    }

    public void TogglePopup()
    {
        Popup popup = GetPopup();

        if (popup != null)
        {
            // Uses isActiveAndEnabled, so a popup under an inactive parent is treated as closed
            // and gets opened.
            if (popup.isActiveAndEnabled)
            {
                Close(popup);
            }
            else
            {
                Open(popup);
            }
        }
    }

    public void ShowPopup(bool show)
    {
        var popup = GetPopup();
        if( popup != null )
        {
            if( show )
                Open(popup);
            else
                Close(popup);
        }
    }

    protected virtual void Open(Popup popup)
    {
        popup.OpenPopup();
    }

    protected virtual void Close(Popup popup)
    {
        popup.ClosePopup();
        CloseOtherPops();
    }

    public Popup GetPopup()
    {
        // Returns null when no registered popup has this name.
        return PopupManager.Instance.Get(PopupName);
    }

    void CloseOtherPops()
    {
        if (OtherPopsToClose != null)
        {
            for (int i = 0; i < OtherPopsToClose.Length; i++)
            {
                // Names with no matching popup are skipped without error.
                Popup popToClose = PopupManager.Instance.Get(OtherPopsToClose[i]);

                if (popToClose != null)
                {
                    popToClose.ClosePopup();
                }
            }
        }
    }
}
