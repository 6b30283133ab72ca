/*
 * Declares an internal browser-opening contract whose options struct carries a single maximize
 * flag.
 */
namespace Ranorex.Core
{
	internal struct OpenBrowserOptions
	{
		public bool Maximize;
	}

	internal interface IOpenBrowser
	{
		void OpenBrowser(string browser, string url, OpenBrowserOptions options);
	}
}
