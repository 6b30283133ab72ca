/*
 * Notifications are defined in two steps. A group is registered by name, then definitions are
 * registered into it through a builder delegate that returns a token. Send takes that token to
 * raise the notification, and Dismiss and DismissAll act on the Notifications list.
 */
using Ranorex.Contracts.Core.NotificationService;

using System;
using System.Collections.Generic;

namespace Ranorex.Core.NotificationService
{
    internal interface INotificationsService
    {
        IReadOnlyCollection<NotificationGroup> Groups { get; }

        IEnumerable<INotificationDefinition> GetDefinitions (NotificationGroup group);

        NotificationGroup RegisterGroup (string name, string description);

        /// <summary>
        /// The T fixed by the configurer is the type that Send&lt;T&gt; later takes as
        /// msgTemplateArgs.
        /// </summary>
        INotificationToken<T> Register<T> (NotificationGroup group, BuilderConfigurer<T> configure);
        INotificationToken Register (NotificationGroup group, BuilderConfigurer configure);

        IReadOnlyCollection<Notification> Notifications { get; }

        void DismissAll ();

        bool Dismiss (Notification n);

        bool Enable (INotificationDefinition definition, bool enable);

        void Send(INotificationToken token);
        void Send<T>(INotificationToken<T> token, T msgTemplateArgs);

        event EventHandler<PopupEventArgs> PopupActivated;
        event EventHandler NotificationListChanged;
    }
}
