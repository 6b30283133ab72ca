/*
 * Supplies three sample notifications so the notifications pad has content to show at design time.
 */
using System;
using System.Collections.ObjectModel;
using Ranorex.Contracts.Core.NotificationService;

namespace Ranorex.Controls.NotificationControls
{
  internal class NotificationsPadDesignTimeViewModel
  {
    /// <summary>
    /// Every read builds a new collection, so changes made to a returned collection are not kept.
    /// </summary>
    public ObservableCollection<Notification> Notifications => CreateNotifications();

    private ObservableCollection<Notification> CreateNotifications()
    {
      var col = new ObservableCollection<Notification>();
      // This is a fixed UTC base time. The samples sit at the base plus five hours, at the base
      // itself, and at the base plus twenty minutes.
      var offset = new DateTimeOffset(2020, 1, 21, 14, 1, 30, TimeSpan.Zero);

      // The callbacks are empty rather than null, so the view shows the action button for every
      // sample.
      col.Add(new Notification(
        "Recording",
        "Reduce Item number",
        string.Empty,
        offset.AddHours(5),
        new Guid("F28574E5-58C4-4426-B45C-E90FF00B7837"),
        () => { }));
      col.Add(new Notification(
        "TestSuite",
        "Disabled Items",
        string.Empty,
        offset,
        new Guid("3D56ABFD-59F4-45BA-9859-D065D58E8E8F"),
        () => { }));
      col.Add(new Notification(
        "Update",
        "Newer version of RxHelpersAvailable",
        string.Empty,
        offset.AddMinutes(20),
        new Guid("6FB54A60-6113-431A-B4D3-E510CC4CA84A"),
        () => { }));

      return col;
    }
  }
}
