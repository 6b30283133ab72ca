namespace Ranorex.Plugin.Wpf
{
  using System.Text;

  public class WpfElementAuxData
  {
    /// <summary>
    /// Shared empty array, so LocalProperties never returns null even when unset or set to null.
    /// </summary>
    private static readonly WpfPropertyDescription[] EmptyDepoList = new WpfPropertyDescription[0];
    private WpfPropertyDescription[] localProperties;

    public WpfElementAuxData()
    {
    }

    public WpfElementAuxData(
      DetectedRole detectedRole, WpfType wpfType,
      bool? isVisible, bool? isEnabled,
      WpfPropertyDescription[] localProperties
    )
    {
      DetectedRole = detectedRole;
      WpfType = wpfType;
      // Stored as given, without a copy; outside changes to the array show through here.
      this.localProperties = localProperties;
      IsVisible = isVisible;
      IsEnabled = isEnabled;
    }

    /// The role that was detected on this element. This indicates the Wpf
    /// type/flags that were used to fetch all other data and also indicates
    /// how some properties and actions are passed through.
    public DetectedRole DetectedRole { get; set; }

    /// Our WPF type representation.
    public WpfType WpfType { get; set; }

    /// Local properties
    public WpfPropertyDescription[] LocalProperties {
      // Null is stored as-is but read back as an empty array.
      get => localProperties ?? EmptyDepoList;
      set => localProperties = value;
    }

    /// WPF visibility flag.
    public bool? IsVisible { get; set; }
    /// WPF IsEnabled flag.
    public bool? IsEnabled { get; set; }

    public override string ToString()
    {
      var result = new StringBuilder();
      result.Append("WpfAux{");
      result.Append(DetectedRole);
      result.Append(',');
      result.Append(WpfType.ToString());
      result.Append(',');
      // Counts the stored array directly, so both null and empty print as 0.
      result.Append(localProperties?.Length ?? 0);
      // Only true is printed; false and null (unknown) both print nothing.
      if (IsVisible == true) {
        result.Append(",visible");
      }
      if (IsEnabled == true) {
        result.Append(",enabled");
      }
      result.Append('}');
      return result.ToString();
    }
  }
}
