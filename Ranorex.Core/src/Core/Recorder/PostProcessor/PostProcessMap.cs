/*
 * Records which input items each emitted item was built from, so any item can be traced back to
 * its originals; Cleanup drops entries whose items are gone.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Recorder;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal class PostProcessMap
  {
    readonly Dictionary<RecordItem, List<RecordItem>> mapping = new Dictionary<RecordItem, List<RecordItem>>();

    public void Add(RecordItem created, params RecordItem[] createdFrom)
    {
      if ((createdFrom != null) && createdFrom.Any())
        mapping[created] = new List<RecordItem>(createdFrom);
    }

    public IEnumerable<RecordItem> GetOriginalItems(RecordItem i)
    {
      if (mapping.ContainsKey(i))
        return mapping[i];
      // An item with no entry, such as one passed through unchanged, counts as its own single
      // original.
      return new List<RecordItem> {i};
    }

    public void Cleanup(IEnumerable<RecordItem> existing)
    {
      var orphans = mapping.Keys.Except(existing).ToList();
      foreach (var orphan in orphans)
        mapping.Remove(orphan);
    }
  }
}
