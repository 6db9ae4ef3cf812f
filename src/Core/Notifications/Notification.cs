/*
 * One notification, identified by its id and location together; NotificationRefresher matches on
 * both fields.
 */
namespace Core.Notifications
{
    public class Notification
    {
        public string id;
        public string location;

        public Notification(string id, string location)
        {
            this.id = id;
            this.location = location;
        }
    }
}
