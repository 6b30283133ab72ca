using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting.RecordItems;

namespace Ranorex.Core.Recorder.PostProcessor
{

  internal class RecordItemPostProcessor : IRecordItemPostProcessor
  {
    private readonly List<PostProcessHandler> registeredPostProcHandlers;
    private readonly Func<RecordTable> getTable;
    private readonly Func<List<RecordItem>> getResultList;

    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    public RecordItemPostProcessor(Func<RecordTable> getTable, Func<List<RecordItem>> getResultList)
    {
      this.getTable = getTable;
      this.getResultList = getResultList;

      // Register postprocessors - the order in which they have been added is the order in which they will be executed
      var mthandler = new MultiTouchHandler(getTable);
      var svh = new SetValueHandler(getTable);
      var pwsc = new ProcessWebSelectClicks(getTable);
      registeredPostProcHandlers =
      [
        MouseDoubleClicksHandler.Apply,
        MouseClicksHandler.Apply,
        pwsc.Apply,

        MouseWheelHandler.Apply,
        KeyPressesHandler.Apply,
        KeySequenceHandler.Apply,
        DurationsHandler.Apply,
        TouchDoubleTapHandler.Apply,
        TouchTapHandler.Apply,
        TouchDragHandler.Apply,
        mthandler.Apply,
        svh.Apply,

        ImeDeleteKeyPressesHandler.Apply,
        ImeMessageHandler.Apply
      ];
    }

    private IEnumerable<int> newItems = [];

    public IEnumerable<RecordItem> GetOriginalItemsFor(RecordItem i)
    {
      return map.GetOriginalItems(i);
    }

    public bool IsNewCreatedByProcessor(RecordItem i)
    {
      return newItems.Contains(GetHashForItem(i));
    }

    private int GetHashForItem(RecordItem i) => HashHelper.HashCode(GetOriginalItemsFor(i));

    private IEnumerable<int> GetHashForAllItems()
    {
      // calculate hash code of RecordItem hash code list
      return getTable().RecordedItems.Select(GetHashForItem).ToList();
    }

    private readonly PostProcessMap map = new();

    public void Process(int first, int last, bool fixDurations, bool liveProcess)
    {
      var before = GetHashForAllItems();
      getTable().RecordedItems = Process(
        [..getResultList()],
        first,
        last,
        fixDurations,
        liveProcess);
      var after = GetHashForAllItems();

      newItems = after.Except(before);

      map.Cleanup(getTable().RecordedItems);
    }

    /// <summary>
    /// Runs all registered handlers on the items in the range [first, last) of the input list.
    /// </summary>
    private List<RecordItem> Process(List<RecordItem> inputList, int first, int last, bool fixDurations, bool liveProcess)
    {
      try
      {
        if ((inputList.Count == 0) || (last <= first))
          return inputList;

        inputList = SortByTimestamp(inputList);

        var state = new PostProcessState(inputList.GetRange(first, Math.Min(inputList.Count, last) - first), map, liveProcess);
        PostProcessState current = null;
        foreach (var handler in registeredPostProcHandlers)
        {
          current = state;
          while (!current.EOF)
          {
            var position = current.I;
            handler(current);
            if (current.I <= position)
            {
              // Nothing consumed by the handler: pass the item on unchanged
              current.Emit(current.LA(1)[0]);
              current.Consume(1);
            }
          }

          state = new PostProcessState(current.Output, map, liveProcess);
        }

        if (fixDurations && (current != null))
        {
          foreach (var item in current.Output)
            FixRecordedItemDuration(item);
        }

        inputList.RemoveRange(first, Math.Min(inputList.Count, last) - first);
        if (current != null)
          inputList.InsertRange(first, current.Output);

        if (!liveProcess)
          inputList = inputList.Where(x => x is not ImeRecordItem).ToList();

        return inputList;
      }
      catch (Exception ex)
      {
        logger.Warn(() => $"Uncaught exception in Postprocessing. {ex}");
        return inputList;
      }
    }

    /// <summary>
    /// Fixes the duration of already recorded items for better replay.
    /// </summary>
    /// <param name="ri">The recorded item to fix.</param>
    private static void FixRecordedItemDuration(RecordItem ri)
    {
      if (!Configuration.Current.Recorder.UseConfiguredTimingsOnRecord)
        return;

      if (ri is DelayRecordItem dri)
      {
        if ((dri is MouseRecordItem) || (dri is MouseWheelRecordItem) || (dri is InvokeActionRecordItem))
          dri.Duration = Configuration.Current.Recorder.MouseActionTime;
        else if ((dri is KeyboardRecordItem) || (dri is KeyboardSequenceRecordItem) ||
                 (dri is RemoteKeyboardRecordItem) || (dri is SetValueRecordItem))
          dri.Duration = Configuration.Current.Recorder.KeyActionTime;
        else if (dri is TouchRecordItem tri)
          dri.Duration = (tri.TouchType == TouchEvent.TouchTypes.TouchStart)
            ? Duration.Zero // Pressed Down does not take time, so reset its duration here, since it is part of the pressed somewhere time measurement
            : Configuration.Current.Recorder.MouseActionTime; // Release does not take time, just add it to press
        else if (dri is not ValidationRecordItem)
          logger.Error(() => $"Unconsidered action type '{ri.GetType()}'.");
      }
    }

    /// <summary>
    /// Sorts the recorded items by timestamp.
    /// </summary>
    /// <param name="inputList">The input list.</param>
    /// <returns>Sorted list</returns>
    private static List<RecordItem> SortByTimestamp(List<RecordItem> inputList)
    {
      // Generate a list of index/item tuples

      var indexList = inputList.Select((x, i) => new { item = x, index = i }).ToList();

      // When existing items have the same timestamps, consider the deterministic property resulting
      // from the fact that upon take-over from another module (e.g. Web, Android, iOS, Controls, Qt, etc.)
      // into core.wpf, the items are already inserted in a certain order. This ordering property is used
      // and must be considered, amongst the usual time criterion.
      // Without this little trick, subsequent time synchronized actions could be ordered incorrectly!

      // Sort tuples, compare by timestamp and by index
      indexList.Sort((x, y) =>
      {
        // Compare instances which both implement comparable interface
        if ((x.item is ITimestamped t0) && (y.item is ITimestamped t1))
        {
          return t0.Timestamp == t1.Timestamp
              ? x.index.CompareTo(y.index)
              : t0.Timestamp.CompareTo(t1.Timestamp);
        }

        // Default value when any item does not implement required interface
        return x.index.CompareTo(y.index);
      });

      // Exclude index element from list
      return indexList.Select(x => x.item).ToList();
    }
  }
}
