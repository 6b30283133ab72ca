using System.Collections.Generic;
using System.Diagnostics;
using Ranorex.Core.Utils.Domain;

namespace Ranorex.Core.Utils.IO
{
	internal sealed class WebOperationsService : IWebOperationsService
	{
		private readonly Dictionary<RanorexUrl, string> map = new Dictionary<RanorexUrl, string>
		{ { RanorexUrl.MobileDownloadArchive, "https://support.vendor.example/hc/en-us/articles/studio-downloads" },
		  { RanorexUrl.Download, "https://support.vendor.example/hc/en-us/articles/studio-downloads" },
		  { RanorexUrl.MobileInstrumentation, "https://support.vendor.example/hc/en-us/articles/mobile-instrumentation" } };

		/// <summary>
		/// Gets the Url instance of the specified url.
		/// </summary>
		public string GetUrl(RanorexUrl url)
		{
			return map[url];
		}

		/// <summary>
		/// Opens the url in default browser.
		/// </summary>
		public void OpenUrl(RanorexUrl url)
		{
			OpenUrl(map[url]);
		}

		/// <summary>
		/// Opens the url in default browser.
		/// </summary>
		public void OpenUrl(string url)
		{
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
		}
	}
}
