// Stand-in for the Area730 Android notifications plugin: a notification device that keeps the
// scheduled notifications (id -> instance) and logs each change.
using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
    public class NotificationInstance
    {
        public int id;
        public string title, body, ticker, group;
        public TimeSpan delay;
        public bool autoCancel;
    }

    public class NotificationBuilder
    {
        readonly NotificationInstance n;
        public NotificationBuilder(int id, string title, string body)
        {
            n = new NotificationInstance { id = id, title = title, body = body };
        }
        public NotificationBuilder setTicker(string ticker) { n.ticker = ticker; return this; }
        public NotificationBuilder setDelay(TimeSpan delay) { n.delay = delay; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { n.autoCancel = autoCancel; return this; }
        public NotificationBuilder setGroup(string group) { n.group = group; return this; }
        public NotificationInstance build()
        {
            return new NotificationInstance { id = n.id, title = n.title, body = n.body, ticker = n.ticker,
                group = n.group, delay = n.delay, autoCancel = n.autoCancel };
        }
    }

    public static class AndroidNotifications
    {
        public static readonly Dictionary<int, NotificationInstance> Scheduled = new Dictionary<int, NotificationInstance>();

        /// <summary>
        /// Only records and logs the notification under its id; nothing appears after the delay,
        /// unlike the plugin, which posts an Android notification.
        /// </summary>
        public static void scheduleNotification(NotificationInstance n)
        {
            Scheduled[n.id] = n;
            UnityEngine.Debug.Log("Notification scheduled: id " + n.id + " \"" + n.title + "\" in " + n.delay);
        }

        public static void cancelNotification(int id)
        {
            if (Scheduled.Remove(id)) UnityEngine.Debug.Log("Notification cancelled: id " + id);
        }

        public static void cancelAll()
        {
            int count = Scheduled.Count;
            Scheduled.Clear();
            UnityEngine.Debug.Log("Notifications cancelled: all (" + count + ")");
        }

        // Removes shown notifications from the tray; the stand-in shows none.
        public static void clearAll()
        {
            UnityEngine.Debug.Log("Notifications cleared from the tray");
        }
    }
}
