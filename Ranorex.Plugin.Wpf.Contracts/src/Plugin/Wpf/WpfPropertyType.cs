namespace Ranorex.Plugin.Wpf
{
  /// The kind of a WPF property: dependency, synthetic (computed by Ranorex), instance (CLR) or XAML property.
  public enum WpfPropertyType
  {
    DependencyProperty,
    SyntheticProperty,
    InstanceProperty,
    XamlProperty
  }
}
