/*
 * Points at a property by kind and name, with a shorthand factory per kind and value equality over
 * both fields.
 */
namespace Ranorex.Plugin.Wpf {
  using System;

  /// Reference to a WPF Control Property by Property Type and Name.
  public struct WpfPropertyRef
  {
    public WpfPropertyType Type;
    public string Name;

    public WpfPropertyRef(WpfPropertyType type, String name)
    {
      Type = type;
      Name = name;
    }

    public static WpfPropertyRef Dep(string name) => new WpfPropertyRef(WpfPropertyType.DependencyProperty, name);
    public static WpfPropertyRef Synth(string name) => new WpfPropertyRef(WpfPropertyType.SyntheticProperty, name);
    public static WpfPropertyRef Inst(string name) => new WpfPropertyRef(WpfPropertyType.InstanceProperty, name);
    public static WpfPropertyRef Xaml(string name) => new WpfPropertyRef(WpfPropertyType.XamlProperty, name);

    public override string ToString() => $"{{{Type}: {Name}}}";

    public override bool Equals(object obj) => obj is WpfPropertyRef && Equals((WpfPropertyRef)obj);
    public override int GetHashCode()
    {
      unchecked {
        var result = 5391 + 33 * Type.GetHashCode();
        // The multiplication is lifted and binds tighter than ??, so a null Name adds 17 and any
        // other name adds 33 times its hash.
        result += 33 * Name?.GetHashCode() ?? 17;
        return result;
      }
    }

    /// <summary>
    /// Names are compared with string ==, which is ordinal and case-sensitive.
    /// </summary>
    public bool Equals(WpfPropertyRef value) => Type == value.Type && Name == value.Name;
  }
}
