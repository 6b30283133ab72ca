/*
 * Logs every failed TestRail call and, when the host provides a notifications service, also sends
 * it as an IDE notification. The notification group and definition are registered once per process
 * into a static token shared by all instances. An instance created without the service only logs.
 * The first instance that finds the service does the registration, and later instances reuse the
 * token.
 */
using System;
using NLog;
using Ranorex.Core.NotificationService;
using Ranorex.Libs.LightInject;

namespace Ranorex.Integrations.TestRail.Service
{
    /// <summary>
    /// Tells the user about failed TestRail calls through the IDE's notifications, where the host
    /// registered them; the notification is defined once per process. Always logged.
    /// </summary>
    internal sealed class TestRailNotificationService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Fixed identifier of the notification definition, shared by all instances.
        /// </summary>
        private static readonly Guid ApiCommunicationErrorId = new Guid("6a1f3c2e-4b7d-4e58-9a0c-3d2b1e7f5c91");
        private static readonly object registrationLock = new object();
        /// <summary>
        /// Set once by the first constructor that finds a notifications service, then read by every
        /// instance that sends.
        /// </summary>
        private static INotificationToken<string> apiCommunicationError;

        private readonly INotificationsService notifications;

        public TestRailNotificationService()
        {
            notifications = Libs.Services.Locator.TryGetInstance<INotificationsService>();
            // Without the service, registration is skipped and the token may stay null;
            // NotifyApiCommunicationError then only logs.
            if (notifications == null)
            {
                return;
            }

            // The lock and the null check together ensure that constructors running on several
            // threads register the group and notification only once.
            lock (registrationLock)
            {
                if (apiCommunicationError == null)
                {
                    var group = notifications.RegisterGroup("TestRail", "TestRail integration");
                    apiCommunicationError = notifications.Register<string>(group, builder => builder
                        .NewNotification(ApiCommunicationErrorId, "TestRail communication error", "A call to the TestRail server failed.")
                        .DisplayAs(display => display.NotificationUsingFormatArg<string>()
                            .ShowingListEntry(_ => "TestRail", message => message)));
                }
            }
        }

        public void NotifyApiCommunicationError(Exception exception, string apiEndpoint)
        {
            // A null exception leaves the text after the colon empty. For example, an endpoint of
            // "get_case" and a "Timeout" message give "Communication with TestRail (get_case)
            // failed: Timeout".
            var message = $"Communication with TestRail ({apiEndpoint}) failed: {exception?.Message}";
            logger.Warn(exception, message);
            // Same condition as in the constructor, so the token has been registered whenever this
            // instance sends.
            if (notifications != null)
            {
                notifications.Send(apiCommunicationError, message);
            }
        }
    }
}
