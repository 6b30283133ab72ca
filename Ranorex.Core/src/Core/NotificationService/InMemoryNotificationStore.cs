/*
 * Keeps notifications and definitions only in process memory and serves as both the backing store
 * and the caching store. The Load methods and the properties return the current lists, and each
 * Save swaps in a new list copied from its argument.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Core.NotificationService
{
    internal class InMemoryNotificationStore : INotificationStore, ICachingNotificationStore
    {
        public IEnumerable<Notification> Notifications => notifications;
        public IEnumerable<NotificationDefinitionData> Definitions => definitions;

        private List<Notification> notifications = new List<Notification>();
        private List<NotificationDefinitionData> definitions = new List<NotificationDefinitionData>();

        public IEnumerable<Notification> LoadNotifications()
        {
            // Returns the live list rather than a copy; a caller that holds it keeps the old list
            // after the next Save replaces the field.
            return notifications;
        }

        public IEnumerable<NotificationDefinitionData> LoadDefinitions()
        {
            return definitions;
        }

        public void Save(IEnumerable<Notification> notifications)
        {
            this.notifications = notifications.ToList();
        }

        public void Save(IEnumerable<NotificationDefinitionData> definitions)
        {
            this.definitions = new List<NotificationDefinitionData>(definitions);
        }
    }
}
