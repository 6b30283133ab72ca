/*
 * Presents one Argument as a single read-only grid row named after the argument, whose value is
 * the Argument object itself. The ExpandableObjectConverter attribute lets the grid expand that
 * object into its own properties.
 */
using System;
using System.ComponentModel;
using Ranorex.Core.Recorder;


namespace Ranorex.Controls
{
  #region RecordItemArgumentPropertyDescriptor
  internal class RecordItemArgumentPropertyDescriptor : PropertyDescriptor
  {
    private readonly Argument argument;


    #region IVisibleProperty overrides...
    public override Type ComponentType {
      get { return typeof(IArguments); }
    }

    public override bool IsReadOnly {
      get { return true; }
    }

    public override Type PropertyType {
      get { return typeof(Argument); }
    }

    public override bool CanResetValue (object component)
    {
      return false;
    }

    /// <summary>
    /// The row name is taken from argument.Name once, here, so a later rename does not change it.
    /// </summary>
    public RecordItemArgumentPropertyDescriptor (Argument argument)
      : base(argument.Name, new Attribute[] { new TypeConverterAttribute(typeof(ExpandableObjectConverter)) })
    {
      this.argument = argument;
    }

    public override object GetValue (object? component)
    {
      return argument;
    }

    public override void ResetValue (object component)
    {
      // Reset and set throw rather than doing nothing, in line with IsReadOnly always returning
      // true.
      throw new NotSupportedException();
    }

    public override void SetValue (object? component, object? value)
    {
      throw new NotSupportedException();
    }

    public override bool ShouldSerializeValue (object component)
    {
      return true;
    }

    #endregion IVisibleProperty overrides
  }
  #endregion RecordItemArgumentPropertyDescriptor
}
