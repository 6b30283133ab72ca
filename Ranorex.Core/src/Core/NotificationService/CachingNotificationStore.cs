/*
 * Wraps an INotificationStore with lazily filled in-memory lists. Each property loads from the
 * store on first read and reuses that list afterwards. Each Save replaces the cached list and
 * writes the same list through to the store.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Core.NotificationService
{
    internal class CachingNotificationStore : ICachingNotificationStore
    {
        private readonly INotificationStore store;

        public CachingNotificationStore(INotificationStore store)
        {
            this.store = store;
        }

        private List<Notification> cachedNotifications;
        private List<NotificationDefinitionData> cachedDefinitions;

        public IEnumerable<Notification> Notifications =>
            cachedNotifications ?? (cachedNotifications = store.LoadNotifications().ToList());

        public IEnumerable<NotificationDefinitionData> Definitions =>
            cachedDefinitions ?? (cachedDefinitions = store.LoadDefinitions().ToList());

        public void Save(IEnumerable<Notification> notifications)
        {
            // The sequence is materialized once, so the cache and the store receive the same
            // snapshot and a lazy query is not evaluated twice.
            cachedNotifications = notifications.ToList();
            store.Save(cachedNotifications);
        }

        public void Save(IEnumerable<NotificationDefinitionData> definitions)
        {
            cachedDefinitions = definitions.ToList();
            store.Save(cachedDefinitions);
        }
    }
}
