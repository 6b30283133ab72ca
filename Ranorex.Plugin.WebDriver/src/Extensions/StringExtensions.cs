/*
 * Parses a semicolon-separated "x;y;width;height" string of invariant-culture decimals into a
 * Rectangle, truncating each value toward zero.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Ranorex.Plugin.Extensions
{
    internal static class StringExtensions
    {
        public static Rectangle ToRectangle(this string s)
        {
            // Empty entries are dropped, so "1;;2;3;4" still yields four values. Fewer than four
            // values throws IndexOutOfRangeException.
            var values = s.Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries);
            // Example: "10.7;5;100.2;40" gives (10, 5, 100, 40), because the int cast truncates
            // rather than rounds.
            var x = (int)Single.Parse(values[0], CultureInfo.InvariantCulture);
            var y = (int)Single.Parse(values[1], CultureInfo.InvariantCulture);
            var width = (int)Single.Parse(values[2], CultureInfo.InvariantCulture);
            var height = (int)Single.Parse(values[3], CultureInfo.InvariantCulture);

            return new Rectangle(x, y, width, height);
        }
    }
}
