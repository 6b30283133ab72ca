/*
 * Defines a fluent chain that describes a notification. NewNotification starts it with an id, name
 * and description, and WithUserCallback may be chained. DisplayAs hands an IDisplayBuilder to a
 * function, which picks the plain or the format-argument form. The display builders are themselves
 * IConfiguredBuilder, so Build can end the chain after any ShowingListEntry or ShowingPopup call
 * and yield an INotificationDefinition.
 */
using System;

namespace Ranorex.Core.NotificationService
{
    internal interface INotificationBuilder
    {
        INotificationBuilderCont NewNotification (Guid id, string name, string description);
    }

    /// <summary>
    /// A configurer gets the builder and must return the configured end of the chain, so the
    /// receiver can call Build.
    /// </summary>
    internal delegate IConfiguredBuilder BuilderConfigurer(INotificationBuilder builder);
    internal delegate IConfiguredBuilder<T> BuilderConfigurer<T>(INotificationBuilder builder);


    internal interface INotificationBuilderCont
    {
        INotificationBuilderCont WithUserCallback(Action callback);

        IConfiguredBuilder DisplayAs(Func<IDisplayBuilder, IConfiguredBuilder> configure);
        IConfiguredBuilder<T> DisplayAs<T>(Func<IDisplayBuilder, IConfiguredBuilder<T>> configure);
    }

    internal interface IDisplayBuilder
    {
        INotificationDisplayBuilder<T> NotificationUsingFormatArg <T>();
        INotificationDisplayBuilder Notification ();
    }

    internal interface IConfiguredBuilder
    {
        INotificationDefinition Build ();
    }

    internal interface IConfiguredBuilder<T>
    {
        INotificationDefinition Build ();
    }

    internal interface INotificationDefinition
    {
        bool IsEnabled { get; }
        string Name { get; }
        string Description { get; }
    }


    internal interface INotificationDisplayBuilder : IConfiguredBuilder
    {
        INotificationDisplayBuilder ShowingListEntry (string header, string text);
        INotificationDisplayBuilder ShowingPopup(string html);
    }

    internal interface INotificationDisplayBuilder<T> : IConfiguredBuilder<T>
    {
        /// <summary>
        /// Header, text and popup HTML are functions of T, not fixed strings, so each is formed
        /// from a T value.
        /// </summary>
        INotificationDisplayBuilder<T> ShowingListEntry (Func<T, string> header, Func<T, string> text);
        INotificationDisplayBuilder<T> ShowingPopup (Func<T, string> html);
    }
}
