// Stands in for the UnifiedNotifications local-notification plugin. Nothing is shown on a device:
// scheduled notifications (id, fire time, notification) are kept in a list that can be read back
// through UnifiedNotificationsService.ScheduledNotifications; cancel and clear remove them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnifiedNotifications.Extensions.Android;
using UnityEngine;

namespace UnifiedNotifications.Extensions.Android
{
    public interface INotificationExtensionAndroid
    {
        bool useVibration { get; set; }

        int[] vibrationPattern { get; set; }

        bool useLights { get; set; }

        Color lightsColor { get; set; }

        int lightsOn { get; set; }

        int lightsOff { get; set; }

        string smallIconResource { get; set; }

        string largeIconResource { get; set; }
    }

    internal sealed class NotificationExtensionAndroid : INotificationExtensionAndroid
    {
        public bool useVibration { get; set; }

        public int[] vibrationPattern { get; set; }

        public bool useLights { get; set; }

        public Color lightsColor { get; set; }

        public int lightsOn { get; set; }

        public int lightsOff { get; set; }

        public string smallIconResource { get; set; }

        public string largeIconResource { get; set; }
    }
}

namespace UnifiedNotifications
{
    public class LocalNotification
    {
        private readonly object[] extensions = { new NotificationExtensionAndroid() };

        internal LocalNotification()
        {
        }

        public string title { get; set; }

        public string message { get; set; }

        public bool useSound { get; set; }

        public string customSoundName { get; set; }

        public T GetExtension<T>() where T : class
        {
            foreach (object extension in extensions)
            {
                if (extension is T found)
                {
                    return found;
                }
            }

            return null;
        }
    }

    /// <summary>A notification waiting for its fire time (nothing fires it here).</summary>
    public sealed class ScheduledNotification
    {
        internal ScheduledNotification(string id, DateTime fireDate, LocalNotification notification)
        {
            this.id = id;
            this.fireDate = fireDate;
            this.notification = notification;
        }

        public string id { get; }

        public DateTime fireDate { get; }

        public LocalNotification notification { get; }
    }

    public static class UnifiedNotificationsService
    {
        private static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        private static readonly ReadOnlyCollection<ScheduledNotification> scheduledView = scheduled.AsReadOnly();

        /// <summary>The notifications scheduled and not cancelled, in the order they were scheduled.</summary>
        public static IReadOnlyList<ScheduledNotification> ScheduledNotifications => scheduledView;

        public static LocalNotification CreateLocalNotification()
        {
            return new LocalNotification();
        }

        public static void ScheduleLocalNotification(string id, DateTime fireDate, LocalNotification notification, bool cancelPrevious)
        {
            lock (scheduled)
            {
                if (cancelPrevious)
                {
                    scheduled.RemoveAll(item => item.id == id);
                }

                scheduled.Add(new ScheduledNotification(id, fireDate, notification));
            }

            Debug.Log("Local notification '" + id + "' scheduled for " + fireDate.ToString("u") + ": " + notification?.title + ".");
        }

        public static void CancelLocalNotification(string id, bool cancelPending, bool cancelShown)
        {
            if (!cancelPending)
            {
                return;
            }

            lock (scheduled)
            {
                scheduled.RemoveAll(item => item.id == id);
            }
        }

        public static void ClearLocalNotifications()
        {
            lock (scheduled)
            {
                scheduled.Clear();
            }
        }
    }
}
