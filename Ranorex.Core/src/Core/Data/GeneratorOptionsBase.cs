/*
 * Derived option classes read their settings from a string dictionary through LoadValue, which
 * converts each value with the invariant culture and falls back to a supplied default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NLog;

namespace Ranorex.Core.Data
{
    internal abstract class GeneratorOptionsBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        protected GeneratorOptionsBase()
        {
        }

        protected static T LoadValue<T>(Dictionary<string, string> dict, string name, T defaultValue)
        {
            try
            {
                // A missing key or an unconvertible value throws here; the catch logs it at error
                // level and returns defaultValue instead.
                return (T)Convert.ChangeType(dict[name], typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "Failed to load generator option: " + e);
                return defaultValue;
            }
        }
    }
}
