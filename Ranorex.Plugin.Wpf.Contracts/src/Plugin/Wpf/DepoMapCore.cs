namespace Ranorex.Plugin.Wpf
{
  internal static class DepoMapCore
  {
    /// <summary>
    ///  Unique per version prefix to be used for any DependencyPropertyKey/DependencyProperty
    /// </summary>
    private static string RanorexDependencyPropertyPrefixCalculated
    {
      get {
        // Keeps only letters and digits, so "Ranorex_v13.0.0-git.efd545f5_" becomes
        // "Ranorexv130gitefd545f5"; a different version string gives a different prefix, keeping
        // property names from separate versions apart.
        return new string(System.Array.FindAll(
          "Ranorex_v13.0.0-git.efd545f5_".ToCharArray(),
          (System.Char c) => System.Char.IsLetterOrDigit(c)));
      }
    }
    /// <summary>
    /// Computed once at type initialization; every attribute name built from it in this assembly
    /// shares this one prefix.
    /// </summary>
    internal static readonly string RanorexDependencyPropertyPrefix = RanorexDependencyPropertyPrefixCalculated;

  }
}
