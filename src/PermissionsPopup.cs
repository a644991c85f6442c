/*
 * Runs a popup that asks for external storage read and write permissions on behalf of an
 * AdBoostPopupLauncher. ShowPopup stores the launcher and opens the popup. AllowPermissions
 * requests the permissions and blocks input until a one-shot callback arrives, while
 * DenyPermissions closes the popup at once. Every outcome is reported to analytics and sets the
 * isOn state of the launcher at index 1 of the UI controller's Buttons.
 */
using UnityEngine;
using MelriLor.Core;

public class PermissionsPopup : SingletonInstance<PermissionsPopup>
{
    public Popup Popup;

    private AdBoostPopupLauncher PopupLauncher { get; set; }

    public void ShowPopup(AdBoostPopupLauncher launcher)
    {
        PopupLauncher = launcher;
        Popup.OpenPopup();
    }

    public void AllowPermissions()
    {
        if (PopupLauncher != null)
        {
            // Subscribed before the request, so an answer raised during RequestPermissions itself
            // still arrives; the callback removes itself, so each subscription handles one answer.
            PermissionsManager.PermissionsRequestReturned += AllowPermissionsCallback;
            PermissionsManager.Instance.RequestPermissions(
                PermissionsManager.Permission.READ_EXTERNAL_STORAGE, 
                PermissionsManager.Permission.WRITE_EXTERNAL_STORAGE);

            ClickerGameController.Instance._clickerUIController.BlockInput();
        }
    }

    void AllowPermissionsCallback(bool allowed)
    {
        ClickerGameController.Instance._clickerUIController.UnblockInput();

        PermissionsManager.PermissionsRequestReturned -= AllowPermissionsCallback;

        if (allowed)
        {
            ClickerAnalytics.Instance.ReportPermissions(true, true);
            Popup.ClosePopup();
            PopupLauncher.OpenPopupWithPermission();
            PopupLauncher pl = ClickerGameController.Instance._clickerUIController.Buttons[1];
            pl.Button.isOn = true;
        }
        else
        {
            ClickerAnalytics.Instance.ReportPermissions(true, false);
            OnPermissionsDenied();
        }
    }

    public void DenyPermissions()
    {
        ClickerAnalytics.Instance.ReportPermissions(false, false);
        OnPermissionsDenied();
    }

    private void OnPermissionsDenied()
    {
        Popup.ClosePopup();
        PopupLauncher pl = ClickerGameController.Instance._clickerUIController.Buttons[1];
        pl.Button.isOn = false;
    }
}
