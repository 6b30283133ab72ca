/*
 * Provides two property-grid helpers. The first is a descriptor collection whose Sort overloads
 * all return the collection itself, so rows keep the order they were built in. The second is a
 * converter that forwards every call to an inner converter. Its GetProperties is the one
 * exception: when the row's own descriptor is read-only, each child descriptor is swapped for a
 * read-only wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ranorex.Controls
{
    /// <summary>
    /// Collection of property descriptors that are not sorted by default.
    /// </summary>
    public class NonSortedPropertyDescriptorCollection : PropertyDescriptorCollection
    {
        public NonSortedPropertyDescriptorCollection(PropertyDescriptor[] properties) : base(properties) { }

        /// <summary>
        /// Override this function so that does not sort names.
        /// </summary>
        public override PropertyDescriptorCollection Sort()
        {
            // Returning this instead of a sorted copy hands callers the same instance in its
            // original order.
            return this;
        }

        /// <summary>
        /// Override this function so that does not sort names.
        /// </summary>
        public override PropertyDescriptorCollection Sort(string[] names)
        {
            return this;
        }

        /// <summary>
        /// Override this function so that does not sort names.
        /// </summary>
        public override PropertyDescriptorCollection Sort(string[] names, System.Collections.IComparer comparer)
        {
            // Both names and comparer are ignored, just as in the other overloads.
            return this;
        }


        /// <summary>
        /// Override this function so that does not sort names.
        /// </summary>
        public override PropertyDescriptorCollection Sort(System.Collections.IComparer comparer)
        {
            return this;
        }
    }
    /// <summary>
    /// Converter which wraps any other converter so that the returned property descriptors are set readonly
    /// if the property descriptor of the context is readonly.
    /// </summary>
    public class ReadOnlyTypeConverter : TypeConverter
    {
        /// <summary>
        /// Conversion, instance creation, validation and standard values all pass to this converter
        /// with the same arguments.
        /// </summary>
        private readonly TypeConverter innerConverter;

        public ReadOnlyTypeConverter(TypeConverter innerConverter)
        {
            this.innerConverter = innerConverter;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return innerConverter.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return innerConverter.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return innerConverter.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            return innerConverter.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            return innerConverter.CreateInstance(context, propertyValues);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return innerConverter.GetCreateInstanceSupported(context);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = innerConverter.GetProperties(context, value, attributes);

            // Requires a context with a non-null PropertyDescriptor.
            if (context.PropertyDescriptor.IsReadOnly)
            {
                var readOnlyPropDescriptors = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor propertyDescriptor in properties as PropertyDescriptorCollection)
                {
                    // Child order is kept, and each child is replaced by the descriptor
                    // ReadOnlyPropertyDescriptor.Create returns for it.
                    readOnlyPropDescriptors.Add(ReadOnlyPropertyDescriptor.Create(propertyDescriptor));
                }

                // The result is a regular PropertyDescriptorCollection, so unlike
                // NonSortedPropertyDescriptorCollection the grid may sort it.
                return new PropertyDescriptorCollection(readOnlyPropDescriptors.ToArray());
            }
            // When the row is editable, the inner converter's collection is returned untouched.
            return properties;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return innerConverter.GetPropertiesSupported(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return innerConverter.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return innerConverter.GetStandardValuesExclusive(context);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return innerConverter.GetStandardValuesSupported(context);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return innerConverter.IsValid(context, value);
        }
    }
}
