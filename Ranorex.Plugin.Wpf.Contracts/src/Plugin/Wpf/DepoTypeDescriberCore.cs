namespace Ranorex.Plugin.Wpf
{
  /// <summary>
  ///   Common code for DepoTypeDescriber and its duplicates
  /// </summary>
  internal static class DepoTypeDescriberCore
  {
    /// <summary>
    /// Plain names with no version prefix, unlike the attribute names built from DepoMapCore.
    /// </summary>
    public static readonly string Win32ParentWindowLevelPropertyName = "Win32ParentWindowLevel";
    public static readonly string Win32OwnerWindowLevelPropertyName = "Win32OwnerWindowLevel";
  }
}
