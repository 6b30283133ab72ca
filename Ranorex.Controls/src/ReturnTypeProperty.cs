/*
 * Shows a wrapped property as a read-only row. Component type, property type and value come from
 * the wrapped descriptor, while reset and set throw.
 */
using System;
using System.ComponentModel;
using Ranorex.Core.Reporting;
using Ranorex.Controls.Properties;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
  internal class ReturnTypeProperty : PropertyDescriptor
  {
    private readonly PropertyDescriptor prop;

    public ReturnTypeProperty(PropertyDescriptor descr, RecordItem ownerRecordItem)
      : base(descr)
    {
      prop = descr;
    }

    public override Type ComponentType {
      get { return prop.ComponentType; }
    }

    /// <summary>
    /// Read-only whatever the wrapped property says, so the grid does not offer edits that would
    /// reach the throwing SetValue.
    /// </summary>
    public override bool IsReadOnly {
      get { return true; }
    }

    public override Type PropertyType {
      get { return prop.PropertyType; }
    }

    public override bool CanResetValue (object component)
    {
      return false;
    }

    public override object? GetValue (object component)
    {
      return prop.GetValue(component);
    }

    public override void ResetValue (object component)
    {
      throw new NotImplementedException();
    }

    public override void SetValue (object? component, object? value)
    {
      throw new NotImplementedException();
    }

    public override bool ShouldSerializeValue (object component)
    {
      // Always reports the value as one to persist, so the grid treats it as non-default.
      return true;
    }
  }
}
