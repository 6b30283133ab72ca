/*
 * Registers named groups and notification builders, which double as the tokens and definitions
 * handed to callers and are cast back when sent or toggled. Registration applies any stored
 * enabled flag. Sending an enabled token may raise PopupActivated and adds at most one list entry
 * per TokenId, persisting the list and raising NotificationListChanged. Stored notifications reach
 * the list only after Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Core.NotificationService
{
    internal class NotificationService : INotificationsService
    {
        public event EventHandler NotificationListChanged;

        public IReadOnlyCollection<NotificationGroup> Groups
        {
            get { return groups; }
        }

        public IReadOnlyCollection<Notification> Notifications
        {
            get { return notifications; }
        }

        private readonly ICachingNotificationStore store;

        /// <summary>
        /// Groups are compared by Name, so RegisterGroup rejects a second group with an existing
        /// name.
        /// </summary>
        private readonly HashSet<NotificationGroup> groups =
            new HashSet<NotificationGroup>(KeyEqualityComparer<NotificationGroup>.Create(g => g.Name));

        private readonly HashSet<NotificationBuilder> builders =
            new HashSet<NotificationBuilder>(KeyEqualityComparer<NotificationBuilder>.Create(b => b.Id));

        /// <summary>
        /// Notifications are compared by TokenId, so the set holds at most one entry per token.
        /// </summary>
        private readonly HashSet<Notification> notifications =
            new HashSet<Notification>(new KeyEqualityComparer<Notification, Guid>(n => n.TokenId));

        private const string BuilderInstanceMessage =
            "Configuring a builder must not create another instance. Check fluent interface implementation always returns 'this'.";

        public event EventHandler<PopupEventArgs> PopupActivated;

        /// <summary>
        /// Group matching goes through NotificationGroup.Equals, so it compares names only.
        /// </summary>
        public IEnumerable<INotificationDefinition> GetDefinitions(NotificationGroup group)
        {
            return builders
                .Where(b => b.Group.Equals(group))
                .Cast<INotificationDefinition>();
        }

        /// <summary>
        /// Concrete type that lets RegisterGroup instantiate the abstract group base.
        /// </summary>
        private class NotificationGroupToken : NotificationGroup
        {
            public NotificationGroupToken(string name, string description) : base(name, description)
            {
            }
        }

        public NotificationService(ICachingNotificationStore store)
        {
            this.store = store;
        }

        public void DismissAll()
        {
            notifications.Clear();
            store.Save(notifications);
            NotificationListChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool Dismiss(Notification n)
        {
            // The list is saved and the event is raised even when nothing was removed; the return
            // value tells whether an entry was removed.
            bool r = notifications.Remove(n);
            store.Save(notifications);
            NotificationListChanged?.Invoke(this, EventArgs.Empty);
            return r;
        }

        public bool Enable(INotificationDefinition definition, bool enable)
        {
            // The definition must be a builder created by this service; any other implementation
            // makes the cast throw.
            var builder = AccessInternalInterface(definition);
            var wasEnabled = builder.IsEnabled;
            builder.IsEnabled = enable;
            // The enabled state of every registered builder is written, not just the one changed
            // here.
            store.Save(builders.Select(d => d.ToStorageData()));
            return wasEnabled != builder.IsEnabled;
        }

        public void Initialize()
        {
            // Entries sharing a TokenId collapse into one, so a repeated call adds no duplicates.
            foreach (var n in store.Notifications)
            {
                notifications.Add(n);
            }
        }

        public NotificationGroup RegisterGroup(string name, string description)
        {
            var group = new NotificationGroupToken(name, description);

            if (!groups.Add(group))
            {
                throw new InvalidOperationException($"Group '{group.Name}' already exists.");
            }

            return group;
        }

        public INotificationToken<T> Register<T>(NotificationGroup group, BuilderConfigurer<T> configure)
        {
            var builder = new NotificationBuilder<T>(group);
            // The configurer runs first, so Register sees the configured builder when it looks up
            // stored definitions and checks for a duplicate Id.
            configure(builder);
            Register(builder);
            return builder;
        }

        public INotificationToken Register(NotificationGroup group, BuilderConfigurer configure)
        {
            var builder = new NotificationBuilder<object>(group);
            configure(builder);

            Register(builder);

            return builder;
        }

        public void Send(INotificationToken token)
        {
            // Untyped tokens carry no template arguments, so null is passed on.
            SendInternal((NotificationBuilder)token, null);
        }

        public void Send<T>(INotificationToken<T> token, T msgTemplateArgs)
        {
            SendInternal((NotificationBuilder)token, msgTemplateArgs);
        }

        private void SendInternal(NotificationBuilder builder, object msgTemplateArgs)
        {
            // A disabled builder sends nothing: no popup and no list entry.
            if (!builder.IsEnabled)
            {
                return;
            }

            var newNoti = builder.Create(msgTemplateArgs);

            // The popup fires on every send, even when the token already has a list entry.
            if (newNoti.SupportsPopup)
            {
                PopupActivated?.Invoke(this, new PopupEventArgs(newNoti));
            }

            // When an entry for the token already exists, nothing is saved and no list event
            // fires.
            if (newNoti.SupportsList && notifications.All(n => n.TokenId != newNoti.TokenId))
            {
                notifications.Add(newNoti);
                store.Save(notifications);
                NotificationListChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Register(NotificationBuilder builder)
        {
            // A stored definition's Enabled value overrides whatever the configurer set; builders
            // without one keep their own value.
            var def = store.Definitions.FirstOrDefault(d => d.Id == builder.Id);
            if (def != null)
            {
                builder.IsEnabled = def.Enabled;
            }

            // On a duplicate Id the new builder is discarded and the message names the group of
            // the builder registered first.
            if (!builders.Add(builder))
            {
                var registered = builders.Single(b => b.Id == builder.Id);
                throw new InvalidOperationException(
                    $"Notification with id '{builder.Id}' already registered in group '{registered.Group.Name}'.");
            }
        }

        internal static NotificationBuilder AccessInternalInterface(INotificationDefinition definition)
        {
            return (NotificationBuilder) definition;
        }
    }
}
