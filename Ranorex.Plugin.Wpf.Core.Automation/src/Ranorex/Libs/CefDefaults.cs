namespace Ranorex.Libs
{
	/// <summary>
	/// Nested static classes group default values by area, so each set of defaults is reached by
	/// its own qualified name.
	/// </summary>
	internal static class ConfigDefaults
	{
		/// <summary>
		/// Holds the type names used to recognise embedded browser controls in a WPF tree.
		/// </summary>
		internal static class CefDefaults
		{
			/// <summary>
			/// Initialization. Add well-known class names here.
			/// Also consider the different "namespaces" exist: CefDefaults, or MinimalDefaults or FrameworkDefaults etc.
			/// CefDefaults contain knowledge about the CEF implementations like CefSharp.Wpf, and other CEF implementations.
			/// If you are planning to change this list, consider opening a support ticket.
			/// </summary>
			internal static readonly string[] WpfFullTypeWhiteListDefaults =
			{
				// Known types after 4.1 (internal MIRRORED implementation dependent types)
				"CefSharp.Wpf.WebView", "Ranorex.Plugin.Wpf.DepoGroup<CefSharp.Wpf.WebView>",

				// Known types 4.1 (internal, plain CEF implementation dependent types)
				"CefSharp.Wpf.ChromiumWebBrowser", "Mimeren.Elo.App.Client.Gui.Modules.Login.LoginBrowser", "CustomChromiumWebBrowser", "Ranorex.Plugin.Wpf.DepoGroup<CefSharp.Wpf.ChromiumWebBrowser>",

				// Known Awesomium class names -> CEF children identified
				"Awesomium.Windows.Controls.WebControl", "Ranorex.Plugin.Wpf.DepoGroup<Awesomium.Windows.Controls.WebControl>",

				// Known Internal only (no mirror support planned) class names -> CEF children identified
				"DotNetBrowser.WPF.WPFBrowserView",

				// Known Microsoft Webview2, see https://github.com/MicrosoftEdge/WebView2Feedback/
				"Microsoft.Web.WebView2.Wpf.WebView2",
			};
		}
	}
}
