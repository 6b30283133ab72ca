/*
 * Rebuilds a command-line string from an options object, writing "/LongName:value" for each
 * OptionAttribute property whose value text is not blank, separated by single spaces. GetValue
 * reads the property directly, or looks the option's long name up in the property's dictionary
 * when its type implements IExtendedOptions. Secret options are replaced with a fixed mask.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;

using Ranorex.Core.Remoting;
using Ranorex.Libs.Linq;

namespace Ranorex.Core.CmdLine
{
    internal static class OptionsExtensions
    {
        private const string SecretInfoMask = "*******";

        public static string GetCommandLine(this OptionsBase options)
        {
            var propertiesAndAttributes = ReflectionUtil.RetrievePropertyList<OptionAttribute>(options);
            var builder = new StringBuilder();
            foreach (var propertiesAndAttribute in propertiesAndAttributes)
            {
                string value = GetValue(propertiesAndAttribute.Left, propertiesAndAttribute.Right, options);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    builder.Append("/").Append(propertiesAndAttribute.Right.LongName).Append(":").Append(value).Append(" ");
                }
            }
            // Trim removes the space appended after the last option.
            return builder.ToString().Trim();
        }

        private static string GetValue(PropertyInfo pi, OptionAttribute oa, OptionsBase ob)
        {
            if (typeof(IExtendedOptions).IsAssignableFrom(pi.PropertyType))
            {
                return GetExtendedOptionsValue(pi, oa, ob);
            }

            var value = pi.GetValue(ob, null)?.ToString()?.QuoteIfNeeded();

            // The mask is returned even when the property is null, so a secret option always
            // appears in the output.
            return oa.IsSecret ? SecretInfoMask : value;
        }

        private static string GetExtendedOptionsValue(PropertyInfo pi, OptionAttribute oa, OptionsBase ob)
        {
            if (((IExtendedOptions)pi.GetValue(ob, null)).AsDictionary().TryGetValue(oa.LongName, out var optionValue))
            {
                // Only keys that are found are masked; a missing key returns null and the option
                // is left out.
                return oa.IsSecret ? SecretInfoMask : optionValue?.ToString()?.QuoteIfNeeded();
            }
            return null;
        }
    }
}
