using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
  /// <summary>
  /// Shows a record item's arguments in the property grid: one line of text, and the single
  /// arguments as sub-properties when the arguments are browsable.
  /// </summary>
  internal class RecordItemArgumentsConverter : TypeConverter
  {
    private readonly bool isBrowsable;

    internal RecordItemArgumentsConverter (bool isBrowsable)
    {
      this.isBrowsable = isBrowsable;
    }

    public override bool GetPropertiesSupported (ITypeDescriptorContext context)
    {
      return isBrowsable;
    }

    public override PropertyDescriptorCollection GetProperties (ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      return TypeDescriptor.GetProperties(value, attributes);
    }

    public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var arguments = value as Arguments;
      if (destinationType == typeof(string) && arguments != null)
        return "(" + string.Join(", ", arguments.Select(a => a.ToString())) + ")";
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
