/*
 * Describes one remotable property by name, WPF type, read-only flag and property kind, with
 * equality and hash taken over all four.
 */
namespace Ranorex.Plugin.Wpf
{
  /// Information about a single remoting property description.
  public struct WpfPropertyDescription
  {
    public WpfPropertyDescription(string name, WpfType wpfType, bool readOnly, WpfPropertyType propertyType)
    {
      Name = name;
      WpfType = wpfType;
      ReadOnly = readOnly;
      PropertyType = propertyType;
    }

    public string Name { get; set; }
    public WpfType WpfType { get; set; }
    public bool ReadOnly { get; set; }
    public WpfPropertyType PropertyType { get; set; }
    public override string ToString() => Name + ":" + WpfType.ToString() + ";ReadOnly " + ReadOnly.ToString();

    /// <summary>
    /// For an object of another type, each as yields null; the WpfType test then compares null with
    /// a value and is false.
    /// </summary>
    public override bool Equals(object obj)
      => (obj as WpfPropertyDescription?)?.Name == Name
          && (obj as WpfPropertyDescription?)?.WpfType == WpfType
          && (obj as WpfPropertyDescription?)?.ReadOnly == ReadOnly
          && (obj as WpfPropertyDescription?)?.PropertyType == PropertyType;

    public override int GetHashCode()
    {
      unchecked {
        // A null Name counts as 0.
        return ((((17 * 23) + (Name?.GetHashCode() ?? 0)) * 23 + WpfType.GetHashCode()) * 23 + ReadOnly.GetHashCode()) * 23 + PropertyType.GetHashCode();
      }
    }
  }
}
