using System;
using System.Drawing;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder.PostProcessor
{
  // Finalize multi touches: If there is a sequence of 4 touches (1 and 2 start and then end), and the sequence met validation conditions,
  // then all four touches are bound to the element of the first touch with their locations relative to it.
  internal class MultiTouchHandler
  {
    readonly Func<RecordTable> getTable;

    public MultiTouchHandler(Func<RecordTable> getTable)
    {
      this.getTable = getTable;
    }

    public void Apply(PostProcessState state)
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
      if ((first.TouchType != TouchEvent.TouchTypes.TouchStart) ||
          (second.TouchType != TouchEvent.TouchTypes.TouchStart) ||
          (third.TouchType != TouchEvent.TouchTypes.TouchEnd) ||
          (last.TouchType != TouchEvent.TouchTypes.TouchEnd))
        return;
      // Check if two independent touches were started (by checking pointer ids)
      if ((first.PointerId == third.PointerId && second.PointerId == last.PointerId && second.PointerId != third.PointerId)
          || (first.PointerId == last.PointerId && second.PointerId == third.PointerId && second.PointerId != last.PointerId))
      {
        // Finalize multi touch
        var firstItem = first;
        var ptTarget = Util.GetRelativePixels(firstItem);
        var targetRect = firstItem.Info.Element.ScreenRectangle;

        // Snapshot: This is used since some fields might be reset
        var ptManipulationStart = firstItem.ScreenLocation;
        var ptSecondStart = second.ScreenLocation;
        var ptSecondEnd = third.ScreenLocation;
        var ptMultiEnd = last.ScreenLocation;

        // Update element info since might be already outdated (e.g. transition from ListItem to ListItem via double click set
        // to ListView instead of ListItem)
        UpdateTouchElementInfo(firstItem);

        // Do not use recent element for pointer position since might not be cached (e.g. transition from ListItem to ListItem results in ListView)
        var offsetTarget = firstItem.Info.Element.ScreenRectangle;
        ptTarget.Offset(targetRect.X - offsetTarget.X, targetRect.Y - offsetTarget.Y);

        var ptSecondPoint = new Point(
          ptSecondStart.X - ptManipulationStart.X + ptTarget.X,
          ptSecondStart.Y - ptManipulationStart.Y + ptTarget.Y);

        var ptMultiPoint = new Point(
          ptSecondEnd.X - ptManipulationStart.X + ptTarget.X,
          ptSecondEnd.Y - ptManipulationStart.Y + ptTarget.Y);

        var ptMultiLast = new Point(
          ptMultiEnd.X - ptManipulationStart.X + ptTarget.X,
          ptMultiEnd.Y - ptManipulationStart.Y + ptTarget.Y);

        // Snapshot end

        last.Info.Id = third.Info.Id = second.Info.Id = firstItem.Info.Id;
        last.Info.Path = third.Info.Path = second.Info.Path = firstItem.Info.Path;
        last.Info.Element = null;
        third.Info.Element = null;
        second.Info.Element = null;
        last.Info.LiveReferenceElement = null;
        third.Info.LiveReferenceElement = null;
        second.Info.LiveReferenceElement = null;

        first.ElementLocation = new Location(ptTarget);
        second.ElementLocation = new Location(ptSecondPoint);
        third.ElementLocation = new Location(ptMultiPoint);
        last.ElementLocation = new Location(ptMultiLast);
      }
    }

    // Travels parent tree of input item to detect a parent list element above a list-item. If such an element was detected,
    // item is changed to that list element. Keep in mind that item is an entry to the repository in worst case!

    void UpdateTouchElementInfo(TouchRecordItem tre)
    {
      var currentInfo = tre.Info;
      ElementInfo unwindByOneNode = tre.Info;

      var alreadyTraversedOneListItem = false;
      while (currentInfo != null)
      {
        if (alreadyTraversedOneListItem && (currentInfo.Element != null) &&
            ((Capability) currentInfo.Element.Role == (Capability) Role.List))
        {
          // Found desired node
          unwindByOneNode = currentInfo;
          break;
        }

        if ((currentInfo.Element != null) &&
            ((Capability) currentInfo.Element.Role == (Capability) Role.ListItem))
        {
          alreadyTraversedOneListItem = true;
        }

        currentInfo = currentInfo.Parent;
      }

      tre.Info = unwindByOneNode;

      // The following updates need to be done since info might have been copied by value due to call by ref semantics of RecordItems
      var tab = getTable();
      tab.PathElementMap[tre.Info.Path] = tre.Info;
      RepositoryGenerator.UpdateRepositoryWithRecordItem(tab.Repository, tre, tab.PathElementMap, null, Configuration.Current);
    }
  }
}
