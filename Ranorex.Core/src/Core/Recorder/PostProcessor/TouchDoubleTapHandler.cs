/*
 * Collapses a start-end-start-end run of four touch items from one pointer into a single
 * double-tap item when the taps are quick and close together; if any check fails, nothing is
 * consumed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal static class TouchDoubleTapHandler
  {
    // The listed conditions must be true if a double tap should be generated
    public static void Apply([NotNull] PostProcessState state)
    {
      var items = state.LA(4);
      if (items == null)
        return;
      var first = items[0] as TouchRecordItem;
      var second = items[1] as TouchRecordItem;
      var third = items[2] as TouchRecordItem;
      var last = items[3] as TouchRecordItem;
      if ((first == null) || (second == null) || (third == null) || (last == null))
        return;
      // Only the first three items' Ids are compared; the fourth item's element is not checked.
      if ((first.Info.Id != second.Info.Id) || (second.Info.Id != third.Info.Id))
        return;
      if ((first.TouchType != TouchEvent.TouchTypes.TouchStart) ||
          (second.TouchType != TouchEvent.TouchTypes.TouchEnd) ||
          (third.TouchType != TouchEvent.TouchTypes.TouchStart) ||
          (last.TouchType != TouchEvent.TouchTypes.TouchEnd))
        return;
      if ((first.PointerId != second.PointerId) || (second.PointerId != third.PointerId) ||
          (third.PointerId != last.PointerId))
        return;
      // Only the first pair's durations count against the system double-click time; each point is
      // compared with the third, and a hit needs both axis differences of at most 12 pixels, e.g.
      // (100,100) and (110,112) pass.
      if ((first.Duration + second.Duration > Util.MouseDoubleClickTime) ||
          // Summed up duration of both pairs is lower than double click time
          !Util.IsDoubleTapHit(first.ScreenLocation, third.ScreenLocation) ||
          // All hits are near each other
          !Util.IsDoubleTapHit(second.ScreenLocation, third.ScreenLocation) ||
          !Util.IsDoubleTapHit(third.ScreenLocation, last.ScreenLocation))
        return;
      // Consume all four items
      state.Consume(4);
      // The duration sums the first three items only; location, pointer and info come from the
      // first.
      var doubleTap = new TouchRecordItem(new TouchEvent
      {
        ElementLocation = first.ElementLocation,
        PointerId = first.PointerId,
        TouchType = TouchEvent.TouchTypes.DoubleTap
      }, first.ScreenLocation, first.Duration + second.Duration + third.Duration,
        first.Info, string.Empty, default(bool?), string.Empty, first.Owner, Rectangle.Empty, first.IsRemote, false)
      {
        HelperScreenshot = first.HelperScreenshot
      };
      // Passing all four items records them as the double tap's originals.
      state.Emit(doubleTap, items);
    }
  }
}
