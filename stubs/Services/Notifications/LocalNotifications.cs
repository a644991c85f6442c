// Stand-in for the device's local notifications: keeps the scheduled list and logs each change.
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Notifications
{
    public class LocalNotifications
    {
        private static readonly LocalNotifications s_instance = new LocalNotifications();

        private readonly List<LocalNotification> m_scheduled = new List<LocalNotification>();

        public static LocalNotifications Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// The notifications scheduled and not cancelled, in the order they were scheduled.
        /// </summary>
        public IList<LocalNotification> Scheduled
        {
            get { return m_scheduled.AsReadOnly(); }
        }

        public int ApplicationIconBadgeNumber { get; private set; }

        public void ScheduleNotification(LocalNotification notification)
        {
            m_scheduled.Add(notification);
            Debug.Log("Notifications: scheduled " + notification);
        }

        public void CancelNotification(int id)
        {
            int removed = m_scheduled.RemoveAll(n => n.ID == id);
            Debug.Log("Notifications: cancelled #" + id + " (" + removed + " removed)");
        }

        public void CancelAllNotifications()
        {
            m_scheduled.Clear();
            Debug.Log("Notifications: cancelled all");
        }

        public void SetApplicationIconBadgeNumber(int number)
        {
            ApplicationIconBadgeNumber = number;
            Debug.Log("Notifications: badge number " + number);
        }
    }
}
