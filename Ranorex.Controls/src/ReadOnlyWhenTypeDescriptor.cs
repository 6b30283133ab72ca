/*
 * Wraps a parent type descriptor and asks the condition again on every property query, so a change
 * to it shows up on the next listing. While the condition is false, the default properties pass
 * through unchanged. While it is true, each one is replaced by ReadOnlyPropertyDescriptor.Create.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Ranorex.Controls
{
  /// <summary>
  /// Type descriptor that shows every property read-only while its condition holds.
  /// </summary>
  public class ReadOnlyWhenTypeDescriptor : CustomTypeDescriptorBase
  {
    private readonly Func<bool> isReadOnly;

    internal ReadOnlyWhenTypeDescriptor(ICustomTypeDescriptor parent, Func<bool> isReadOnly)
      : base(parent)
    {
      this.isReadOnly = isReadOnly;
    }

    public override PropertyDescriptorCollection GetProperties(PropertyDescriptorCollection defaultProperties)
    {
      if (!isReadOnly())
        return defaultProperties;

      return new PropertyDescriptorCollection(
        defaultProperties.Cast<PropertyDescriptor>().Select(p => (PropertyDescriptor)ReadOnlyPropertyDescriptor.Create(p)).ToArray());
    }
  }
}
