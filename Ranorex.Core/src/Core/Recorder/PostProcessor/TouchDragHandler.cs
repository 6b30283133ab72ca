/*
 * Turns a start-end touch pair from pointer 0 that spans two different elements, and whose points
 * differ by more than 15 pixels in summed axis distance, into a drag bound to the start element.
 * Nothing is consumed or emitted; both items are rewritten in place, and the release is moved into
 * the start element's coordinates.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal static class TouchDragHandler
  {
    // This method should be called always last, after all TouchTap aggregation happened (only one pair of items should remain)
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
      if ((first.PointerId != second.PointerId) || (first.PointerId != 0))
        return;
      // Items that share one info object or one Id are on the same element and are left alone, as
      // are items with no info.
      if ((first.Info == second.Info) || ((first.Info == null) || (second.Info == null) ||
                                          (first.Info.Id == second.Info.Id)))
        return;
      if (!Util.IsTouchMove(first.ScreenLocation, second.ScreenLocation))
        return;
      // Move operated on different controls: Change second entry (release point) to first item (start point).
      TouchRecordItem startItem = first, releaseItem = second;
      var ptTarget = Util.GetRelativePixels(startItem);
      var ptManipulationStart = startItem.ScreenLocation;
      var ptManipulationEnd = releaseItem.ScreenLocation;
      var targetRect = startItem.Info.Element.ScreenRectangle;
      var syncTargetRect = startItem.Info.Element.ScreenRectangle;
      ptTarget.Offset(targetRect.X - syncTargetRect.X, targetRect.Y - syncTargetRect.Y);
      // The start's hold time moves onto the release, so the pair's total duration is kept while
      // the start becomes zero.
      releaseItem.Duration += startItem.Duration;
      startItem.Duration = Duration.Zero;
      startItem.ElementLocation = new Location(ptTarget);
      // The release point is the start's element-relative point shifted by the screen movement;
      // e.g. target (10,5), start (200,300) and end (260,320) give (70,25).
      var ptActualPoint = new Point(
        ptManipulationEnd.X - ptManipulationStart.X + ptTarget.X,
        ptManipulationEnd.Y - ptManipulationStart.Y + ptTarget.Y);
      // Giving the release the start's Id and Path and clearing its element references makes both
      // items refer to the start element, which the new location is relative to.
      releaseItem.Info.Id = startItem.Info.Id;
      releaseItem.Info.Path = startItem.Info.Path;
      releaseItem.Info.Element = null;
      releaseItem.Info.LiveReferenceElement = null;
      releaseItem.ElementLocation = new Location(ptActualPoint);
    }
  }
}
