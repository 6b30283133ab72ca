/*
 * Writes performance-collector reports as aligned plain text. Each section gets a title underlined
 * with '=' and a column header from WriteHrtHeader. Methods that size columns first copy their
 * input into a list and measure the longest label, including indentation and the synthetic label
 * constants, then pad every row to that width so the value columns line up. WriteHrtFields puts
 * each value in a 14-wide column followed by its unit, and doubles are scaled to an SI prefix by
 * ToEngineering and GetSIPrefix. Nesting is shown with markers from GetIndentMarker.
 */
using System.Globalization;
using System.Text;

namespace Ranorex.Libs.PerformanceLogger;

internal sealed partial class CollectorHierarchyHrtFormatter<TValue, TUpdate>
    : ICollectorHierarchyFormatter<TValue, TUpdate>
    where TValue : ICanAddTo<TValue>, ICanSubtractFrom<TValue>
    where TUpdate : ICanAddTo<TValue>
{
    /// <summary>
    /// Prefixed to child rows. Its length is subtracted from the label width so indented rows keep
    /// their value columns aligned.
    /// </summary>
    private const string IndentMarker = "-   ";

    private readonly CultureInfo culture;

    public CollectorHierarchyHrtFormatter(CultureInfo culture)
    {
        this.culture = culture;
    }

    public void WriteSectionSeparator(TextWriter writer)
    {
        writer.WriteLine();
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

        writer.WriteLine("Metadata");
        writer.WriteLine("========");
        writer.WriteLine();
        // Copied into a list because the entries are read twice: once to measure the keys and once
        // to write them.
        var metadataList = new List<KeyValuePair<string, string>>(metadata);
        int longestKeyLength = 0;
        foreach (var entry in metadataList)
        {
            longestKeyLength = Math.Max(longestKeyLength, entry.Key.Length);
        }
        // Keys are right-aligned to the longest key plus one. Keys "a" and "host" give "{0,5}:
        // {1}", so "a" prints as four spaces followed by "a: ".
        string format = $"{{0,{longestKeyLength + 1}}}: {{1}}";
        foreach (var entry in metadataList)
        {
            writer.WriteLine(format, entry.Key, entry.Value);
        }
    }

    public void WriteSummary(string title,
                             IEnumerable<Group<string, TValue>> summarizedData,
                             ICollectorDataInspector<TValue> printer,
                             TextWriter writer)
    {
        writer.WriteLine($"Summary, {title}");
        // The underline is as long as "Summary, " plus the title: nine '=' characters plus one per
        // title character.
        writer.WriteLine($"========={new string('=', title.Length)}");
        writer.WriteLine();

        var entries = new List<Group<string, TValue>>(summarizedData);

        int longestLabelLength = 0;
        foreach (var entry in entries)
        {
            longestLabelLength = Math.Max(longestLabelLength, entry.Key.Length);
            if (entry.ImmediateGroupedChildren is {} children)
            {
                foreach (var child in children)
                {
                    // Child labels are measured with the indent marker included, because they are
                    // printed after it.
                    longestLabelLength = Math.Max(longestLabelLength, IndentMarker.Length + child.Key.Length);
                }
            }
        }

        title = $"Collector {title}";
        // A "<not in child frame>" row can appear under any parent, so its indented length also
        // counts toward the width.
        longestLabelLength = Math.Max(longestLabelLength, IndentMarker.Length + CollectorHierarchyFormatter.NotInAnyChildFrameLabel.Length);

        longestLabelLength = Math.Max(title.Length, longestLabelLength);
        // Labels are left-aligned with one spare column; a width of 20 gives "{0,-21}".
        string labelFormat = $"{{0,-{longestLabelLength + 1}}}";
        WriteHrtHeader(title, longestLabelLength + 1, printer, writer);

        foreach (var entry in entries)
        {
            writer.Write(labelFormat, entry.Key);
            WriteHrtFields(printer, entry.Value, writer);
            writer.WriteLine();

            if (entry.ImmediateGroupedChildren is {} children && children.Count > 0)
            {
                // The marker's length is subtracted so that marker plus label is exactly as wide
                // as a top-level label.
                string childLabelFormat = $"{IndentMarker}{{0,-{longestLabelLength + 1 - IndentMarker.Length}}}";

                // Children whose key starts with "label <" are left out of this sum. A remainder
                // row is written only if the sum is not default(TValue) and the value SubtractFrom
                // derives from the sum and the parent's value is also non-default. That row comes
                // before the children.
                TValue childrenSum = CollectorHierarchyWalker.SummarizeData(
                    children.Where(x => !x.Key.StartsWith("label <")).Select(x => x.Value));
                if (!EqualityComparer<TValue>.Default.Equals(childrenSum, default))
                {
                    TValue notInChildFrame = childrenSum.SubtractFrom(entry.Value);
                    if (!EqualityComparer<TValue>.Default.Equals(notInChildFrame, default))
                    {
                        writer.Write(childLabelFormat, CollectorHierarchyFormatter.NotInAnyChildFrameLabel);
                        WriteHrtFields(printer, notInChildFrame, writer);
                        writer.WriteLine();
                    }
                }

                foreach (var child in children)
                {
                    writer.Write(childLabelFormat, child.Key);
                    WriteHrtFields(printer, child.Value, writer);
                    writer.WriteLine();
                }
            }
        }
    }

    public void WriteDetails(IEnumerable<KeyValuePair<int, ICollector<TValue>>> collectors,
                             ICollectorDataInspector<TValue> printer,
                             TextWriter writer)
    {
        writer.WriteLine("Details");
        writer.WriteLine("=======");
        writer.WriteLine();

        // Copied into a list because the sequence is read twice: once to measure widths and once
        // to write rows.
        var collectorsList= new List<KeyValuePair<int, ICollector<TValue>>>(collectors);
        int deepestIndent = 0;
        int longestTitle = 0;
        foreach (var entry in collectorsList)
        {
            deepestIndent = Math.Max(deepestIndent, entry.Key);
            longestTitle = Math.Max(longestTitle, CollectorHierarchyFormatter.FormatIdentifier(entry.Value).Length);
        }

        // The width also covers the two synthetic labels used by detail rows. It then adds the
        // indent for the deepest level, which is four characters per level.
        longestTitle = Math.Max(longestTitle, Math.Max(CollectorHierarchyFormatter.UnlabeledLabel.Length, CollectorHierarchyFormatter.NotInAnyChildFrameLabel.Length));

        longestTitle += GetIndentMarker(deepestIndent).Length;

        var title = "Collector Path";
        longestTitle = Math.Max(title.Length, longestTitle);
        WriteHrtHeader(title, longestTitle + 1, printer, writer);

        foreach (var entry in collectorsList)
        {
            var collector = entry.Value;

            // Write Collector Entry
            var indentMarker = GetIndentMarker(entry.Key);
            // Subtracting the marker keeps columns aligned at every depth. With longestTitle 20, a
            // level-1 row gets "-   " plus a 17-wide label, 21 characters in all, the same as a
            // level-0 row.
            int fieldLength = longestTitle + 1 - indentMarker.Length;
            // Top-level collectors show SummarizeRoot's result instead of their own Data.
            TValue data = collector.Level == 0
                ? CollectorHierarchyWalker.SummarizeRoot(collector)
                : collector.Data;
            WriteHrtEntry(printer, writer, data,
                CollectorHierarchyFormatter.FormatIdentifier(collector), indentMarker, fieldLength);

            // Labeled rows and unaccounted rows are written one level deeper than their collector.
            indentMarker = GetIndentMarker(entry.Key + 1);
            fieldLength = longestTitle + 1 - indentMarker.Length;
            WriteLabeledDataDetails(printer, writer, collector, indentMarker, fieldLength);
            WriteUnaccountedDetails(printer, writer, collector, indentMarker, fieldLength);
        }
    }

    public void WriteUpdateStream(IEnumerable<UpdateEntry> labeledUpdateStream,
                                  ICollectorDataInspector<TUpdate> printer,
                                  TextWriter writer)
    {
        writer.WriteLine("Update Stream");
        writer.WriteLine("=============");
        writer.WriteLine();

        foreach (var entry in labeledUpdateStream)
        {
            // Fixed widths: level right-aligned in 4 characters, name, bucket and label
            // left-aligned in 20, and each field right-aligned in 15. Longer text is not cut, so
            // it pushes the rest of the row along.
            writer.Write("{0,4} {1,-20} {2,-20} {3,-20}",
                entry.Collector.Level, entry.Collector.Name, entry.Collector.Bucket, entry.Label);

            foreach (var field in printer.GetFieldValues((TUpdate)entry.Value))
            {
                writer.Write(" {0,15}", field);
            }

            writer.WriteLine();
        }
    }

    private static void WriteHrtEntry(ICollectorDataInspector<TValue> printer,
                                      TextWriter writer,
                                      TValue value,
                                      string label,
                                      string indentMarker,
                                      int nameFieldLength)
    {
        writer.Write("{0}", indentMarker);
        writer.Write("{0," + -nameFieldLength + "}", label);
        WriteHrtFields(printer, value, writer);
        writer.WriteLine();
    }

    /// <summary>
    /// Returns four characters per level. Level 0 gives nothing and level 1 gives the marker.
    /// Deeper levels get (level - 1) groups of four spaces before the marker, so level 3 gives 8
    /// spaces and then "-   ". The StringBuilder capacity equals that length.
    /// </summary>
    private static string GetIndentMarker(int level)
    {
        if (level == 0)
        {
            return string.Empty;
        }

        if (level == 1)
        {
            return IndentMarker;
        }

        var indentMarker = new StringBuilder((level - 1) * 4 + 4);
        while (--level > 0)
        {
            indentMarker.Append("    ");
        }

        indentMarker.Append(IndentMarker);
        return indentMarker.ToString();
    }

    private static void WriteHrtFields(ICollectorDataInspector<TValue> printer, TValue value, TextWriter writer)
    {
        var fld = printer.GetFieldValues(value);
        var dims = printer.GetFieldDimensions();
        for (int i = 0, count = fld.Length; i < count; i++)
        {
            // Each field takes 3 spaces, a 14-wide value, a no-break space, and the unit padded to
            // its length plus one. For doubles, an SI prefix is placed in front of the unit.
            var number = CollectorHierarchyFormatter.IsNumeric(fld[i]);
            var preciseNumber = CollectorHierarchyFormatter.IsPreciseNumeric(fld[i]);
            int fieldLength = dims[i].Length + 1;
            if (fld[i] is double d)
            {
                var engineeringString = ToEngineering(d, out var suffix);
                string format = $"   {{0,-14}}\u00A0{{1,-{fieldLength}}}";
                writer.Write(format, engineeringString, suffix + dims[i]);
            }
            else
            {
                // Numbers are right-aligned and anything else is left-aligned. Numeric types that
                // are not precise use ":e6" exponent format; doubles never reach this branch, so
                // that means float here.
                var largeFormat = number == true ? string.Empty : "-";
                var countSpecifier = number == true && preciseNumber == false ? ":e6" : string.Empty;
                string format = $"   {{0,{largeFormat}14{countSpecifier}}}\u00A0{{1,-{fieldLength}}}";
                // A null value is printed without its unit.
                writer.Write(format, fld[i], fld[i] is null ? null : dims[i]);
            }
        }
    }

    /// <summary>
    /// The header widths match WriteHrtFields. A name column of 3 + 14 (truncated to 14 characters
    /// and right-aligned), plus unit length + 2 of padding, equals the 3 + 14 + 1 + (unit length +
    /// 1) that each value uses. The dash line below follows the same widths.
    /// </summary>
    private static void WriteHrtHeader(string firstColumn, int nameColumnLenght, ICollectorDataInspector<TValue> printer, TextWriter writer)
    {
        var names = printer.GetFieldNames();
        var dims = printer.GetFieldDimensions();

        writer.Write("{0," + -nameColumnLenght + "}", firstColumn);
        for (int i = 0, count = names.Length; i < count; i++)
        {
            writer.Write("   {0,14}", names[i].Substring(0, Math.Min(names[i].Length, 14)));
            writer.Write("{0," + (dims[i].Length + 2) + "}", string.Empty);
        }
        writer.WriteLine();
        writer.Write(new string('-', nameColumnLenght));

        string largeSeperator = "   " + new string('-', 14);
        for (int i = 0, count = names.Length; i < count; i++)
        {
            writer.Write(largeSeperator);
            writer.Write("{0," + (dims[i].Length + 2) + "}", string.Empty);
        }

        writer.WriteLine();
    }

    /// <summary>
    /// Picks an exponent that is a multiple of three so the scaled value falls in [1, 1000). For
    /// 12345.0, Log10 is about 4.09, so exp = 3, the value becomes 12.345 and the suffix is "k".
    /// Padding is 2 + 3 = 5 spaces, giving "     12.345".
    /// </summary>
    private static string ToEngineering(double value, out string suffix)
    {
        int exp = (int)(Math.Floor(Math.Log10(value) / 3.0) * 3.0);
        double normalValue = value * Math.Pow(10, -exp);
        // If Log10 rounding leaves the scaled value at 1000 or more, the value moves up one
        // prefix.
        if (normalValue >= 1000)
        {
            normalValue /= 1000;
            exp += 3;
        }

        suffix = GetSIPrefix(exp);

        // Padding drops from 3 to 2 to 1 space as the integer part grows, and by one more for a
        // minus sign, so the decimal point lands in the same column. Both 5.0 and 500.0 get four
        // characters before the point, then 3 more spaces are added.
        int space = Math.Abs(normalValue) < 10 ? 3 : Math.Abs(normalValue) < 100 ? 2 : 1;
        space += normalValue < 0 ? -1 : 0;

        space += 3;
        return string.Format("{0}{1:0.0#####}", new string(' ', space), normalValue);
    }

    /// <summary>
    /// Maps an exponent to an SI prefix in steps of three. Exponents 0 to 2 give no prefix,
    /// anything above 23 gives "Y", and anything below -21 gives "y".
    /// </summary>
    private static string GetSIPrefix(int exp)
    {
        if (exp >= 0)
        {
            switch (exp)
            {
                case 0:
                case 1:
                case 2:
                    return string.Empty;
                case 3:
                case 4:
                case 5:
                    return "k";
                case 6:
                case 7:
                case 8:
                    return "M";
                case 9:
                case 10:
                case 11:
                    return "G";
                case 12:
                case 13:
                case 14:
                    return "T";
                case 15:
                case 16:
                case 17:
                    return "P";
                case 18:
                case 19:
                case 20:
                    return "E";
                case 21:
                case 22:
                case 23:
                    return "Z";
                default:
                    return "Y";
            }
        }

        switch (exp)
        {
            case -3:
            case -2:
            case -1:
                return @"m";
            case -6:
            case -5:
            case -4:
                return @"μ";
            case -9:
            case -8:
            case -7:
                return @"n";
            case -12:
            case -11:
            case -10:
                return @"p";
            case -15:
            case -14:
            case -13:
                return @"f";
            case -18:
            case -17:
            case -16:
                return @"a";
            case -21:
            case -20:
            case -19:
                return @"z";
            default:
                return @"y";
        }
    }
}
