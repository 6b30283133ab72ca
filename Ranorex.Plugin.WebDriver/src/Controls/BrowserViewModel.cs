/*
 * Wraps one remote browser for display: it shows the URL of the browser's first document, a label
 * made of name and version, and the name in lowercase. It also offers a quit command that shuts
 * the browser down off the calling thread and logs any failure.
 */
namespace Ranorex.Plugin.Controls {
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using NLog;
	using Ranorex.Common.Validation;
	using Ranorex.Mvvm;
	using Ranorex.Mvvm.Commands;
	using Ranorex.Plugin.Driver;

	internal sealed class BrowserViewModel : ViewModel {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private const string NoSite = "about:blank";

		private readonly IBrowser browser;

		private string browserName;
		public string BrowserName {
			get { return browserName; }
			set { SetProperty(ref browserName, value); }
		}

		private string browserInfo = "Browser";
		public string BrowserInfo {
			get { return browserInfo; }
			set { SetProperty(ref browserInfo, value); }
		}

		private string site = NoSite;
		public string Site {
			get { return site; }
			set { SetProperty(ref site, value); }
		}

		public IAsyncCommand CommandQuit { get; }

		public BrowserViewModel(IBrowser browser) {
			this.browser = browser.CheckNotNull(nameof(browser));

			CommandQuit = new AsyncDelegateCommand(QuitBrowser);

			// A browser with no documents shows the blank-page placeholder instead of a URL.
			Site = browser.Documents.FirstOrDefault()?.Url ?? NoSite;
			BrowserInfo = browser.Name.Value + " " + browser.Version;
			BrowserName = browser.Name.Value.ToLowerInvariant();
		}

		private Task QuitBrowser() {
			// Kill the browser in a background thread, since we are in the ui thread.
			var killBrowserTask = Task.Run(() => Quit());

			// This continuation runs only when Quit throws, and it only logs. The caller still
			// gets the original task, so awaiting it also sees the failure.
			killBrowserTask.ContinueWith(t => logger.Warn("Failed to close browser", t.Exception), TaskContinuationOptions.OnlyOnFaulted);

			// Return the task, since CommandQuit can be an async action.
			return killBrowserTask;
		}

		/// <summary>
		/// Kills the remote session before disposing the local wrapper.
		/// </summary>
		private void Quit() {
			browser.KillRemote();
			browser.Dispose();
		}
	}
}
