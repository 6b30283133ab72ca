/*
 * Exposes an argument's name as a string row in a property grid, with its label taken from
 * resources. The base class decides read-only state and handles the write-back to the owner.
 */
using System;
using Ranorex.Core.Recorder;
using Ranorex.Controls.Properties;


namespace Ranorex.Controls
{
  internal class RecordItemArgumentNamePropertyDescriptor : RecordItemArgumentPropertyPropertyDescriptor
  {
    #region IVisibleProperty overrides...

    public RecordItemArgumentNamePropertyDescriptor (Argument argument, Attribute[] attrs)
      : base(argument, Resources.PropertyDescriptorsDisplayNameNameText, attrs)
    { }

    public override Type PropertyType {
      get { return typeof(string); }
    }

    public override object? GetValue (object? component)
    {
      return argument.Name;
    }

    public override void SetValue (object? component, object? value)
    {
      argument.Name = (string)value!;
      // Hands the list back to its owner so the rename takes effect there, but only if the
      // argument sits in the owner's current list.
      SetArguments();
    }

    #endregion IVisibleProperty overrides
  }
}
