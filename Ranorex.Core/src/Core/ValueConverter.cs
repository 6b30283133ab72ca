/*
 * Exposes a public static facade over ValueConverterImpl for turning strings into typed values and
 * values back into strings. Every method passes its arguments on unchanged and returns the result
 * from ValueConverterImpl, except custom converter registration, which first wraps the caller's
 * delegates.
 */
using System;
using Ranorex.Libs;

namespace Ranorex.Core
{
    /// <summary>
    /// Converts values from and to their string representation (the form used in recordings,
    /// repositories and test suites).
    /// </summary>
    public static class ValueConverter
    {
        public static void RegisterCustomConverter(Type type, ValueFromStringDelegate fromConv, ValueToStringDelegate toConv)
        {
            // The two lambdas adapt ValueFromStringDelegate and ValueToStringDelegate to the
            // parameter types this RegisterCustomConverter takes. The captured delegates run only
            // when a value of that type is actually converted, so they are not invoked at
            // registration.
            ValueConverterImpl.RegisterCustomConverter(type, s => fromConv(s), o => toConv(o));
        }

        public static T ArgumentFromString<T>(string argName, string value)
        {
            return ValueConverterImpl.ArgumentFromString<T>(argName, value);
        }

        public static T FromString<T>(string value)
        {
            return ValueConverterImpl.FromString<T>(value);
        }

        public static object FromString(string value, Type targetType)
        {
            return ValueConverterImpl.FromString(value, targetType);
        }

        public static bool TryFromString<T>(string value, out object result)
        {
            return ValueConverterImpl.TryFromString<T>(value, out result);
        }

        public static bool TryFromString(string value, Type targetType, out object result)
        {
            return ValueConverterImpl.TryFromString(value, targetType, out result);
        }

        public static string ToDefaultString(Type targetType)
        {
            return ValueConverterImpl.ToDefaultString(targetType);
        }

        public static string ToFriendlyString(object value)
        {
            return ValueConverterImpl.ToFriendlyString(value);
        }

        public static string ToString(object value)
        {
            return ValueConverterImpl.ToString(value);
        }

        public static string ToString(object value, string defaultFormat)
        {
            return ValueConverterImpl.ToString(value, defaultFormat);
        }
    }
}
