/*
 * Keeps a list of the endpoint's open browsers, rebuilt at construction and on every timer tick.
 * It lets the user open a URL either in a chosen browser or in the browser named by the endpoint's
 * active configuration. Both open commands share one enable rule, a non-blank URL, and are checked
 * again whenever the URL or the active configuration changes. Each successful open records the URL
 * in the page history and reloads the list of previous pages from it. The timer is owned here and
 * released in Dispose.
 */
namespace Ranorex.Plugin.Controls {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows.Forms;
	using NLog;
	using Ranorex.Common.Extensions;
	using Ranorex.Common.Time;
	using Ranorex.Common.Types;
	using Ranorex.Common.Validation;
	using Ranorex.Controls.Services;
	using Ranorex.Core;
	using Ranorex.Core.Remote;
	using static Ranorex.Core.Util;
	using Ranorex.Mvvm;
	using Ranorex.Mvvm.Commands;
	using Ranorex.Plugin.Driver;
	using System.Windows;

	internal sealed class BrowsersListViewModel : ViewModel, IDisposable {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private readonly RuntimeEndpoint endpoint;
		private readonly ITimer timer;
		private readonly IMessageBoxService msgBoxSvc;
		private readonly WebPageHistory pageHistory;

		/// <summary>
		/// Maps capability browserNames to protocol browserNames for PreSelection only (needed for IE webdriver).
		/// https://www.w3.org/TR/webdriver1/#capabilities
		/// https://github.com/SeleniumHQ/selenium/blob/master/java/client/src/org/openqa/selenium/remote/http/W3CHttpCommandCodec.java#L548
		/// https://github.com/SeleniumHQ/selenium/blob/991b24e5904c3adaa37b25bdb53f23918e912cd7/dotnet/src/webdriver/DriverService.cs
		/// </summary>
		private static readonly Dictionary<string, string> capBrowserNameToBrowserNameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "MicrosoftEdge", "Edge" },
			{ "internet explorer", "InternetExplorer" }
		};

		/// <summary>
		/// Used when the configured-browser command finds no browserName in the active
		/// configuration. It is updated only after a start succeeds.
		/// </summary>
		private string lastOpenBrowser = "Chrome";

		public static readonly OpenBrowserViewModel Firefox = new OpenBrowserViewModel("Firefox", Localization.BrowserFirefox);
		public static readonly OpenBrowserViewModel Edge = new OpenBrowserViewModel("Edge", Localization.BrowserEdge);
		public static readonly OpenBrowserViewModel InternetExplorer = new OpenBrowserViewModel("InternetExplorer", Localization.BrowserIE);
		public static readonly OpenBrowserViewModel Chrome = new OpenBrowserViewModel("Chrome", Localization.BrowserChrome);
		public static readonly OpenBrowserViewModel Safari = new OpenBrowserViewModel("Safari", Localization.BrowserSafari);

		/// <summary>
		/// Fixed order of the browser choices offered to the view; every enumeration returns the
		/// same static instances.
		/// </summary>
		public IEnumerable<OpenBrowserViewModel> OpenBrowsers {
			get {
				yield return Chrome;
				yield return Firefox;
				yield return Edge;
				yield return InternetExplorer;
				yield return Safari;
			}
		}

		private ObservableCollection<BrowserViewModel> browsers = new ObservableCollection<BrowserViewModel>();
		public ObservableCollection<BrowserViewModel> Browsers {
			get { return browsers; }
			set { SetProperty(ref browsers, value); }
		}

		private string openBrowserUrl = string.Empty;
		public string OpenBrowserUrl {
			get { return openBrowserUrl; }
			set {
				SetProperty(ref openBrowserUrl, value);
				// HasBrowserUrl is computed from this value, so its change is raised too.
				OnPropertyChanged(nameof(HasBrowserUrl));
			}
		}

		public bool HasBrowserUrl => !string.IsNullOrWhiteSpace(OpenBrowserUrl);

		private IEnumerable<string> previousPages = new List<string>();
		public IEnumerable<string> PreviousPages {
			get { return previousPages; }
			set { SetProperty(ref previousPages, value); }
		}

		private bool configHasBrowser = false;
		public bool ConfigHasBrowser {
			get { return configHasBrowser; }
			set { SetProperty(ref configHasBrowser, value); }
		}

		public DelegateCommand<string> CommandOpenInBrowser { get; }

		public DelegateCommand CommandOpenInConfiguredBrowser { get; }

		private Ranorex.Plugin.Driver.IWebDriverEndpoint Endpoint {
			// Casts the runtime endpoint's model to the plugin's endpoint interface; every member
			// that uses Endpoint relies on this cast.
			get { return (Ranorex.Plugin.Driver.IWebDriverEndpoint)endpoint.Endpoint.Value; }
		}

		public BrowsersListViewModel(RuntimeEndpoint endpoint, ITimer timer, IMessageBoxService msgBoxSvc, WebPageHistory pageHistory) {
			this.endpoint = endpoint.CheckNotNull(nameof(endpoint));
			this.timer = timer.CheckNotNull(nameof(timer));
			this.msgBoxSvc = msgBoxSvc.CheckNotNull(nameof(msgBoxSvc));
			this.pageHistory = pageHistory.CheckNotNull(nameof(pageHistory));

			// Refresh browsers directly
			LoadBrowserList();
			timer.Start();

			// Refresh browsers on timer elapsed
			timer.Elapsed += HandleTimerElapsed;

			// Seeds the previous pages from stored history by page value. The field is set
			// directly, so no change notification is raised during construction.
			previousPages = pageHistory.Get()
				.Select(page => page.Value)
				.ToList();

			// Both commands use the same non-blank test, so a URL of only whitespace counts as
			// empty.
			CommandOpenInBrowser = new DelegateCommand<string>(OpenInBrowser, _ => !string.IsNullOrWhiteSpace(openBrowserUrl));
			CommandOpenInConfiguredBrowser = new DelegateCommand(OpenInConfiguredBrowser, _ => HasBrowserUrl);

			PropertyChanged += (s, e) => {
				if(e.PropertyName == nameof(OpenBrowserUrl))
					UpdateOpenBrowserCommands();
			};

			// Switching the active configuration can add or remove a browserName, so the command
			// state is computed again.
			Endpoint.ActiveConfigChanged += (_, __) => UpdateOpenBrowserCommands();
			UpdateOpenBrowserCommands();
		}

		/// <summary>
		/// Unhooks the refresh handler, then disposes the timer. Because it is implemented
		/// explicitly, it can only be reached through IDisposable.
		/// </summary>
		void IDisposable.Dispose() {
			timer.Elapsed -= HandleTimerElapsed;
			timer.Dispose();
		}

		/// <summary>
		/// Lets callers outside the endpoint's event recompute ConfigHasBrowser and the command
		/// state.
		/// </summary>
		public void TriggerConfigChanged() {
			UpdateOpenBrowserCommands();
		}

		private void UpdateOpenBrowserCommands() {
			ConfigHasBrowser = GetConfiguredBrowser() != null;
			CommandOpenInBrowser.RaiseCanExecuteChanged();
			CommandOpenInConfiguredBrowser.RaiseCanExecuteChanged();
		}

		private void LoadBrowserList() {
			if(endpoint.IsAlive) {
				// Lists only browsers that have at least one document. Every refresh builds a
				// fresh view model for each browser and replaces the whole collection instead of
				// updating it.
				var list = Endpoint.Browsers.Where(b => b.Documents.Count() > 0).Select(b => new BrowserViewModel(b));
				Browsers = new ObservableCollection<BrowserViewModel>(list);
			} else {
				// A dead endpoint gives an empty list and is not queried.
				Browsers = new ObservableCollection<BrowserViewModel>();
			}
		}

		/// <summary>
		/// With no configured browser, null is passed on and OpenInBrowser falls back to the last
		/// browser used.
		/// </summary>
		private void OpenInConfiguredBrowser(object a) {
			OpenInBrowser(GetConfiguredBrowser());
		}

		/// <summary>
		/// Returns the browser name from the active configuration's browserName capability. It
		/// returns null when no configuration is active, or when the capability is missing or not a
		/// string. Single needs exactly one configuration with the active name and throws
		/// otherwise.
		/// </summary>
		private string GetConfiguredBrowser() {
			var wdep = (Ranorex.Core.IWebDriverEndpoint)Endpoint;
			if(wdep.CurrentConfiguration == null)
				return null;
			var currentconf = wdep.Configurations.Single(c => c.Name == wdep.CurrentConfiguration);

			if(currentconf.Config.GetAsDictionary().TryGetValue("browserName", out object browserName)
					&& browserName is string browserNameStr) {
				// Names found in the map, compared ignoring case, become the protocol name; any
				// other string passes through unchanged.
				return capBrowserNameToBrowserNameMap.TryGetValue(browserNameStr, out string browser)
					? browser
					: browserNameStr;
			} else {
				return null;
			}
		}

		private void OpenInBrowser(string browser) {
			try {
				// Show busy indicator while opening a browser
				using(new CursorContext(Cursors.WaitCursor)) {
					// fallback to last used browser
					if(browser == null)
						browser = lastOpenBrowser;

					// Starts with default open options. If this throws, nothing below runs, so
					// neither the last browser nor the history is updated.
					Endpoint.StartBrowser(browser.ToName(), OpenBrowserUrl, default);
					lastOpenBrowser = browser ?? lastOpenBrowser;
					pageHistory.Add(openBrowserUrl.ToName());
					// Reads the whole history again so PreviousPages shows what the store kept
					// after the add.
					PreviousPages = pageHistory.Get().Select(page => page.Value).ToList();
				}
			} catch(Exception ex) {
				// Any exception from the steps above is shown to the user as an error box instead
				// of leaving the command.
				msgBoxSvc.Show(ex.Message, "Failed to open browser", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Runs on every timer tick and rebuilds the browser list.
		/// </summary>
		private void HandleTimerElapsed(object sender, EventArgs args) {
			LoadBrowserList();
		}
	}
}
