// Stand-in for a mobile local-notifications plugin: scheduled notifications are kept in memory and printed, never shown.
using System;
using System.Collections.Generic;

namespace LocalNotifications
{
    public class ScheduledNotification
    {
        public int id;
        public string title;
        public string text;
        public DateTime fireTime;
    }

    public static class NotificationCenter
    {
        /// <summary>Every notification scheduled and not cancelled, in the order scheduled.</summary>
        public static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        static int nextId = 1;

        /// <summary>Schedules a notification to fire after delay; returns its id.</summary>
        public static int Schedule(string title, string text, TimeSpan delay)
        {
            var n = new ScheduledNotification { id = nextId++, title = title, text = text, fireTime = DateTime.Now + delay };
            scheduled.Add(n);
            Console.WriteLine("[Notifications] #" + n.id + " at " + n.fireTime.ToString("u") + ": " + title + " - " + text);
            return n.id;
        }

        public static void CancelAll()
        {
            Console.WriteLine("[Notifications] cancelled " + scheduled.Count);
            scheduled.Clear();
        }
    }
}
