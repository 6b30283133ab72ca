using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
  /// <summary>
  /// Provides access to configuration values for UI Automation.
  /// </summary>
  internal static class UiaConfiguration
  {
    /// <summary>
    /// Identifier for the config field specifying the WPF application trees.
    /// </summary>
    internal const string WpfApplicationTreesID = "plugins.wpfnative.applicationtrees";

    /// <summary>
    /// Specifies the tree-selection for WPF-Trees-Flavor.
    /// </summary>
    public static WpfTreeSelection WpfApplicationTrees
    {
      get
      {
        return Configuration.Current.Get<WpfTreeSelection>(WpfApplicationTreesID);
      }
      set
      {
        Configuration.Current[WpfApplicationTreesID] = value;
      }
    }

    /// <summary>
    /// Configures supplied weight resolver to attribute descriptor.
    /// </summary>
    /// <param name="attribute">The attribute descriptor on which should weight resolver be configured.</param>
    /// <param name="resolveWeight">The weight resolver to configure.</param>
    /// <returns>Supplied attribute.</returns>
    public static AttributeDescriptor WithWeightResolver(
      AttributeDescriptor attribute,
      EventHandler<AttributeDescriptor.WeightResolvingEventArgs> resolveWeight)
    {
      if (attribute == null)
        throw new ArgumentNullException("attribute");

      attribute.WeightResolving += resolveWeight;
      return attribute;
    }
  }
}
