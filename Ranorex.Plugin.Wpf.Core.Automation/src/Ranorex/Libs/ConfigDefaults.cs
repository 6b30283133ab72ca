/*
 * Supplies a fixed default list of full type names of WPF browser controls, some written in a
 * generic wrapper form.
 */
namespace Ranorex.Libs
{
	internal static class ConfigDefaults
	{
		internal static class CefDefaults
		{
			/// <summary>
			/// Only the array reference is readonly, so code within the assembly can still
			/// overwrite its elements.
			/// </summary>
			internal static readonly string[] WpfFullTypeWhiteListDefaults = new string[]
			{
				"CefSharp.Wpf.WebView",
				"Ranorex.Plugin.Wpf.DepoGroup<CefSharp.Wpf.WebView>",
				"CefSharp.Wpf.ChromiumWebBrowser",
				"Mimeren.Elo.App.Client.Gui.Modules.Login.LoginBrowser",
				"CustomChromiumWebBrowser",
				"Ranorex.Plugin.Wpf.DepoGroup<CefSharp.Wpf.ChromiumWebBrowser>",
				"Awesomium.Windows.Controls.WebControl",
				"Ranorex.Plugin.Wpf.DepoGroup<Awesomium.Windows.Controls.WebControl>",
				"DotNetBrowser.WPF.WPFBrowserView",
				"Microsoft.Web.WebView2.Wpf.WebView2"
			};
		}
	}
}
