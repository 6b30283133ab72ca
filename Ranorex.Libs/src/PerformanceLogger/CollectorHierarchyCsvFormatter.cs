/*
 * Writes performance-collector reports as CSV, one record per line, with the culture's list
 * separator between fields and culture formatting for values. Each section method (metadata,
 * summary, details, update stream) writes its own header row and then its data rows, and
 * WriteSectionSeparator puts a blank line between sections. Summary and detail rows share
 * WriteCsvDataHeader and WriteCsvEntry, so their columns come from the same
 * ICollectorDataInspector, with the row name in the first column. WriteEscapedCsvRecordField
 * decides for each value whether to quote it, using CollectorHierarchyFormatter.IsNumeric.
 */
using System.Globalization;

namespace Ranorex.Libs.PerformanceLogger;

internal sealed partial class CollectorHierarchyCsvFormatter<TValue, TUpdate>
    : ICollectorHierarchyFormatter<TValue, TUpdate>
    where TValue : ICanAddTo<TValue>, ICanSubtractFrom<TValue>
    where TUpdate : ICanAddTo<TValue>
{
    private readonly CultureInfo culture;
    private readonly string fieldSeparator;

    public CollectorHierarchyCsvFormatter(CultureInfo culture)
    {
        this.culture = culture;
        // Fields are split by the culture's list separator, not a fixed comma, and every record
        // this instance writes uses that same separator.
        fieldSeparator = culture.TextInfo.ListSeparator;
    }

    public void WriteSectionSeparator(TextWriter writer)
    {
        writer.WriteLine();
    }

    public void WriteMetadata(IEnumerable<ICollectorHierarchy<TValue>> hierarchies,
                              IEnumerable<KeyValuePair<string, string>> metadata,
                              TextWriter writer)
    {
        if (writer is null)
        {
            throw new ArgumentNullException(nameof(writer));
        }

        // The header cells are quoted literally here. Keys and values below go through
        // WriteEscapedCsvRecordField, so both come out as quoted strings with any embedded quotes
        // doubled.
        writer.WriteLine($"\"key\"{fieldSeparator}\"value\"");
        foreach (var entry in metadata)
        {
            WriteEscapedCsvRecordField(entry.Key, writer, culture);
            writer.Write(fieldSeparator);
            WriteEscapedCsvRecordField(entry.Value, writer, culture);
            writer.WriteLine();
        }
    }

    public void WriteSummary(string title,
                             IEnumerable<Group<string, TValue>> summarizedData,
                             ICollectorDataInspector<TValue> printer,
                             TextWriter writer)
    {
        this.WriteCsvDataHeader($"Collector ({title})", printer, writer);

        foreach (var entry in summarizedData)
        {
            this.WriteCsvEntry(printer, entry.Value, entry.Key, writer);

            // Only immediate children are written, and each child row is named "parent|child". For
            // example, key "Load" with child "Parse" gives the row name "Load|Parse".
            if (entry.ImmediateGroupedChildren is { } children)
            {
                foreach (var child in children)
                {
                    this.WriteCsvEntry(printer, child.Value, $"{entry.Key}|{child.Key}", writer);
                }
            }
        }
    }

    public void WriteDetails(IEnumerable<KeyValuePair<int, ICollector<TValue>>> collectors,
                             ICollectorDataInspector<TValue> printer,
                             TextWriter writer)
    {
        this.WriteCsvDataHeader("Collector Path", printer, writer);

        // Holds the identifiers on the path from the top collector to the current one. Its depth
        // is trimmed to the entry's level before each push.
        var breadcumbs = new Stack<string>();

        foreach (var entry in collectors)
        {
            // entry.Key is the collector's depth, so popping down to that count drops the previous
            // sibling and anything deeper. With depths A=0, B=1, C=2, D=1, the stack [C,B,A] is
            // popped to [A] when D arrives, then D is pushed, giving "A|D".
            while (breadcumbs.Count > entry.Key)
            {
                breadcumbs.Pop();
            }

            breadcumbs.Push(CollectorHierarchyFormatter.FormatIdentifier(entry.Value));

            // Stack.ToArray lists the top element first, so the array is reversed to put the root
            // leftmost before joining with '|'.
            var breadcumbsArray = breadcumbs.ToArray();
            Array.Reverse(breadcumbsArray);
            var breadcumbTitle = string.Join("|", breadcumbsArray);

            this.WriteCsvEntry(printer, entry.Value.Data, breadcumbTitle, writer);

            // The label rows and the non-accounted rows for this collector come after its own row
            // and receive the same breadcrumb title.
            this.WriteCsvLabelDetails(printer, breadcumbTitle, entry.Value, writer);

            this.WriteNonAccountedDetails(printer, writer, breadcumbTitle, entry.Value);
        }
    }

    public void WriteUpdateStream(IEnumerable<UpdateEntry> labeledUpdateStream,
                                  ICollectorDataInspector<TUpdate> printer,
                                  TextWriter writer)
    {
        writer.WriteLine($"Collector Level{fieldSeparator}Collector Name{fieldSeparator}Collector Bucket{fieldSeparator}Update Label{fieldSeparator}Update");
        foreach (var entry in labeledUpdateStream)
        {
            // Level, name, bucket and label are interpolated directly into the record. The
            // update's fields follow, each formatted with the culture.
            writer.Write($"{entry.Collector.Level}{fieldSeparator}{entry.Collector.Name}{fieldSeparator}{entry.Collector.Bucket}{fieldSeparator}{entry.Label}");

            // The printer works on TUpdate, so each entry's value is cast to that type before its
            // fields are read.
            foreach (var field in printer.GetFieldValues((TUpdate)entry.Value))
            {
                writer.Write(fieldSeparator);
                writer.Write(string.Format(culture, "{0}", field));
            }

            writer.WriteLine();
        }
    }

    /// <summary>
    /// Writes one field per RFC 4180. A null value writes nothing, which leaves an empty field.
    /// Types that IsNumeric accepts are written bare. Everything else is wrapped in double quotes
    /// with inner quotes doubled, so say "hi" becomes "say ""hi""". Decimal is not in IsNumeric's
    /// list, so decimals are quoted.
    /// </summary>
    private static void WriteEscapedCsvRecordField<T>(T value, TextWriter writer, CultureInfo culture)
    {
        if (value is null)
        {
            return;
        }

        // RFC 4180
        bool? number = CollectorHierarchyFormatter.IsNumeric(value);
        if (number != true)
        {
            writer.Write('"');
        }

        string stringValue = string.Format(culture, "{0}", value);
        if (number != true)
        {
            stringValue = stringValue.Replace(@"""", @"""""");
        }

        writer.Write(stringValue);

        if (number != true)
        {
            writer.Write('"');
        }
    }

    private void WriteCsvDataHeader(string firstColumn,
                                    ICollectorDataInspector<TValue> printer,
                                    TextWriter writer)
    {
        var names = printer.GetFieldNames();
        var dimensions = printer.GetFieldDimensions();

        // The first header cell names the row-label column. Each further cell is the field name
        // with its unit, e.g. "Time [ms]". dimensions is indexed in step with names, so it needs
        // at least as many entries.
        WriteEscapedCsvRecordField(firstColumn, writer, this.culture);

        for (int i = 0, count = names.Length; i < count; i++)
        {
            writer.Write(fieldSeparator);
            WriteEscapedCsvRecordField(
                CollectorHierarchyFormatter.FormatFieldTitle(names[i], dimensions[i]), writer, this.culture);
        }

        writer.WriteLine();
    }

    private void WriteCsvEntry(ICollectorDataInspector<TValue> printer,
                               TValue value,
                               string name,
                               TextWriter writer)
    {
        WriteEscapedCsvRecordField(name, writer, this.culture);
        this.WriteCsvDataFields(printer, value, writer);
        writer.WriteLine();
    }

    private void WriteCsvDataFields(ICollectorDataInspector<TValue> printer,
                                    TValue value,
                                    TextWriter writer)
    {
        // Each value is preceded by the separator, so a row with N values has N separators after
        // its name, the same as the header.
        foreach (var field in printer.GetFieldValues(value))
        {
            writer.Write(fieldSeparator);
            WriteEscapedCsvRecordField(field, writer, this.culture);
        }
    }
}
