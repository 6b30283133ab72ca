/*
 * Maps enum values to display text and back. GetEnumDescription uses a LocalizationAttribute
 * resource string if present, otherwise a DescriptionAttribute, otherwise the value's name.
 * GetEnumFromDescription and GetEnumDescriptions apply it to every value that Enum.GetValues
 * returns for a type; the first matches text, the second collects all texts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;

using NLog;

namespace Ranorex.Libs
{
    internal static class EnumHelper
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static string GetEnumDescription(this Enum value)
        {
            var t = value.GetType();
            // A combined flags value or an undefined number has no single field name; for example
            // (SomeEnum)42 gives "42", so GetField returns null and that text is returned.
            var fi = t.GetField(value.ToString());
            if (fi == null)
                return value.ToString();
            var localizationAttribute = fi.GetCustomAttributes(typeof(LocalizationAttribute), false).FirstOrDefault() as LocalizationAttribute;
            // Only the first attribute of each kind on the field is used.
            if (localizationAttribute != null)
            {
                // The resource string may live in another assembly than this one,
                // so it is looked up in the assembly that declares the enum type.
                var resourceManager = new ResourceManager(localizationAttribute.ResourceName, t.Assembly);
                var result = resourceManager.GetString(localizationAttribute.ResourceKey);
                if (result != null)
                    return result;
                // A LocalizationAttribute whose key is missing throws here instead of falling back
                // to a DescriptionAttribute.
                throw new MissingManifestResourceException(string.Format(@"ResourceKey ""{0}"" not found in the ResourceName ""{1}"" for type ""{2}"".", localizationAttribute.ResourceKey, localizationAttribute.ResourceName, t));
            }

            var descriptionAttribute = fi.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            if (descriptionAttribute != null)
                return descriptionAttribute.Description;

            logger.Debug(string.Format("Could not resolve localization or description attribute: {0}", value));
            return value.ToString();
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, and the first match in Enum.GetValues order
        /// wins. Text with no match throws ArgumentException.
        /// </summary>
        public static T GetEnumFromDescription<T>(string stringValue) where T : struct
        {
            var enumValues = Enum.GetValues(typeof(T));
            foreach (var enumValue in enumValues)
            {
                if (GetEnumDescription((Enum)enumValue).Equals(stringValue))
                {
                    return (T)enumValue;
                }
            }

            throw new ArgumentException("No matching enum value found.");
        }

        /// <summary>
        /// Gets a list of descriptions of the values in the specified <see cref="System.Enum"/>.
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetEnumDescriptions(Type enumType)
        {
            var descriptions = new Collection<string>();
            foreach (var value in Enum.GetValues(enumType))
            {
                descriptions.Add(GetEnumDescription((Enum)value));
            }

            return descriptions;
        }
    }
}
