/*
 * Backs the notifications pad. It holds the displayed collection and exposes commands that dismiss
 * all notifications, dismiss one, or run one notification's user callback, using the injected
 * notification service.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Ranorex.Contracts.Core.NotificationService;
using Ranorex.Core.NotificationService;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using ILocatorService = Ranorex.Libs.LightInject.IServiceFactory;

namespace Ranorex.Controls.NotificationControls
{
  internal class RxNotificationsPadViewModel : ViewModel
  {
    private ObservableCollection<Notification> notifications;
    private readonly INotificationsService nsv;

    public ObservableCollection<Notification> Notifications
    {
      get => notifications;
      // SetProperty from the ViewModel base stores the new collection. The view pushes updates by
      // replacing the collection as a whole.
      set => SetProperty(ref notifications, value);
    }

    public DelegateCommand ClearAllCommand { get; }

    public DelegateCommand ClearItemCommand { get; }

    public DelegateCommand UserActionCallback { get; }

    public RxNotificationsPadViewModel(INotificationsService nsv)
    {
      this.nsv = nsv;
      Notifications = new ObservableCollection<Notification>();

      ClearAllCommand = new DelegateCommand(() => this.nsv.DismissAll());
      ClearItemCommand = new DelegateCommand(param => DismissNotification(param));
      UserActionCallback = new DelegateCommand(param => CallUserActionForNoti(param));
    }

    private void DismissNotification(object param)
    {
      // The command parameter must be a Notification; any other type throws InvalidCastException.
      var n = (Notification) param;

      nsv.Dismiss(n);
    }

    private void CallUserActionForNoti(object param)
    {
      var n = (Notification) param;
      // A null UserCallback would throw here. The view collapses the action button for such
      // notifications.
      n.UserCallback();
    }
  }
}
