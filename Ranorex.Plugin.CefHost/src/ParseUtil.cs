/*
 * Parses the semicolon-separated numbers that page scripts return into rectangles and points, and
 * plain numbers into floats. Parsing always uses the invariant culture, so "." is the decimal
 * mark. Every parser returns null instead of throwing when the text is null, has the wrong number
 * of parts, or holds a part that is not a number.
 */
using System.Drawing;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Reads the values that page scripts return as text ("x;y;w;h", "x;y", numbers).
    /// </summary>
    internal static class ParseUtil
    {
        /// <summary>
        /// The rectangle in the "value" of a script result, or null.
        /// </summary>
        public static Rectangle? ParseRectangle(this CefResult<JToken> result)
        {
            // An error result yields null without reading the value.
            return result.IsError ? null : ParseRectangle(result.Success?.Value<string>("value"));
        }

        public static Rectangle? ParseRectangle(string value)
        {
            var parts = Split(value, 4);
            return parts == null ? (Rectangle?)null : new Rectangle(parts[0], parts[1], parts[2], parts[3]);
        }

        public static Point? ParsePosition(string value)
        {
            var parts = Split(value, 2);
            return parts == null ? (Point?)null : new Point(parts[0], parts[1]);
        }

        public static float? TryParseFloat(string value)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : (float?)null;
        }

        private static int[] Split(string value, int count)
        {
            var parts = value?.Split(';');
            // The part count must match exactly: "1;2;3" is rejected as a rectangle and as a
            // position.
            if (parts == null || parts.Length != count)
                return null;
            var numbers = new int[count];
            for (var i = 0; i < count; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                    return null;
                // A part may carry a fraction, and the cast truncates toward zero, so "10.7;-3.9"
                // gives 10 and -3.
                numbers[i] = (int)number;
            }
            return numbers;
        }
    }
}
