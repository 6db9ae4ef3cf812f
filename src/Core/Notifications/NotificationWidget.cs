using UnityEngine;
using UnityEngine.UI;

namespace Core.Notifications
{
    /// <summary>
    /// Shows how many of the given notifications are unread, or hides itself when none are.
    /// </summary>
    public class NotificationWidget : MonoBehaviour
    {
        [SerializeField]
        private Text m_countText;

        private int m_unreadCount;

        public void Configure(Notification[] notifications, bool arg2)
        {
            m_unreadCount = 0;
            foreach (Notification notification in notifications)
            {
                if (NotificationRefresher.Instance.IsUnread(notification))
                {
                    m_unreadCount++;
                }
            }
            m_countText.text = m_unreadCount.ToString();
            gameObject.SetActive(m_unreadCount > 0);
        }

        public bool IsShowingNotification()
        {
            return m_unreadCount > 0;
        }
    }
}
