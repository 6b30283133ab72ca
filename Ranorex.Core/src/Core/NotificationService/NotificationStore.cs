/*
 * Both stores save notifications and definition data through matching Save overloads.
 * ICachingNotificationStore exposes the saved sets as properties, while INotificationStore reads
 * them back through Load methods.
 */
using Ranorex.Contracts.Core.NotificationService;
using System.Collections.Generic;

namespace Ranorex.Core.NotificationService
{
    internal interface ICachingNotificationStore
    {
        void Save (IEnumerable<Notification> notifications);
        void Save (IEnumerable<NotificationDefinitionData> definitions);

        IEnumerable<Notification> Notifications { get; }
        IEnumerable<NotificationDefinitionData> Definitions { get; }
    }

    internal interface INotificationStore
    {
        void Save (IEnumerable<Notification> notifications);
        void Save (IEnumerable<NotificationDefinitionData> definitions);
        IEnumerable<Notification> LoadNotifications();
        IEnumerable<NotificationDefinitionData> LoadDefinitions();
    }
}
