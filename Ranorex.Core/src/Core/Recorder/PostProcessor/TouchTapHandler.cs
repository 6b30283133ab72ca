using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal static class TouchTapHandler
  {
    // This method should be called always second last
    public static void Apply([NotNull] PostProcessState state)
    {
      var items = state.LA(2);
      if (items == null)
        return;
      var first = items[0] as TouchRecordItem;
      var second = items[1] as TouchRecordItem;
      if ((first == null) || (second == null))
        return;
      if ((first.TouchType != TouchEvent.TouchTypes.TouchStart) ||
          (second.TouchType != TouchEvent.TouchTypes.TouchEnd))
        return;
      if ((first.PointerId != second.PointerId))
        return;
      if ((first.Info != second.Info) && ((first.Info == null) || (second.Info == null) ||
                                          (first.Info.Id != second.Info.Id)))
        return;

      // Touch point was moved (e.g. when moving mouse / pen / finger): Stop aggregating, not a tap   
      if (Util.IsTouchMove(first.ScreenLocation, second.ScreenLocation) &&
          first.ElementLocation.IsFixed && second.ElementLocation.IsFixed)
      {
        // Make it a move event that is processed by TouchDragHandler
        TouchRecordItem startItem = first, releaseItem = second;
        var ptTarget = startItem.ElementLocation.FixedLocation;
        var ptManipulationStart = startItem.ScreenLocation;
        var ptManipulationEnd = releaseItem.ScreenLocation;
        var ptActualPoint = new Point(
          ptManipulationEnd.X - ptManipulationStart.X + ptTarget.X,
          ptManipulationEnd.Y - ptManipulationStart.Y + ptTarget.Y);
        releaseItem.Info.Id = startItem.Info.Id;
        releaseItem.Info.Path = startItem.Info.Path;
        releaseItem.Info.Element = null;
        releaseItem.Info.LiveReferenceElement = null;
        releaseItem.ElementLocation = new Location(ptActualPoint);
        return;
      }

      if (first.Duration < Util.MouseDoubleClickTime)
      {
        // Consume both items
        state.Consume(2);
        // Emit tap (short click)
        var tap = new TouchRecordItem(
          new TouchEvent
          {
            ElementLocation = first.ElementLocation,
            PointerId = first.PointerId,
            TouchType = TouchEvent.TouchTypes.Touch
          }, first.ScreenLocation, first.Duration, first.Info, string.Empty, first.UseDefaultLogging, string.Empty,
          first.Owner, Rectangle.Empty, first.IsRemote, false)
        {
          HelperScreenshot = first.HelperScreenshot
        };
        state.Emit(tap, items);
      }
      else if (!first.IsRemote && (first.Duration >= Util.LongTouchTime))
      {
        // Consume both items
        state.Consume(2);
        // Emit long tap (when skipping this, a batch with multiple short taps is generated)
        var tap = new TouchRecordItem(
          new TouchEvent
          {
            ElementLocation = first.ElementLocation,
            PointerId = first.PointerId,
            TouchType = TouchEvent.TouchTypes.LongTouch
          }, first.ScreenLocation, first.Duration, first.Info, string.Empty, first.UseDefaultLogging, string.Empty,
          first.Owner, Rectangle.Empty, first.IsRemote, false)
        {
          HelperScreenshot = first.HelperScreenshot
        };
        state.Emit(tap, items);
      }
      else
      {
        // Let second item consume screenshot of the first to only sync the second item (not both)
        second.HelperScreenshot = first.HelperScreenshot;
      }
    }
  }
}
