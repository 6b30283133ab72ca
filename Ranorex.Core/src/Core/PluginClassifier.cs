/*
 * Classifies an assembly as a plugin from its file name alone. Any directory part is dropped
 * first, and names ending ".netcoreapp3.0.dll" or matching the contracts pattern are excluded. Any
 * other ".dll" whose name contains "Plugin" in any casing counts as a plugin.
 */
using System;
using System.Text.RegularExpressions;

namespace Ranorex.Core
{
  static class PluginClassifier
  {
    static readonly Regex contractsRegex = new Regex(@"^Ranorex\.Plugin\..*Contracts.*\.dll$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Classifies an assembly as a plugin or none.
    /// </summary>
    public static PluginClassification Classify(string pluginName)
    {
      if (string.IsNullOrWhiteSpace(pluginName))
      {
        return PluginClassification.None;
      }

      // make sure its file name only for regex checks.
      pluginName = System.IO.Path.GetFileName(pluginName);

      // Ignore 3.0 and contracts plugins
      if (pluginName.EndsWith(".netcoreapp3.0.dll") || IsRegexMatch(pluginName, contractsRegex))
      {
        return PluginClassification.None;
      }

      // Example: "Ranorex.Plugin.Win32.dll" gives Plugin, but "Ranorex.Plugin.Win32Contracts.dll"
      // was already excluded above.
      if (pluginName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) &&
          pluginName.IndexOf("Plugin", StringComparison.OrdinalIgnoreCase) != -1)
      {
        return PluginClassification.Plugin;
      }

      return PluginClassification.None;
    }

    private static bool IsRegexMatch(string pluginName, Regex regex)
    {
      // Any exception thrown by the regex match counts as no match, so the name is not excluded.
      try
      {
        return regex.IsMatch(pluginName);
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
