namespace Ranorex.Plugin.Controls
{
  /// <summary>
  /// The strings the endpoint views read, from the plug-in's resources.
  /// </summary>
  partial class Localization
  {
    private static global::System.Resources.ResourceManager ResourceManager => Ranorex.Plugin.Localization.ResourceManager;

    internal static string BrowserFirefox => ResourceManager.GetString("BrowserFirefox");
    internal static string BrowserEdge => ResourceManager.GetString("BrowserEdge");
    internal static string BrowserIE => ResourceManager.GetString("BrowserIE");
    internal static string BrowserChrome => ResourceManager.GetString("BrowserChrome");
    internal static string BrowserSafari => ResourceManager.GetString("BrowserSafari");
    internal static string ValidationEndpointNameAlreadyExists => ResourceManager.GetString("ValidationEndpointNameAlreadyExists");
    internal static string ValidationEndpointNameNotReadable => ResourceManager.GetString("ValidationEndpointNameNotReadable");
    internal static string ValidationEndpointUrlNotReadable => ResourceManager.GetString("ValidationEndpointUrlNotReadable");
  }
}
