// Stands in for the Simple Android Notifications plugin: scheduled notifications are kept in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Message }

    public class Notification
    {
        public TimeSpan TriggerIn, RepeatIn;
        public string Title, Message;
        public Color Color;
        public NotificationIcon SmallIcon;
    }

    public static class NotificationManager
    {
        // For tests: the notifications now scheduled.
        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void CancelAll() { Scheduled.Clear(); }

        public static void SendWithAppIconRepeat(TimeSpan triggerIn, TimeSpan repeatIn, string title, string message,
            Color color, NotificationIcon smallIcon)
        {
            Scheduled.Add(new Notification { TriggerIn = triggerIn, RepeatIn = repeatIn, Title = title, Message = message, Color = color, SmallIcon = smallIcon });
        }
    }
}
