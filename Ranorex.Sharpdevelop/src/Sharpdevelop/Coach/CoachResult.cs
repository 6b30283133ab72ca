/*
 * Carries the notification token a coach returns for the service to send.
 */
using Ranorex.Core.NotificationService;

namespace Ranorex.Sharpdevelop.Coach;

internal class CoachResult(INotificationToken notificationToken)
{
    public INotificationToken NotificationToken { get; } = notificationToken;
}
