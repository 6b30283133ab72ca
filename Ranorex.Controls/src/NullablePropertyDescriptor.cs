/*
 * Wraps another property descriptor so its value goes through a nested nullable-bool converter.
 * Reads give the grid the converter's invariant string for the inner value, and writes convert the
 * incoming value back before storing it through the base wrapper.
 */
using System;
using System.ComponentModel;
using Ranorex.Core;

namespace Ranorex.Controls
{
  /// <summary>
  /// Nullable property descriptor used in <see cref="IVisiblePropertiesTypeDescriptor"/> to
  /// ensure that <see cref="Nullable"/> properties are correctly handled by <see cref="NullableBoolTypeConverter"/>.
  /// </summary>
  public class NullablePropertyDescriptor : PropertyWrapperBase
  {
    private class NullableBoolStringConverter : NullableBoolTypeConverter
    {
      public override bool CanConvertFrom (ITypeDescriptorContext? context, Type sourceType)
      {
        // Reports no source type as convertible, whatever the inherited converter allows, while
        // SetValue still calls ConvertFrom directly.
        return false;
      }
    }

    private readonly NullableBoolStringConverter converter;

    public NullablePropertyDescriptor (PropertyDescriptor innerProperty)
      : base(innerProperty)
    {
      converter = new NullableBoolStringConverter();
    }

    public override TypeConverter Converter {
      get {
        return converter;
      }
    }

    public override object? GetValue (object component)
    {
      // The grid receives a string, not the raw nullable value, so the display goes through the
      // same converter that parses edits.
      return converter!.ConvertToInvariantString(base.GetValue(component)!);
    }

    public override void SetValue (object? component, object? value)
    {
      base.SetValue(component, converter.ConvertFrom(value));
    }
  }
}
