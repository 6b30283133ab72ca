/*
 * Base for descriptors that decorate another PropertyDescriptor. It keeps the wrapped descriptor
 * and forwards component type, read-only state, property type, reset, get, set and the
 * serialization check to it, so subclasses override only what they change. Name and attributes
 * come from the PropertyDescriptor copy constructor.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Controls
{
  /// <summary>
  /// Base class for all PropertyGrid property wrappers.
  /// </summary>
  public abstract class PropertyWrapperBase : PropertyDescriptor
  {
    /// <summary>
    /// Kept private, so a subclass that needs the wrapped descriptor holds its own reference to it.
    /// </summary>
    private readonly PropertyDescriptor innerProperty;

    /// <summary>
    /// This overload combines the wrapped descriptor's attributes with attrs. Create in
    /// ReadOnlyPropertyDescriptor uses it to drop EditorAttribute and add ReadOnlyAttribute(true).
    /// </summary>
    internal PropertyWrapperBase (PropertyDescriptor innerProperty, Attribute[] attrs)
      : base(innerProperty, attrs)
    {
      this.innerProperty = innerProperty;
    }

    internal PropertyWrapperBase (PropertyDescriptor innerProperty)
      : base(innerProperty)
    {
      this.innerProperty = innerProperty;
    }

    public override Type? ComponentType {
      get {
        return innerProperty.ComponentType;
      }
    }

    public override bool IsReadOnly {
      get {
        return innerProperty.IsReadOnly;
      }
    }

    public override Type PropertyType {
      get {
        return innerProperty.PropertyType;
      }
    }

    public override bool CanResetValue (object component)
    {
      return innerProperty.CanResetValue(component);
    }

    public override object? GetValue (object? component)
    {
      return innerProperty.GetValue(component);
    }

    public override void ResetValue (object component)
    {
      innerProperty.ResetValue(component);
    }

    public override void SetValue (object? component, object? value)
    {
      innerProperty.SetValue(component, value);
    }

    public override bool ShouldSerializeValue (object? component)
    {
      return innerProperty.ShouldSerializeValue(component);
    }
  }
}
