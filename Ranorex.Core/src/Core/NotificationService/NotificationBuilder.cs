/*
 * Base state shared by typed notification builders: identity, group and an enabled flag that
 * starts as true. Only Id and the enabled flag round-trip through NotificationDefinitionData, and
 * Configure restores the flag but throws InvalidOperationException when the data carries a
 * different Id.
 */
using System;

using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Core.NotificationService
{
    abstract class NotificationBuilder
    {
        public string Name { get; protected set; }
        public string Description { get; protected set; }
        public NotificationGroup Group { get; }
        public Guid Id { get; protected set; }
        public bool IsEnabled { get; set; } = true;

        protected NotificationBuilder(NotificationGroup group)
        {
            Group = group;
        }

        internal abstract Notification Create(object arg);

        public NotificationDefinitionData ToStorageData() =>
            new NotificationDefinitionData
            {
                Id = Id,
                Enabled = IsEnabled,
            };

        public void Configure(NotificationDefinitionData data)
        {
            if (Id != data.Id)
                throw new InvalidOperationException();

            IsEnabled = data.Enabled;
        }
    }
}
