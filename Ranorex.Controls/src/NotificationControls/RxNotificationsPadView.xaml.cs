/*
 * Code-behind for the notifications pad. The constructor resolves the notification service, builds
 * the view model and sets it as DataContext, and UpdateNotification replaces the view model's
 * list. Static converter delegates let the markup show a notification's age and icon, and show its
 * action button only when it has a callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Humanizer;
using Ranorex.Contracts.Core.NotificationService;
using Ranorex.Controls.Infrastructure.Extensions;
using Ranorex.Core.NotificationService;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Mvvm.Converters;
using Ranorex.Libs.LightInject;

namespace Ranorex.Controls.NotificationControls
{
  public partial class RxNotificationsPadView : UserControl
  {
    private RxNotificationsPadViewModel viewModel;

    public static readonly FuncConvertDelegate CalculateTimeDifferenceConverter =
        (v, _) => CalculateCreationTime((DateTimeOffset) v);

    public static readonly FuncConvertDelegate GetNotiImageConverter =
      (v, _) => GetImageForNoti((Notification) v);

    public static readonly FuncConvertDelegate UserActionToVisConverter =
      (v, _) => ((Notification) v).UserCallback == null
        ? System.Windows.Visibility.Collapsed
        : System.Windows.Visibility.Visible;

    private static readonly BitmapSource DefaultImage = Images.Notification36.ToBitmapSource();
    /// <summary>
    /// Holds an icon for each notification group. A group missing from this map falls back to
    /// DefaultImage.
    /// </summary>
    private static readonly Dictionary<NotificationGroup, BitmapSource> notiImage = new Dictionary<NotificationGroup, BitmapSource>();

    public RxNotificationsPadView()
    {
      var notificationService = Libs.Services.Locator.GetInstance<INotificationsService>();

      InitializeComponent();

      viewModel = new RxNotificationsPadViewModel(notificationService);
      DataContext = viewModel;
    }

    /// <summary>
    /// Copies the given notifications into a new collection and swaps it in whole instead of
    /// changing the old one.
    /// </summary>
    internal void UpdateNotification(IReadOnlyCollection<Notification> notifications)
    {
      viewModel.Notifications = new ObservableCollection<Notification>(notifications);
    }

    private static string CalculateCreationTime(DateTimeOffset v)
    {
      var timeDiff = DateTimeOffset.UtcNow.Subtract(v);
      // A difference under one minute gives the localized Now text. Otherwise Humanizer keeps only
      // the largest unit, so 3 hours 20 minutes reads as 3 hours.
      return timeDiff >= TimeSpan.FromMinutes(1)
        ? timeDiff.Humanize(precision: 1, maxUnit: TimeUnit.Week, minUnit: TimeUnit.Millisecond)
        : NotificationControlsResources.Now;
    }

    private static BitmapSource GetImageForNoti(Notification noti)
    {
      var groupService = Libs.Services.Locator.GetInstance<INotificationsService>();
      NotificationGroup belongingGroup = null;
      // Finds the first group that has a definition whose Id equals the notification's TokenId.
      // Each definition is cast to NotificationBuilder, so any other type throws.
      foreach (var group in groupService.Groups)
      {
        var defs = groupService.GetDefinitions(group);
        if (defs.Any(n => ((NotificationBuilder) n).Id == noti.TokenId))
        {
          belongingGroup = group;
          break;
        }
      }

      if (belongingGroup == null || !notiImage.TryGetValue(belongingGroup, out var image))
      {
        return DefaultImage;
      }

      return image;
    }
  }
}
