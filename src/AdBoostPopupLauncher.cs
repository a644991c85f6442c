using MelriLor.Advertising;
using MelriLor.Core;
using UnityEngine;

/// <summary>
/// Opens the ad boost popup, asking for the storage permissions first when they are missing.
/// </summary>
public class AdBoostPopupLauncher : PopupLauncher
{
    private bool HasPermissions
    {
        get
        {
#if UNITY_IOS
            return Singleton<PermissionsManager>.Instance.IsPermissionAllowed(PermissionsManager.Permission.IOS_PHOTO_LIBRARY, PermissionsManager.Permission.IOS_PHOTO_LIBRARY_ADD_ONLY);
#else
            return Singleton<PermissionsManager>.Instance.IsPermissionAllowed(PermissionsManager.Permission.WRITE_EXTERNAL_STORAGE, PermissionsManager.Permission.READ_EXTERNAL_STORAGE);
#endif
        }
    }

    protected override void Open(Popup popup)
    {
        if (TutorialManager.Instance.IsComplete(Tutorial.TutorialType.EnableNotifications) && !HasPermissions)
        {
            SingletonInstance<PermissionsPopup>.Instance.ShowPopup(this);
        }
        else
        {
            base.Open(popup);
        }
    }

    public void OpenPopupWithPermission()
    {
        OpenPopup();
    }
}
