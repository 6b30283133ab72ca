using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// A type converter converting a nullable bool value in a string,
    /// and back.<br />
    /// This implementation supplies the possible and valid values for nullable
    /// bool test case attribute.
    /// </summary>
    internal class WarnUnboundVariablesConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type
        /// to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext">ITypeDescriptorContext</see> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="Type">Type</see> that represents the type you want to convert from.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(
            ITypeDescriptorContext context,
            Type sourceType
        )
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Only strings are converted here. Other source types go to the base converter.
        /// </summary>
        public override object ConvertFrom(
            ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value
        )
        {
            if (value is string text)
            {
                // An empty entry means "not set", so it reaches FromString as null rather than as
                // an empty string.
                if (text.Length < 1)
                {
                    text = null;
                }
                return ValueConverter.FromString<bool?>(text);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns a collection of standard values valid for the given
        /// context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext">ITypeDescriptorContext</see> that provides a format context.</param>
        /// <returns>
        /// A collection of standard value objects.
        /// </returns>
        public override StandardValuesCollection GetStandardValues(
            ITypeDescriptorContext context
        )
        {
            // True and false are offered in every context.
            var values = new List<bool?>(
                new bool?[]
                {
                    true,
                    false,
                }
            );

            if (context != null)
            {
                TestCaseNode testCase = (context.Instance as TestCaseNode);

                // The null choice is offered, as the first entry, only when the edited instance is
                // a TestCaseNode that is not the root. Without a context, or for any other
                // instance, only true and false are listed.
                if ((testCase != null) && !testCase.IsRootTestCase)
                {
                    values.Insert(0, null);
                }
            }

            // List<bool?> implements ICollection, and the cast picks that constructor overload.
            return new StandardValuesCollection((System.Collections.ICollection)values);
        }

        /// <summary>
        /// Returns whether this object supports a standard set of values
        /// that can be picked from a list, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext">ITypeDescriptorContext</see> that provides a format context.</param>
        /// <returns>
        /// Always true.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The list is not exclusive, because the base GetStandardValuesExclusive returns
            // false.
            return true;
        }
    }
}
