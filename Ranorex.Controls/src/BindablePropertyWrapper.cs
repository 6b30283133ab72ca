/*
 * Lets a property grid show one underlying property of a recorded item or an argument in one of
 * several roles, picked by the wrapper kind: a main row, the literal value, the name of a bound
 * variable, or that variable's default value. Reads go through the private GetValue. It first
 * looks up the bound variable name and may switch the kind between Value and BoundDefaultValue, so
 * the binding state decides which source is read. Writes go through SetValue, which updates the
 * variable store's default, binds or unbinds a variable (possibly after a dialog that creates
 * one), or sets the wrapped property on the target. Converter and GetEditor depend on both the
 * kind and CanResetValue, which itself reads the current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Controls.Properties;

using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    /// <summary>
    /// One instance per role; several wrappers can share one wrapped descriptor and differ only in
    /// kind.
    /// </summary>
    internal class BindablePropertyWrapper : PropertyDescriptor
    {
        #region Properties

        internal PropertyDescriptor WrappedProperty { get; private set; }

        /// <summary>
        /// Create substitutes the record item when no target is given, so reads and writes go to
        /// the record item unless an argument or other object was passed.
        /// </summary>
        internal object TargetComponent { get; private set; }

        internal RecordItem OwnerRecordItem { get; private set; }

        private readonly string CustomDisplayName;
        /// <summary>
        /// Not readonly because GetValue rewrites it when a property is bound or unbound after this
        /// wrapper was built.
        /// </summary>
        private BindableWrapperType wrapperKind;

        /// <summary>
        /// A bound name that fails validation against the wrapped converter gives a fixed message.
        /// A valid name is shown with a "$" prefix, so a binding to "user" shows "$user". An
        /// unbound property shows its own value converted to text.
        /// </summary>
        internal string DisplayValue
        {
            get
            {
                var boundVarName = GetBoundVariableName();

                if (boundVarName != null && !BindablePropertyConverter.IsVarNameValid(boundVarName, WrappedProperty.Converter, OwnerRecordItem))
                {
                    return "Property value is not valid";
                }

                if (boundVarName != null)
                {
                    return "$" + boundVarName;
                }

                return WrappedProperty.Converter.ConvertToString(WrappedProperty.GetValue(TargetComponent));
            }
        }

        #endregion

        /// <summary>
        /// Only reachable through Create, which has already chosen the attributes and the target.
        /// </summary>
        private BindablePropertyWrapper(RecordItem recordItem, PropertyDescriptor parentBindableProperty, BindableWrapperType wrapperKind, Attribute[] attributes, object targetComponent, string customDisplayName)
            : base(parentBindableProperty.Name, attributes)
        {
            if (parentBindableProperty == null) { throw new ArgumentNullException("parentBindableProperty"); }

            OwnerRecordItem = recordItem;
            TargetComponent = targetComponent;
            WrappedProperty = parentBindableProperty;
            this.wrapperKind = wrapperKind;
            CustomDisplayName = customDisplayName;
        }

        public static BindablePropertyWrapper Create(RecordItem recordItem, PropertyDescriptor parentBindableProperty, BindableWrapperType wrapperKind, List<Attribute> attributes, object targetComponent = null, string customDisplayName = null)
        {
            // When attributes is null, the wrapped descriptor's own attributes are copied into an
            // array.
            return new BindablePropertyWrapper(recordItem, parentBindableProperty, wrapperKind, UseRightAttributes(parentBindableProperty, attributes), targetComponent ?? recordItem, customDisplayName);
        }

        private static Attribute[] AttributeCollectionToArray(AttributeCollection attributeCollection)
        {
            var array = new Attribute[attributeCollection.Count];
            attributeCollection.CopyTo(array, 0);
            return array;
        }

        private static Attribute[] UseRightAttributes(PropertyDescriptor parentBindableProperty, List<Attribute> attributes)
        {
            return attributes != null ? attributes.ToArray() : AttributeCollectionToArray(parentBindableProperty.Attributes);
        }

        #region Overrides of PropertyDescriptor
        /// <summary>
        /// The order is: a custom name, then a kind-specific text, then the base display name, then
        /// Name. A default-value row bound to "x" reads "Default value ($x)", and reads "Default
        /// value ($)" when unbound.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (CustomDisplayName != null)
                {
                    return CustomDisplayName;
                }

                if (wrapperKind == BindableWrapperType.BoundDefaultValue)
                {
                    var varName = GetBoundVariableName();

                    return String.Format("Default value (${0})", (varName == null ? "" : varName.ToString()));
                }

                if (wrapperKind == BindableWrapperType.Value)
                {
                    return Resources.PropertyDescriptorsDisplayNameValueText;
                }

                if (wrapperKind == BindableWrapperType.BoundVariableName)
                {
                    return Resources.PropertyDescriptorsDisplayNameBoundVariableText;
                }

                return base.DisplayName ?? Name;
            }
        }

        public override System.Type ComponentType
        {
            get { return WrappedProperty.ComponentType; }
        }

        /// <summary>
        /// Value and default-value rows get a plain string converter when CanResetValue reports a
        /// null value or a failed conversion, so the grid can hold the error text. Otherwise they
        /// get the converter of the argument's value type or the set-value item's attribute type.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                if (wrapperKind == BindableWrapperType.BoundVariableName)
                {
                    return new BoundVariableNamesConverter(OwnerRecordItem);
                }

                if (wrapperKind == BindableWrapperType.Value || wrapperKind == BindableWrapperType.BoundDefaultValue)
                {
                    if (CanResetValue(TargetComponent))
                    {
                        return new StringConverter();
                    }

                    var arg = (TargetComponent as Argument);
                    if (arg != null)
                    {
                        return TypeDescriptor.GetConverter(arg.ValueType);
                    }

                    var rec = (TargetComponent as SetValueRecordItem);
                    if (rec != null)
                    {
                        return TypeDescriptor.GetConverter(rec.AttributeType);
                    }

                    return base.Converter;
                }

                if (wrapperKind == BindableWrapperType.Main)
                {
                    return new BindablePropertyConverter();
                }

                return base.Converter;
            }
        }

        /// <summary>
        /// The variable-name row reports CaseInsensitiveString to match the names its converter
        /// produces; every other role reports the target's own value type.
        /// </summary>
        public override System.Type PropertyType
        {
            get
            {
                if (wrapperKind == BindableWrapperType.BoundVariableName)
                {
                    return typeof(CaseInsensitiveString);
                }
                else
                {
                    return TargetComponentPropertyType;
                }
            }
        }

        public override bool IsReadOnly
        {
            get { return WrappedProperty.IsReadOnly; }
        }

        /// <summary>
        /// Arguments and SetValueRecordItem carry their own value type, which takes precedence over
        /// the wrapped descriptor's declared type. A null type falls back to the type of
        /// Type.Missing.
        /// </summary>
        private Type TargetComponentPropertyType
        {
            get
            {
                Type propertyType;
                var arg = (TargetComponent as Argument);
                if (arg != null)
                {
                    propertyType = arg.ValueType;
                }
                else if (TargetComponent is SetValueRecordItem)
                {
                    var rec = (TargetComponent as SetValueRecordItem);
                    propertyType = rec.AttributeType;
                }
                else
                {
                    propertyType = WrappedProperty.PropertyType;
                }
                return propertyType ?? Type.Missing.GetType();
            }
        }

        /// <summary>
        /// The component parameter is ignored and the wrapper's own target is read. Because it
        /// calls GetValue, this can also switch the wrapper kind.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            Exception conversionError; 
            string stringVal;
            var val = GetValue(out conversionError, out stringVal);
            return conversionError != null || val == null;
        }

        /// <summary>
        /// Uses only the wrapped descriptor, which stays consistent with Equals because equal
        /// wrappers share it.
        /// </summary>
        public override int GetHashCode()
        {
            return WrappedProperty.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var that = obj as BindablePropertyWrapper;
            if (that == null) { return false; }
            // Two wrappers of the same property in different roles are unequal.
            return WrappedProperty.Equals(that.WrappedProperty) && wrapperKind == that.wrapperKind;
        }

        /// <summary>
        /// A resettable value gets a ResetValueEditor, told whether it edits a bound variable's
        /// default. The main row gets an editor that returns the value unchanged.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            if (wrapperKind == BindableWrapperType.Value || wrapperKind == BindableWrapperType.BoundDefaultValue)
            {
                if (CanResetValue(TargetComponent))
                {
                    return new ResetValueEditor(wrapperKind == BindableWrapperType.BoundDefaultValue);
                }
                return WrappedProperty.GetEditor(editorBaseType);
            }
            if (wrapperKind == BindableWrapperType.Main)
            {
                return new EmptyEditor();
            }
            if (wrapperKind == BindableWrapperType.BoundVariableName)
            {
                return new BoundVariableNamesEditor();
            }
            return base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// Only RecordItem and Argument targets can be bound; any other target yields null. For a
        /// RecordItem target the lookup asks OwnerRecordItem by the wrapped property's name, not
        /// the target itself.
        /// </summary>
        public CaseInsensitiveString GetBoundVariableName()
        {
            CaseInsensitiveString boundVarName = null;
            if (TargetComponent is RecordItem)
            {
                boundVarName = OwnerRecordItem.GetBoundVariableName(WrappedProperty.Name);
            }
            else if (TargetComponent is Argument)
            {
                boundVarName = (TargetComponent as Argument).BoundVariableName;
            }
            return boundVarName;
        }

        /// <summary>
        /// A failed conversion does not throw. The value becomes a message naming the raw text and
        /// the target type, so "abc" on an Int32 property shows "String 'abc' is not recognized as
        /// a valid 'Int32'.".
        /// </summary>
        public override object GetValue(object component)
        {
            Exception conversionError;
            string stringVal;
            var val = GetValue(out conversionError, out stringVal);
            if (conversionError != null)
            {
                val = (String.Format("String '{0}' is not recognized as a valid '{1}'.", stringVal ?? "", TargetComponentPropertyType.Name));
            }
            return val;
        }

        /// <summary>
        /// Null, as sent by ResetValue, is replaced by the default string for PropertyType, except
        /// on the variable-name row.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            if (value == null && wrapperKind != BindableWrapperType.BoundVariableName)
            {
                value = ValueConverter.ToDefaultString(PropertyType);
            }
            if (wrapperKind == BindableWrapperType.BoundDefaultValue)
            {
                SetTargetComponentValue(value, true);
            }
            else if (wrapperKind == BindableWrapperType.BoundVariableName)
            {
                CaseInsensitiveString newVarName = (CaseInsensitiveString)ValueConverter.ToString(value);
                // The add-variable entry opens a dialog. Cancel leaves the binding unchanged, and
                // OK binds the newly named variable.
                if ("As new variable..." == value.ToString())
                {
                    if (AddNewVariable(out newVarName) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                // "(Unbound)" or an empty name (what BoundVariableNamesConverter produces for
                // "(Unbound)") removes the binding; any other name binds.
                if (newVarName == "(Unbound)" || newVarName == string.Empty)
                {
                    Unbind();
                }
                else
                {
                    Bind(newVarName);
                }
            }
            else
            {
                SetTargetComponentValue(value, false);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        /// <summary>
        /// On value rows this writes the type's default string through SetValue.
        /// </summary>
        public override void ResetValue(object component)
        {
            SetValue(component, null);
        }

        protected override AttributeCollection CreateAttributeCollection()
        {
            return base.CreateAttributeCollection();
        }
        #endregion

        /// <summary>
        /// Reconciles the kind with the binding first. A default-value row whose property has since
        /// been unbound reads as a plain value, and a value row that has since been bound reads the
        /// variable's default. The change persists in the field. stringVal carries the raw text for
        /// GetValue's error message.
        /// </summary>
        private object GetValue(out Exception conversionError, out string stringVal)
        {
            conversionError = null;

            var boundVarName = GetBoundVariableName();

            object val = null;

            stringVal = null;
            if (wrapperKind == BindableWrapperType.BoundDefaultValue && boundVarName == null)
            {
                wrapperKind = BindableWrapperType.Value;
            }
            else if (wrapperKind == BindableWrapperType.Value && boundVarName != null)
            {
                wrapperKind = BindableWrapperType.BoundDefaultValue;
            }

            if (wrapperKind == BindableWrapperType.BoundDefaultValue)
            {
                try
                {
                    // Default values are held as text in the owner's variable store and parsed
                    // with ConvertValue; any failure is reported through conversionError instead
                    // of thrown.
                    stringVal = OwnerRecordItem.Owner.VariableStore.GetDefaultValue(boundVarName);
                    val = (ConvertValue(stringVal));
                }
                catch (Exception e)
                {
                    conversionError = e;
                }
            }
            else if (wrapperKind == BindableWrapperType.BoundVariableName)
            {
                const string unboundText = "(Unbound)";
                // The "(Unbound)" text matches the first entry BoundVariableNamesConverter offers
                // in its list.
                val = (boundVarName == null ? unboundText : boundVarName.ToString());
                stringVal = val.ToString();
            }
            else if (wrapperKind == BindableWrapperType.Value)
            {
                try
                {
                    // The value is turned into text and parsed back, so a value that does not
                    // survive this round trip is reported as a conversion error. A null value also
                    // ends in the catch through ToString.
                    val = WrappedProperty.GetValue(TargetComponent);
                    stringVal = val.ToString();
                    val = (ConvertValue(stringVal));
                }
                catch (Exception e)
                {
                    conversionError = e;
                }
            }
            else if (wrapperKind == BindableWrapperType.Main)
            {
                // The main row's value is a wrapper around this descriptor rather than the
                // property's own value.
                val = new BindablePropertyValueWrapper(this);
            }
            return val;
        }

        /// <summary>
        /// Arguments and SetValueRecordItem parse text into their declared value type; other
        /// targets use the wrapped property's converter. Exceptions propagate so that callers can
        /// record them.
        /// </summary>
        private object ConvertValue(object value)
        {
            object val;
            var arg = (TargetComponent as Argument);
            if (arg != null)
            {
                val = ValueConverter.FromString((string)value, arg.ValueType);
            }
            else if (TargetComponent is SetValueRecordItem)
            {
                var rec = (TargetComponent as SetValueRecordItem);
                val = ValueConverter.FromString((string)value, rec.AttributeType);
            }
            else
            {
                val = WrappedProperty.Converter.ConvertFrom(value);
            }

            return val;
        }

        /// <summary>
        /// Other target types are left unbound without an error.
        /// </summary>
        private void Bind(CaseInsensitiveString varName)
        {
            if (TargetComponent is RecordItem)
            {
                OwnerRecordItem.Bind(WrappedProperty.Name, varName);
            }
            else
            {
                var arg = (TargetComponent as Argument);
                if (arg != null)
                {
                    arg.Bind(varName);
                }
            }
        }

        private void Unbind()
        {
            if (TargetComponent is RecordItem)
            {
                OwnerRecordItem.Unbind(WrappedProperty.Name);
            }
            else
            {
                var arg = (TargetComponent as Argument);
                if (arg != null)
                {
                    arg.Unbind();
                }
            }
        }

        /// <summary>
        /// Pre-fills the dialog with the current value: the bound variable's default when bound,
        /// otherwise the property's value as text. ConvertValue's result is discarded, because it
        /// only checks that the text parses; if that check or the read throws, the type's default
        /// string is offered instead.
        /// </summary>
        private DialogResult AddNewVariable(out CaseInsensitiveString newVarName)
        {
            string defValue = null;
            var boundVarName = GetBoundVariableName();
            Exception conversionError = null;
            if (boundVarName != null)
            {
                try
                {
                    defValue = OwnerRecordItem.Owner.VariableStore.GetDefaultValue(boundVarName);

                    ConvertValue(defValue);
                }
                catch (Exception e)
                {
                    conversionError = e;
                }
            }
            else
            {
                try
                {
                    defValue = WrappedProperty.GetValue(TargetComponent).ToString();

                    ConvertValue(defValue);

                }
                catch (Exception e)
                {
                    conversionError = e;
                }
            }

            if (conversionError != null)
            {
                defValue = ValueConverter.ToDefaultString(TargetComponentPropertyType);
            }

            var form = new AddVariableForm(OwnerRecordItem.Owner.VariableStore, defValue);
            var result = form.ShowDialog(Infralution.Licensing.ApplicationEx.ActiveWindow);
            if (result == DialogResult.OK)
            {
                newVarName = form.NewVarName;
            }
            else
            {
                // Any result other than OK leaves no new name.
                newVarName = null;
            }
            return result;
        }

        /// <summary>
        /// For a default-value row the variable store's default is updated first, and the same
        /// value is then also written to the wrapped property.
        /// </summary>
        private void SetTargetComponentValue(object newVal, bool isBoundDefaultVal)
        {
            if (isBoundDefaultVal)
            {
                OwnerRecordItem.Owner.VariableStore.SetDefaultValue(GetBoundVariableName(), ValueConverter.ToString(newVal));
            }

            // Arguments and SetValueRecordItem store text. Other non-string properties receive
            // string input parsed into their declared type through ValueConverter.FromString.
            if (TargetComponent is Argument || TargetComponent is SetValueRecordItem)
            {
                newVal = ValueConverter.ToString(newVal);
            }
            else if (WrappedProperty.PropertyType != typeof(string) && newVal is string)
            {
                newVal = ValueConverter.FromString((string) newVal, WrappedProperty.PropertyType);
            }
            WrappedProperty.SetValue(TargetComponent, newVal);
        }
    }
}
