/*
 * Converts the text in the bound-variable-name row and supplies its drop-down list. The list is
 * fixed to "(Unbound)", the add-variable entry, and the variable store's available names. Text
 * with a leading "$" maps to the bare name, and "(Unbound)" maps to an empty name, which
 * BindablePropertyWrapper.SetValue treats as unbinding. In the other direction, bare names gain
 * "$" for display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    internal class BoundVariableNamesConverter : StringConverter
    {
        /// <summary>
        /// BindablePropertyWrapper.SetValue compares against this same text as a literal, so the
        /// two must stay equal.
        /// </summary>
        internal const string ItemAddVariable = "As new variable...";
        private readonly RecordItem recordItem;

        public BoundVariableNamesConverter(RecordItem recordItem)
        {
            this.recordItem = recordItem;
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
                                           System.Globalization.CultureInfo culture,
                                           object value)
        {
            var val = base.ConvertFrom(context, culture, value);
            var textValue = ValueConverter.ToString(value);

            // TrimStart strips every leading "$", so "$$a" becomes "a".
            if (textValue != null && textValue.StartsWith("$"))
                val = new CaseInsensitiveString(textValue.TrimStart('$'));
            if (textValue == "(Unbound)")
                val = new CaseInsensitiveString(string.Empty);
            return val;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            var val = base.ConvertTo(context, culture, value, destinationType);
            var textValue = ValueConverter.ToString(value);

            // Bare names gain "$", so "user" is shown as "$user", and empty text is shown as
            // "(Unbound)". The special entries and text already starting with "$" keep the base
            // conversion.
            if (textValue != null && textValue != ItemAddVariable
                && textValue != "(Unbound)" && !textValue.StartsWith("$"))
            {
                if (string.IsNullOrEmpty(textValue))
                    val = "(Unbound)";
                else
                    val = "$" + textValue;
            }

            return val;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means the grid accepts only list entries, with no free typing.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var varStore = recordItem.Owner.VariableStore;

            // The two fixed entries always come first, ahead of the variable names.
            var stringList = new List<CaseInsensitiveString>(varStore.VariableNames.Count + 2) {
                "(Unbound)",
                ItemAddVariable
            };
            foreach (var varname in varStore.AvailableVariableNames)
            {
                stringList.Add(varname);
            }
            return new StandardValuesCollection(stringList);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            var varExpr = ValueConverter.ToString(value);
            // Validation uses the converter of the property in the context and needs a non-null
            // context.
            if (varExpr != "(Unbound)")
            {
                varExpr = varExpr.TrimStart('$');
                return BindablePropertyConverter.IsVarNameValid(varExpr, context.PropertyDescriptor.Converter, recordItem);
            }

            return base.IsValid(context, value);
        }
    }
}
