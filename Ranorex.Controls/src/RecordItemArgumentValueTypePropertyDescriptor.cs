/*
 * Holds two descriptors for an argument's own fields. The abstract base keeps the Argument, makes
 * the row read-only when the owner of the argument's list is not renamable, and offers
 * SetArguments to hand that list back to its owner. The value-type descriptor shows the argument's
 * Type and offers a converter for choosing among the supported types. When the type changes, it
 * may first ask for confirmation, then converts or resets the value before storing the new type.
 */
using System;
using System.ComponentModel;
using Ranorex.Core.Recorder;
using Ranorex.Controls.Utils;
using Ranorex.Core;


namespace Ranorex.Controls
{

  internal abstract class RecordItemArgumentPropertyPropertyDescriptor : PropertyDescriptor
  {
    protected readonly Argument argument;

    #region IVisibleProperty overrides...

    public RecordItemArgumentPropertyPropertyDescriptor (Argument argument, string name, Attribute[] attrs)
      : base(name, attrs)
    {
      this.argument = argument;
    }

    public override Type ComponentType {
      get { return typeof(Argument); }
    }

    public override bool IsReadOnly {
      // Read-only follows the owner's IsRenamable flag, so a non-renamable owner locks every row
      // derived from this class.
      get { return !argument.OwnerList!.Owner.IsRenamable; }
    }

    public override bool CanResetValue (object component)
    {
      return false;
    }

    public override void ResetValue (object component)
    {
      throw new NotSupportedException();
    }

    public override bool ShouldSerializeValue (object component)
    {
      return true;
    }

    #endregion IVisibleProperty overrides

    #region Protected pseudo-properties
    protected internal void SetArguments ()
    {
      // Writes back only when the argument's list is the same instance as the owner's current
      // Arguments, so changes to any other list are not pushed.
      if (argument.OwnerList == argument.OwnerList!.Owner.Arguments)
        argument.OwnerList.Owner.SetArguments(argument.OwnerList);
    }
    #endregion Protected pseudo-properties
  }

  internal class RecordItemArgumentValueTypePropertyDescriptor : RecordItemArgumentPropertyPropertyDescriptor
  {
    private readonly TypeConverter converter;

    #region IVisibleProperty overrides...

    public RecordItemArgumentValueTypePropertyDescriptor (Argument argument, Attribute[] attrs)
      : base(argument,
        Properties.Resources.PropertyDescriptorsDisplayNameTypeText, attrs)
    {
      this.converter = new RecordItemArgumentValueTypeConverter(argument);
    }

    public override string DisplayName {
      get { return Name; }
    }

    public override TypeConverter Converter {
      get {
        // The custom converter is offered only while the row is editable; a read-only row falls
        // back to the default converter for Type.
        if(!IsReadOnly)
          return converter;
        return base.Converter;
      }
    }

    public override bool IsReadOnly {
      // An argument with no selectable types is read-only even when its owner is renamable.
      get { return argument.SupportedSelectableTypes.Count < 1 || base.IsReadOnly; }
    }

    public override Type PropertyType {
      get { return typeof(Type); }
    }

    public override object? GetValue (object? component)
    {
      return argument.ValueType;
    }

    public override void SetValue (object? component, object? value)
    {
      object convertedValue;

      // if user changes type, warning dialog is opened for arguments
      // associated with repository item
      if (argument.OwnerList!.Owner.Arguments.IndexOfId(argument.Id) >= 0) {
        var warningForm = new WarnArgumentTypeChangeDialog();

        // Cancel returns before anything is changed; if the dialog is marked as ignored, it is not
        // shown and the change goes ahead.
        if (!warningForm.IsIgnored() &&
          warningForm.ShowDialogUnlessIgnored(System.Windows.Forms.Form.ActiveForm!) == System.Windows.Forms.DialogResult.Cancel)
          return;
      }

      // save display value
      var displayValue = argument.DisplayValue;
      var newType = (Type)value!;

      // if type changed
      if (argument.ValueType != newType) {
        // If the current display text converts to the new type, the value is kept. Otherwise an
        // unbound argument gets the type's default string and a bound one keeps its value.
        if (!ValueConverter.TryFromString(displayValue, newType, out convertedValue)) {
          argument.ValueType = newType;
          var defaultValue = ValueConverter.ToDefaultString(newType);
          if (!argument.IsBound)
            argument.Value = defaultValue;
        }

        // ValueType is set again after the branch so both paths end with the new type;
        // SetArguments runs only when the type actually changed.
        argument.ValueType = newType;
        SetArguments();
      }
    }

    #endregion IVisibleProperty overrides
  }
}
