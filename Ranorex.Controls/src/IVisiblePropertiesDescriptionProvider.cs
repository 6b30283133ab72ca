using System;
using System.ComponentModel;
using System.Linq;
using Ranorex.Core;

namespace Ranorex.Controls
{
  /// <summary>
  /// A description provider for <see cref="Ranorex.Core.IVisibleProperties"/> types.
  /// This type is used by PropertyGrid components to determine the correct property
  /// representation for some <see cref="Ranorex.Core.IVisibleProperties"/> object.
  /// </summary>
  public class IVisiblePropertiesDescriptionProvider : TypeDescriptionProvider
  {
    private static readonly TypeDescriptionProvider defaultTypeProvider =
      TypeDescriptor.GetProvider(typeof(IVisibleProperties));

    public IVisiblePropertiesDescriptionProvider()
      : base(defaultTypeProvider)
    {
    }

    /// <summary>
    /// Gets a type descriptor for the specified type and instance.
    /// Overrides the default type descriptor and returns custom
    /// properties for custom objects.
    /// </summary>
    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object? instance)
    {
      var td = base.GetTypeDescriptor(objectType, instance);

      if (instance is not IVisibleProperties visibleProperties)
        return td;

      return new IVisiblePropertiesTypeDescriptor(td, visibleProperties);
    }
  }

  /// <summary>
  /// Type descriptor for <see cref="Ranorex.Core.IVisibleProperties"/> types.
  /// </summary>
  public class IVisiblePropertiesTypeDescriptor : CustomTypeDescriptorBase
  {
    private readonly IVisibleProperties visiblePropertiesInstance;

    internal IVisiblePropertiesTypeDescriptor (ICustomTypeDescriptor parent, IVisibleProperties visiblePropertiesInstance)
      : base(parent)
    {
      this.visiblePropertiesInstance = visiblePropertiesInstance;
    }

    public override PropertyDescriptorCollection GetProperties (PropertyDescriptorCollection defaultProperties)
    {
      if (visiblePropertiesInstance.IsReadOnly)
      {
        var newProperties = 
          defaultProperties
          .Cast<PropertyDescriptor>()
          .Select(p => ReadOnlyPropertyDescriptor.Create(p))
          .ToArray();

        return new PropertyDescriptorCollection(newProperties);
      }
      else
        return defaultProperties;
    }
  }
}
