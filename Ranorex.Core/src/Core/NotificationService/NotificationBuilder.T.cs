/*
 * Builds a notification definition through a fluent chain and later turns it into a concrete
 * notification. A chain sets identity with NewNotification and optionally a callback. It then
 * calls DisplayAs, whose configure delegate picks Notification or NotificationUsingFormatArg and
 * sets the list-entry and popup formatters. Build returns the same instance as the definition,
 * since one object implements every stage interface and each step returns this. Create later
 * applies the stored formatters to a runtime argument.
 */
using System;

using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Core.NotificationService
{
    class NotificationBuilder<T> : NotificationBuilder
        , INotificationBuilder, INotificationBuilderCont
        , IDisplayBuilder, INotificationDisplayBuilder
        , IConfiguredBuilder, INotificationDisplayBuilder<T>, IConfiguredBuilder<T>
        , INotificationToken, INotificationToken<T>, INotificationDefinition
    {
        /// <summary>
        /// Formatters stay null unless a Showing method sets them; Create then leaves that part of
        /// the notification null.
        /// </summary>
        private Func<T, string> header;
        private Func<T, string> text;
        private Func<T, string> popup;
        private Action callback;

        public NotificationBuilder(NotificationGroup group) : base(group)
        {
        }

        public INotificationBuilderCont NewNotification(Guid id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
            return this;
        }

        public void Enable(bool enable)
        {
            IsEnabled = enable;
        }

        public INotificationBuilderCont WithUserCallback(Action callback)
        {
            this.callback = callback;
            return this;
        }

        public IConfiguredBuilder DisplayAs(Func<IDisplayBuilder, IConfiguredBuilder> configure)
        {
            // The cast requires configure to return a NotificationBuilder<T>, normally this
            // builder; any other IConfiguredBuilder implementation makes the cast throw
            // InvalidCastException.
            return (NotificationBuilder<T>)configure.Invoke(this);
        }

        public IConfiguredBuilder<TFormatArg> DisplayAs<TFormatArg>(Func<IDisplayBuilder, IConfiguredBuilder<TFormatArg>> configure)
        {
            return (NotificationBuilder<TFormatArg>)configure.Invoke(this);
        }

        /// <summary>
        /// Reinterprets this builder as typed by TFormatArg; because generic classes are invariant,
        /// the cast through object succeeds only when TFormatArg is T and throws
        /// InvalidCastException otherwise.
        /// </summary>
        public INotificationDisplayBuilder<TFormatArg> NotificationUsingFormatArg<TFormatArg>() =>
            (NotificationBuilder<TFormatArg>)(object)this;

        public INotificationDisplayBuilder Notification() => this;

        public INotificationDisplayBuilder ShowingListEntry(string header, string text)
        {
            // Constant strings are wrapped as formatters that ignore the argument, so both
            // overloads share the same storage and Create treats them alike.
            ShowingListEntry(_ => header, _ => text);
            return this;
        }

        public INotificationDisplayBuilder ShowingPopup(string html)
        {
            ShowingPopup(_ => html);
            return this;
        }

        public INotificationDisplayBuilder<T> ShowingListEntry(Func<T, string> header, Func<T, string> text)
        {
            this.header = header;
            this.text = text;
            return this;
        }

        public INotificationDisplayBuilder<T> ShowingPopup(Func<T, string> html)
        {
            popup = html;
            return this;
        }

        INotificationDefinition IConfiguredBuilder.Build() => this;

        INotificationDefinition IConfiguredBuilder<T>.Build() => this;

        internal override Ranorex.Contracts.Core.NotificationService.Notification Create(object arg)
        {
            // arg must be a T (or null when T is a reference type), or the cast throws; formatters
            // run and the timestamp is taken on each call, so every call yields a new
            // notification.
            T typedArg = (T)arg;

            var notificationHeader = header?.Invoke(typedArg);
            var notificationText = text?.Invoke(typedArg);
            var notificationPopup = popup?.Invoke(typedArg);

            return new Ranorex.Contracts.Core.NotificationService.Notification(notificationHeader,
                notificationText, notificationPopup, DateTimeOffset.UtcNow, Id, callback);
        }
    }
}
