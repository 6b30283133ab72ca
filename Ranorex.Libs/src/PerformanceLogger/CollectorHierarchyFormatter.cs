/*
 * Helpers shared by the CSV and text formatters: runtime type checks on field values, the text for
 * collector identifiers and column titles, and two fixed labels for synthetic rows.
 */
using System.Text;

namespace Ranorex.Libs.PerformanceLogger;

internal static class CollectorHierarchyFormatter
{
    /// <summary>
    /// The text formatter also uses these labels to size its label column.
    /// </summary>
    internal const string UnlabeledLabel = "<unlabeled>";
    internal const string NotInAnyChildFrameLabel = "<not in child frame>";

    /// <summary>
    /// Returns null for a null value. Otherwise it returns true only when the runtime type is one
    /// of the listed integer types, float or double; decimal and every other type give false.
    /// Callers test "== true" or "!= true", so null behaves as non-numeric.
    /// </summary>
    internal static bool? IsNumeric<T>(T value)
    {
        if (value is null)
        {
            return null;
        }

        Type type = value.GetType();
        return type == typeof(short)
            || type == typeof(int)
            || type == typeof(long)
            || type == typeof(ushort)
            || type == typeof(uint)
            || type == typeof(ulong)
            || type == typeof(nint)
            || type == typeof(nuint)
            || type == typeof(float)
            || type == typeof(double)
            || type == typeof(byte)
            || type == typeof(sbyte);
    }

    /// <summary>
    /// Same as IsNumeric without float and double. A float therefore gets IsNumeric true and
    /// IsPreciseNumeric false, which the text formatter uses to choose exponent notation.
    /// </summary>
    internal static bool? IsPreciseNumeric<T>(T value)
    {
        if (value is null)
        {
            return null;
        }

        Type type = value.GetType();
        return type == typeof(short)
               || type == typeof(int)
               || type == typeof(long)
               || type == typeof(ushort)
               || type == typeof(uint)
               || type == typeof(ulong)
               || type == typeof(nint)
               || type == typeof(nuint)
               || type == typeof(byte)
               || type == typeof(sbyte);
    }

    /// <summary>
    /// Returns the name, followed by a space and the bucket when Bucket is not null. For example,
    /// name "Render" with bucket 3 gives "Render 3".
    /// </summary>
    internal static string FormatIdentifier<TValue>(ICollector<TValue> collector)
    {
        var stringBuilder = new StringBuilder();

        stringBuilder.Append(collector.Name);
        if (collector.Bucket is { } bucket)
        {
            stringBuilder.Append(' ');
            stringBuilder.Append(bucket);
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Appends the unit in brackets unless it is null or empty: ("Time", "ms") gives "Time [ms]"
    /// and ("Count", "") gives "Count".
    /// </summary>
    internal static string FormatFieldTitle(string name,
                                            string unit)
    {
        var stringBuilder = new StringBuilder();

        stringBuilder.Append(name);
        if (!string.IsNullOrEmpty(unit))
        {
            stringBuilder.Append(" [");
            stringBuilder.Append(unit);
            stringBuilder.Append(']');
        }

        return stringBuilder.ToString();
    }
}
