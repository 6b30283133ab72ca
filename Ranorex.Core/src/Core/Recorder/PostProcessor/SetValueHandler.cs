#region

using System;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace Ranorex.Core.Recorder.PostProcessor
{
  // Since SetValueRecordItems are already sorted, we only need to determine the last element of such sequence(s),
  // and consume them. The emitted action is the last SetValueRecordItem in the sequence (who has
  // the final text), however, the RecordItems of the original actions will become part of the (emitted) action data.
  internal class SetValueHandler
  {
    readonly Func<RecordTable> getTable;

    public SetValueHandler(Func<RecordTable> getTable)
    {
      this.getTable = getTable;
    }

    public void Apply([NotNull] PostProcessState state)
    {
      if (getTable().RecordingMode != RecordTable.RecorderMode.Mobile)
        return;

      int k = 1;
      SetValueRecordItem first = null, last = null;

      while(true)
      {
        var items = state.LA(k);
        var item = items?[k - 1] as SetValueRecordItem;

        if ((items == null) || (item == null))
          break;

        if (first == null)
        {
          first = item;
        }
        else if (!Equals(first.RepoItemInfo, item.RepoItemInfo) ||
                 !String.Equals(first.AttributeName, item.AttributeName, StringComparison.OrdinalIgnoreCase))
        {
          break;
        }

        last = item;

        k++;
      }

      if (k > 1)
      {
        var consumed = state.LA(k - 1);
        state.Consume(k - 1);
        state.Emit(last, consumed);
      }
    }
  }
}
