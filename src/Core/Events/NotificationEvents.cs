/*
 * Raises AddLocalNotification with an item and a location, and skips the call when no handler is
 * attached.
 */
using System;

namespace Core.Events
{
    public static class NotificationEvents
    {
        public static event Action<string, string> AddLocalNotification;

        public static void SendAddLocalNotification(string item, string location)
        {
            if (AddLocalNotification != null)
            {
                AddLocalNotification(item, location);
            }
        }
    }
}
