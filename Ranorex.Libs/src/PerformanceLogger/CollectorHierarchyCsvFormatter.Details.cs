/*
 * Writes CSV detail rows for one collector: one row for each labeled data set, and one row for
 * data that none of its children covers.
 */
namespace Ranorex.Libs.PerformanceLogger;

internal sealed partial class CollectorHierarchyCsvFormatter<TValue, TUpdate>
{
    private void WriteCsvLabelDetails(ICollectorDataInspector<TValue> printer,
                                      string breadcumbTitle,
                                      ICollector<TValue> collector,
                                      TextWriter writer)
    {
        foreach (var labeled in collector.LabeledData)
        {
            // A null key uses the shared unlabeled label; any other key is written as label <key>,
            // appended to the breadcrumb after a pipe.
            var label = labeled.Key is null ? CollectorHierarchyFormatter.UnlabeledLabel : $"label <{labeled.Key}>";
            this.WriteCsvEntry(printer, labeled.Value, $"{breadcumbTitle}|{label}", writer);
        }
    }

    private void WriteNonAccountedDetails(ICollectorDataInspector<TValue> printer,
                                          TextWriter writer,
                                          string breadcumbTitle,
                                          ICollector<TValue> collector)
    {
        var children = collector.Children.ToList();
        // Collectors without children and the level-zero collector get no remainder row.
        if (children.Count == 0 || collector.Level == 0)
        {
            return;
        }

        TValue childrenSum = CollectorHierarchyWalker.SummarizeData(children.Select(x => x.Data));
        TValue notInChildFrame = childrenSum.SubtractFrom(collector.Data);
        // When the remainder equals default(TValue), no row is written, so a collector fully
        // covered by its children adds no line.
        if (!EqualityComparer<TValue>.Default.Equals(notInChildFrame, default))
        {
            this.WriteCsvEntry(printer, notInChildFrame, $"{breadcumbTitle}|{CollectorHierarchyFormatter.NotInAnyChildFrameLabel}", writer);
        }
    }
}
