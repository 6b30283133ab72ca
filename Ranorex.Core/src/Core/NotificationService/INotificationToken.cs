namespace Ranorex.Core.NotificationService
{
    /// <summary>
    /// Identifies a registered notification; pass it to <see cref="INotificationsService.Send(INotificationToken)"/>.
    /// </summary>
    public interface INotificationToken
    {
    }
}
