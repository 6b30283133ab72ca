/*
 * Converts ErrorBehavior values to and from localized display text for the component-model type
 * converter system. Each instance builds a map from enum member name to display text from
 * EnumDisplayNameAttribute, looked up in CoreResources. ConvertTo looks up by member name,
 * ConvertFrom searches the map's values, and anything unmatched falls back to EnumConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Ranorex.Core.Testing
{
	/// <summary>
    /// This class extends the TypeConverter for the ErrorBehavior enum.
    /// Allows to get an enum from a string and vice versa.
	/// </summary>
    public class ErrorBehaviorTypeConverter : EnumConverter
	{
        /// <summary>
        /// Built once per instance; keys are member names, matching what ToString returns for a
        /// single defined ErrorBehavior value.
        /// </summary>
        private IDictionary<string, string> mappings = GetValueToDisplayNameMapping(typeof(ErrorBehavior));
 
        public ErrorBehaviorTypeConverter(Type type)
            : base(type) { }

		/// <summary>
		/// Gets a dictionary with all enum values as keys and the corresponding display names as values.
		/// </summary>
		/// <param name="enumType">The enum type for which to generate mappings.</param>
		/// <returns>An IDictionary containing the mappings.</returns>
		public static IDictionary<string, string> GetValueToDisplayNameMapping(Type enumType)
		{
			if (!enumType.IsEnum)
			{
				throw new ApplicationException("GetValueToDisplayNameMapping does not support non-enum types");
			}

            IDictionary<string, string> displayStrings = new Dictionary<string, string>();
			// Public static fields of an enum are its members.
			foreach (FieldInfo field in enumType.GetFields(BindingFlags.GetField | BindingFlags.Public | BindingFlags.Static))
			{
                // A member without the attribute gets no entry, so its conversions go to the base
                // converter.
                foreach(object attributes in field.GetCustomAttributes(true))
                {
                    EnumDisplayNameAttribute attribute = attributes as EnumDisplayNameAttribute;
				    if (attribute != null)
				    {
					    String displayName = attribute.DisplayName;
						// lookup the string in the resource file
						displayName = CoreResources.ResourceManager.GetString(displayName) ?? displayName;
					    // If a member carries several matching attributes, the last one processed
					    // overwrites the earlier ones.
					    displayStrings[field.Name] = displayName;
				    }
                }
			}
            return displayStrings;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if(sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if(destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string result;
            // A value whose name is not a key, such as a combined value, is converted by the base
            // converter.
            if(destinationType == typeof(string) && value != null && value.GetType().IsEnum && mappings.TryGetValue(value.ToString(), out result))
            {
                return result;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if(value is string && value != null)
            {
                var str = (string)value;
                // Matching uses string equality, so it is exact and case-sensitive; text matching
                // no display name goes to the base converter.
                foreach(var mapping in mappings)
                {
                    if(mapping.Value == str)
                    {
                        // The key is the member name, so parsing it yields that member.
                        return Enum.Parse(typeof(ErrorBehavior), mapping.Key);
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

    }
}
