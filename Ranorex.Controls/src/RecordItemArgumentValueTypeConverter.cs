/*
 * Lets the property grid pick an argument's value type from a closed list. The argument's
 * SupportedSelectableTypes are the only allowed values, each shown by its Name. Typed text is
 * mapped back to a type by a case-insensitive name match.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
  /// <summary>
  /// The type of a record item's argument in the property grid: one of the types the item supports, shown by name.
  /// </summary>
  internal class RecordItemArgumentValueTypeConverter : TypeConverter
  {
    private readonly Argument argument;

    internal RecordItemArgumentValueTypeConverter (Argument argument)
    {
      this.argument = argument;
    }

    public override bool GetStandardValuesSupported (ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive (ITypeDescriptorContext context)
    {
      return true;
    }

    public override StandardValuesCollection GetStandardValues (ITypeDescriptorContext context)
    {
      // The list is rebuilt from the argument on every call, so it follows changes to the
      // supported types.
      return new StandardValuesCollection(argument.SupportedSelectableTypes.ToArray());
    }

    public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var name = value as string;
      if (name == null)
        return base.ConvertFrom(context, culture, value);
      // The comparison ignores case, so "int32" finds a type named Int32; if two supported types
      // share a Name, the first in the list wins.
      var type = argument.SupportedSelectableTypes.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
      if (type == null)
        throw new FormatException("'" + name + "' is not a supported argument type.");
      return type;
    }

    public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var type = value as Type;
      // Values that are not a Type, or targets other than string, fall through to the base
      // conversion.
      if (destinationType == typeof(string) && type != null)
        return type.Name;
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
