namespace Ranorex.Core.NotificationService
{
    /// <summary>
    /// Identifies a registered notification whose texts are built from template arguments of type <typeparamref name="T"/>.
    /// </summary>
    public interface INotificationToken<T>
    {
    }
}
