/*
 * Converts values to pipe text and back using three cases: strings pass through unchanged, enums
 * use their names, and IConvertible values are read and written in the invariant culture.
 */
using System;
using System.Globalization;

namespace Ranorex.Core.Injection
{
    /// <summary>
    /// Text form of values sent over the native pipe: strings as they are, enums by name, other
    /// convertible values in the invariant culture.
    /// </summary>
    internal static class PipeMarshalCodec
    {
        internal static string Encode(object value)
        {
            if (value is string text)
                return text;
            if (value is Enum)
                return value.ToString();
            // The invariant culture keeps the text the same on every machine locale, so 1.5 is
            // written as "1.5" and never as "1,5".
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static bool TryDecode(string payload, Type type, out object value)
        {
            // Value stays null whenever false is returned, because it is only assigned after a
            // conversion succeeds.
            value = null;
            try
            {
                // An object target has no type to convert into, so it receives the raw text.
                if (type == typeof(string) || type == typeof(object))
                    value = payload;
                else if (type.IsEnum)
                    value = Enum.Parse(type, payload);
                else if (typeof(IConvertible).IsAssignableFrom(type))
                    value = Convert.ChangeType(payload, type, CultureInfo.InvariantCulture);
                else
                    return false;
                return true;
            }
            catch (FormatException)
            {
                // Text that cannot be parsed ends here, for example "abc" decoded as int.
                return false;
            }
            catch (OverflowException)
            {
                // A number outside the range of the type ends here, for example "300" decoded as
                // byte.
                return false;
            }
            catch (ArgumentException)
            {
                // Enum.Parse ends here when the name matches no member of the enum.
                return false;
            }
        }
    }
}
