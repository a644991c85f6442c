// Stand-in for the device's local notification (what is scheduled, built with its Builder).
using System;

namespace MelriLor.Notifications
{
    public class LocalNotification
    {
        public int ID { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string Icon { get; private set; }
        public DateTime ScheduledTime { get; private set; }
        public int BadgeNumber { get; private set; }
        public int AndroidNotificationIdentifier { get; private set; }

        public override string ToString()
        {
            return string.Format("#{0} \"{1}\" \"{2}\" at {3}", ID, Title, Message, ScheduledTime);
        }

        public class Builder
        {
            private readonly LocalNotification m_notification = new LocalNotification();

            public Builder SetID(int id)
            {
                m_notification.ID = id;
                return this;
            }

            public Builder SetTitle(string title)
            {
                m_notification.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                m_notification.Message = message;
                return this;
            }

            public Builder SetIcon(string icon)
            {
                m_notification.Icon = icon;
                return this;
            }

            public Builder SetScheduledTime(DateTime time)
            {
                m_notification.ScheduledTime = time;
                return this;
            }

            public Builder SetBadgeNumber(int badgeNumber)
            {
                m_notification.BadgeNumber = badgeNumber;
                return this;
            }

            public Builder SetAndroidNotificationIdentifier(int identifier)
            {
                m_notification.AndroidNotificationIdentifier = identifier;
                return this;
            }

            public LocalNotification Build()
            {
                return m_notification;
            }
        }
    }
}
