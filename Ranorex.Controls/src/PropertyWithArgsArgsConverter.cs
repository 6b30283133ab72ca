using System;
using System.ComponentModel;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
  /// <summary>
  /// Converter of a record item's property that takes arguments (a user code method, an invoked action): the name
  /// as text, and the item's arguments as a sub-property when they are browsable.
  /// </summary>
  internal class PropertyWithArgsArgsConverter : StringConverter
  {
    private readonly bool showArgsProp;
    protected StandardValuesCollection standardValues;

    internal PropertyWithArgsArgsConverter (bool showArgsProp)
    {
      this.showArgsProp = showArgsProp;
    }

    /// <summary>
    /// The record item of the grid row, or null when several rows are selected.
    /// </summary>
    protected static IArguments GetIRecordItemArguments (ITypeDescriptorContext context)
    {
      return context == null ? null : context.Instance as IArguments;
    }

    public override bool GetPropertiesSupported (ITypeDescriptorContext context)
    {
      return showArgsProp && GetIRecordItemArguments(context) != null;
    }

    public override PropertyDescriptorCollection GetProperties (ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      var iArgs = GetIRecordItemArguments(context);
      if (iArgs == null)
        return PropertyDescriptorCollection.Empty;
      return new PropertyDescriptorCollection(new PropertyDescriptor[] { new RecordItemArgumentsPropertyDescriptor(iArgs) });
    }
  }
}
