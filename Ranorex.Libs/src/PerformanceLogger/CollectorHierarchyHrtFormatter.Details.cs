/*
 * Writes the detail entries for one collector in the human-readable text output. Each labeled data
 * item gets its own entry. A further entry shows the collector's data not covered by its children.
 * Both kinds go through WriteHrtEntry with the same indent marker and name field width.
 */
namespace Ranorex.Libs.PerformanceLogger;

internal sealed partial class CollectorHierarchyHrtFormatter<TValue, TUpdate>
{
    private static void WriteLabeledDataDetails(ICollectorDataInspector<TValue> printer,
                                                TextWriter writer,
                                                ICollector<TValue> collector,
                                                string indentMarker,
                                                int nameFieldLength)
    {
        foreach (var labeled in collector.LabeledData)
        {
            // A null key becomes the shared unlabeled text; any other key is wrapped, so key "io"
            // prints as "label <io>".
            var label = labeled.Key is null ? CollectorHierarchyFormatter.UnlabeledLabel : $"label <{labeled.Key}>";
            WriteHrtEntry(printer, writer, labeled.Value, label, indentMarker, nameFieldLength);
        }
    }

    private static void WriteUnaccountedDetails(ICollectorDataInspector<TValue> printer,
                                                TextWriter writer,
                                                ICollector<TValue> collector,
                                                string indentMarker,
                                                int nameFieldLength)
    {
        var children = collector.Children.ToList();
        // Nothing is written for a leaf collector or for the level 0 collector.
        if (children.Count == 0 || collector.Level == 0)
        {
            return;
        }

        // The children's data is combined into one value with SummarizeData, then taken against
        // the collector's own data.
        TValue childrenSum = CollectorHierarchyWalker.SummarizeData(children.Select(x => x.Data));
        TValue notInChildFrame = childrenSum.SubtractFrom(collector.Data);
        // A remainder equal to default(TValue) is left out, so an exact match between a collector
        // and its children writes no extra entry.
        if (!EqualityComparer<TValue>.Default.Equals(notInChildFrame, default))
        {
            WriteHrtEntry(printer, writer, notInChildFrame, CollectorHierarchyFormatter.NotInAnyChildFrameLabel, indentMarker, nameFieldLength);
        }
    }
}
