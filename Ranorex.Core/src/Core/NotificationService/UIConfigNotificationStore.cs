/*
 * Persists notifications and their definitions through an IKeyValueStore under two fixed keys.
 * Each is loaded with an empty array of its type passed to Load and saved as an array.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Contracts.Core.NotificationService;
using Ranorex.Core.Utils.Xml;

namespace Ranorex.Core.NotificationService
{
    internal class UIConfigNotificationStore : INotificationStore
    {
        private const string NotificationsKey = "RxNotifications";
        /// <summary>
        /// Definitions are kept under their own key, so saving enabled flags leaves the stored
        /// notification list untouched.
        /// </summary>
        private const string DefinitionsKey = "RxNotifications-Definitions";

        private readonly IKeyValueStore uiConfigStore;

        public UIConfigNotificationStore(IKeyValueStore uiConfigStore)
        {
            this.uiConfigStore = uiConfigStore;
        }

        public IEnumerable<Notification> LoadNotifications()
        {
            return uiConfigStore.Load(NotificationsKey, new Notification[0]);
        }

        public IEnumerable<NotificationDefinitionData> LoadDefinitions()
        {
            return uiConfigStore.Load(DefinitionsKey, new NotificationDefinitionData[0]);
        }

        public void Save(IEnumerable<Notification> notifications)
        {
            // ToArray materializes the sequence before it is stored, so a lazy query is evaluated
            // once at save time.
            uiConfigStore.Save(NotificationsKey, notifications.ToArray());
        }

        public void Save(IEnumerable<NotificationDefinitionData> definitions)
        {
            uiConfigStore.Save(DefinitionsKey, definitions.ToArray());
        }
    }
}
