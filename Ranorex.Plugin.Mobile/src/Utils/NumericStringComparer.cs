/*
 * Splits both strings into alternating digit and non-digit runs and compares them run by run: two
 * digit runs by numeric value, any other pair ordinally ignoring case. If every shared run is
 * equal, the string with fewer runs comes first. If either string is null, plain ordinal
 * comparison decides.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Orders strings with numbers in them by the numbers' values: "smali_classes2" before "smali_classes10".
    /// </summary>
    internal sealed class NumericStringComparer : IComparer<string>
    {
        private static readonly Regex partRegex = new Regex(@"\d+|\D+");

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                return string.CompareOrdinal(x, y);
            }
            var xParts = partRegex.Matches(x);
            var yParts = partRegex.Matches(y);
            for (int i = 0; i < Math.Min(xParts.Count, yParts.Count); i++)
            {
                string a = xParts[i].Value, b = yParts[i].Value;
                int result = char.IsDigit(a[0]) && char.IsDigit(b[0])
                    ? CompareNumbers(a, b)
                    : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    return result;
                }
            }
            return xParts.Count.CompareTo(yParts.Count);
        }

        private static int CompareNumbers(string a, string b)
        {
            a = a.TrimStart('0');
            b = b.TrimStart('0');
            // Comparing trimmed lengths first gives numeric order for any number of digits without
            // parsing, so nothing overflows: "10" beats "2" because 2 digits beat 1, and "007"
            // equals "7".
            return a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
        }
    }
}
