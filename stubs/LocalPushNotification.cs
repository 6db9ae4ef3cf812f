// Stand-in for the OS local notifications: prints and keeps what is scheduled.
using System;
using System.Collections.Generic;

namespace Core
{
    public static class LocalPushNotification
    {
        public static readonly List<(long timeInMilliSeconds, string title, string message)> Scheduled = new List<(long, string, string)>();

        public static void SendLocalPushNotification(long timeInMilliSeconds, string title, string message)
        {
            Scheduled.Add((timeInMilliSeconds, title, message));
            Console.WriteLine("[notification] in " + timeInMilliSeconds + " ms: " + title + " - " + message);
        }

        public static void CancelAllLocalNotifications()
        {
            Scheduled.Clear();
            Console.WriteLine("[notification] cancel all");
        }
    }
}
