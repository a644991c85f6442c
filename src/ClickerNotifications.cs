/*
 * Static wrappers over the notification library. Push registration goes through the
 * TIRPCubedManager singleton, while local notifications are built, scheduled and cancelled through
 * the LocalNotifications instance.
 */
using UnityEngine;
using MelriLor.Notifications;

public class ClickerNotifications : MonoBehaviour
{
    // Use this for initialization
    void Start() 
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public static void RegisterNotification() 
    {
        MelriLor.Core.Singleton<TIRPCubedManager>.Instance.RegisterForPushNotifications();
    }
    
    /// <summary>
    /// requestCode becomes the notification ID, and CancelNotification takes the same value to
    /// remove it later. androidCode is passed through unchanged and is -1 by default.
    /// </summary>
    public static void ScheduleNotification(string title, string message, System.DateTime fireTimestamp, int requestCode, int androidCode = -1, int badgeNumber = 1)
    {
        LocalNotification.Builder builder = new LocalNotification.Builder();
        builder.SetID(requestCode);
        builder.SetTitle(title);
        builder.SetMessage(message);
        builder.SetIcon("tir_notification_icon");
        builder.SetScheduledTime(fireTimestamp);
        builder.SetBadgeNumber(badgeNumber);
        builder.SetAndroidNotificationIdentifier(androidCode);

        LocalNotifications.Instance.ScheduleNotification(builder.Build());
    }

    /// <summary>
    /// Also resets the app icon badge to 0, because scheduled notifications carry a badge number, 1
    /// by default.
    /// </summary>
    public static void CancelAllNotifications()
    {
        LocalNotifications.Instance.CancelAllNotifications();
        LocalNotifications.Instance.SetApplicationIconBadgeNumber(0);
    }

    public static void CancelNotification(int requestCode)
    {
        LocalNotifications.Instance.CancelNotification(requestCode);
    }
}
