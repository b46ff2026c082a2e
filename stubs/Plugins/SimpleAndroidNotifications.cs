// Stand-in for Assets.SimpleAndroidNotifications (local notifications plug-in): keeps the scheduled notifications in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public class ScheduledNotification
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public Color SmallIconColor;
        public NotificationIcon Icon;
    }

    public static class NotificationManager
    {
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        static int lastId;

        /// <summary>
        /// Unlike the plug-in, nothing is scheduled on the device; the notification is only listed
        /// with a counting id.
        /// </summary>
        public static int Send(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            var n = new ScheduledNotification { Id = ++lastId, Delay = delay, Title = title, Message = message, SmallIconColor = smallIconColor, Icon = smallIcon };
            Scheduled.Add(n);
            return n.Id;
        }

        public static void CancelAll() { Scheduled.Clear(); }
    }
}
