/*
 * Holds unread notifications in memory and writes the whole list to saved data as a JSON array
 * after every change, so it outlasts restarts. Init loads that array, or an empty list when
 * nothing was saved, and must run before any other call. Adding saves first and then raises
 * NotificationEvents. Refreshing raises the event again for each stored entry, in insertion order,
 * without changing the list.
 */
using System.Collections.Generic;
using Core.Events;
using Core.Utils;
using Newtonsoft.Json;

namespace Core.Notifications
{
    /// <summary>
    /// Keeps the unread local notifications (saved) and raises them again on refresh.
    /// </summary>
    public class NotificationRefresher : MonoSingleton<NotificationRefresher>
    {
        private const string UNREAD_NOTIFICATIONS = "UNREAD_NOTIFICATIONS";

        private List<Notification> m_unread;

        protected override void Init()
        {
            base.Init();
            m_unread = JsonConvert.DeserializeObject<List<Notification>>(SaveDataManager.GetString(UNREAD_NOTIFICATIONS, "[]"));
        }

        public void SendLocalNotification(string item, string location)
        {
            // Duplicates are kept: adding the same id and location twice stores two entries, and a
            // later SetNotificationsRead with that pair removes both.
            m_unread.Add(new Notification(item, location));
            Save();
            NotificationEvents.SendAddLocalNotification(item, location);
        }

        public void RefreshLocalNotifications()
        {
            foreach (Notification notification in m_unread)
            {
                NotificationEvents.SendAddLocalNotification(notification.id, notification.location);
            }
        }

        /// <summary>
        /// Null is allowed: a cell without a notification widget passes none.
        /// </summary>
        public void SetNotificationsRead(Notification[] notifications)
        {
            if (notifications == null)
            {
                return;
            }
            foreach (Notification notification in notifications)
            {
                m_unread.RemoveAll(unread => IsSame(unread, notification));
            }
            Save();
        }

        public bool IsUnread(Notification notification)
        {
            // Matches on id and location, so a separate object built with the same values counts
            // as unread.
            return m_unread.Exists(unread => IsSame(unread, notification));
        }

        private static bool IsSame(Notification a, Notification b)
        {
            return a.id == b.id && a.location == b.location;
        }

        private void Save()
        {
            SaveDataManager.SetString(UNREAD_NOTIFICATIONS, JsonConvert.SerializeObject(m_unread));
        }
    }
}
