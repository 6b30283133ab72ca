using System;
using System.ComponentModel;
using System.Globalization;
using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    /// <summary>
    /// Converter of a record item's bindable property in the property grid: the value (or the bound variable) as
    /// text, and as sub-properties the value (the variable's default value when bound) and the bound variable.
    /// </summary>
    internal class BindablePropertyConverter : TypeConverter
    {
        /// <summary>
        /// True when the variable is one of the item's module variables and its default value converts with
        /// <paramref name="converter"/> (the converter of the bound property).
        /// </summary>
        internal static bool IsVarNameValid(string varName, TypeConverter converter, RecordItem recordItem)
        {
            if (string.IsNullOrEmpty(varName) || recordItem == null || recordItem.Owner == null)
                return false;
            var variableStore = recordItem.Owner.VariableStore;
            if (!variableStore.AvailableVariableNames.Contains(varName))
                return false;

            var defaultValue = variableStore.GetDefaultValue(varName);
            if (defaultValue == null || converter == null || !converter.CanConvertFrom(typeof(string)))
                return true;
            try
            {
                converter.ConvertFromInvariantString(defaultValue);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var wrapper = value as BindablePropertyValueWrapper;
            if (destinationType == typeof(string) && wrapper != null)
                return wrapper.Owner.DisplayValue;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var wrapper = value as BindablePropertyValueWrapper;
            if (wrapper == null)
                return base.GetProperties(context, value, attributes);

            var owner = wrapper.Owner;
            var valueKind = owner.GetBoundVariableName() != null ? BindableWrapperType.BoundDefaultValue : BindableWrapperType.Value;
            return new PropertyDescriptorCollection(new PropertyDescriptor[]
            {
                BindablePropertyWrapper.Create(owner.OwnerRecordItem, owner.WrappedProperty, valueKind, null, owner.TargetComponent),
                BindablePropertyWrapper.Create(owner.OwnerRecordItem, owner.WrappedProperty, BindableWrapperType.BoundVariableName, null, owner.TargetComponent)
            });
        }
    }
}
