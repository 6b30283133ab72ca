/*
 * Acts as a cursor over the input items: handlers peek ahead with LA, advance with Consume, and
 * append results to Output with Emit, which also stores each result's source items in the shared
 * map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal class PostProcessState
  {
    readonly List<RecordItem> Input;
    readonly PostProcessMap postProcessMap;
    int i;

    public List<RecordItem> Output { get; } = new();

    public PostProcessState(List<RecordItem> input, PostProcessMap map, bool isLivePostProcess)
    {
      Input = input;
      IsLivePostProcess = isLivePostProcess;
      postProcessMap = map;
    }

    public bool EOF => i >= Input.Count;

    public int I => i;

    public bool IsLivePostProcess { get; set; }

    public RecordItem[] LA(int k)
    {
      // Returns null rather than a short array when fewer than k items remain; e.g. with 3 items
      // left, LA(4) is null.
      if (!canLA(k))
        return null;

      var result = new RecordItem[k];
      Input.CopyTo(i, result, 0, k);

      return result;
    }

    public void Consume(int k)
    {
      if (k <= 0)
        return;

      if (!canLA(k))
      {
        // Steps k down until it fits, so Consume(5) with 3 items left moves the cursor to the end.
        Consume(k - 1); // Whoops, just consume as much as we can.
        return;
      }

      i += k; // offset by items that were consumed already
    }

    public void Emit(RecordItem item, [AllowNull] params RecordItem[] createdFrom)
    {
      item.CheckNotNull(nameof(item));

      postProcessMap.Add(item, createdFrom);

      Output.Add(item);
    }

    private bool canLA(int k) => i + k <= Input.Count;
  }
}
