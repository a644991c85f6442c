// Stand-in for the device's push notification registration.
using UnityEngine;

namespace MelriLor.Notifications
{
    public class PushNotifications
    {
        private static readonly PushNotifications s_instance = new PushNotifications();

        public static PushNotifications Instance
        {
            get { return s_instance; }
        }

        public void RegisterDevice()
        {
            Debug.Log("Notifications: device registered for push notifications");
        }
    }
}
