/*
 * Adapts a host element whose flavor element exposes optional capability interfaces. Each
 * operation casts Element.FlavorElement, or for closing an application an ancestor's, to the
 * needed interface and throws NotSupportedException when it is absent. The OpenBrowser overloads
 * funnel into two full overloads that forward only browser name, URL and the maximize option and
 * always return 0. Options the call cannot carry only produce report warnings, and only when
 * IsRanorexRuntime is set; otherwise they are dropped silently.
 */
using System;
using Ranorex.Core.Remoting.Web;
using Ranorex.Libs;


namespace Ranorex.Core
{
	class RemoteHost : Adapter, IHost
	{
		public RemoteHost(Element host) : base(host)
		{
		}

		protected override string[] RequiredCapabilities { get { return new[] { "host" }; } }

		public int OpenBrowser(string url, string browserName)
		{
			// Empty arguments and every flag false, so no warnings are raised and the browser
			// opens unmaximized through the eleven-parameter overload.
			return OpenBrowser(url, browserName, string.Empty, false, false, false, false, false, false, false, false);
		}

		public int OpenBrowser(string url, string browserName,
							   string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies)
		{
			// Forwards with instrument false to the nine-parameter overload.
			return OpenBrowser(url, browserName, browserArgs, killExisting, maximized, clearCache, incognitoMode, clearCookies, false);
		}

		public int OpenBrowser(string url, string browserName,
			string browserArgs, bool killExisting, bool maximized, bool clearCache,
			bool incognitoMode, bool clearCookies, bool instrument)
		{
			// Reports the parameter's own name, obtained with nameof, through the shared resource
			// format.
			void PrintSettingWarning(string setting)
			{
				Report.Warn(string.Format(CoreResources.OpenBrowserSettingNotSupported1A, setting));
			}

			if (RanorexEnvironment.IsRanorexRuntime)
			{
				// some settings are not supported by the generic implementation
				if (killExisting)
					PrintSettingWarning(nameof(killExisting));
				if (clearCache)
					PrintSettingWarning(nameof(clearCache));
				if (incognitoMode)
					PrintSettingWarning(nameof(incognitoMode));
				if (clearCookies)
					PrintSettingWarning(nameof(clearCookies));
				if (instrument)
					PrintSettingWarning(nameof(instrument));
			}

			var openBrowser = Element.FlavorElement as IOpenBrowser;
			if (openBrowser == null)
				throw new NotSupportedException($"Root type {Element.FlavorName} does not support {nameof(IOpenBrowser.OpenBrowser)}.");

			// Of all the options, only maximized reaches the flavor element.
			openBrowser.OpenBrowser(browserName, url, new OpenBrowserOptions { Maximize = maximized });
			return 0;
		}

		public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized,
			bool clearCache, bool clearCodeCache, bool clearServiceWorker, bool incognitoMode, bool clearCookies)
		{
			// Forwards with instrument false; the full overload raises the same warnings plus
			// those for the two extra cache flags.
			return OpenBrowser(url, browserName, browserArgs, killExisting, maximized, clearCache, clearCodeCache, clearServiceWorker,
				incognitoMode, clearCookies, false);
		}

		public int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized,
			bool clearCache, bool clearCodeCache, bool clearServiceWorker, bool incognitoMode, bool clearCookies, bool instrument)
		{
			void PrintSettingWarning(string setting)
			{
				Report.Warn(string.Format(CoreResources.OpenBrowserSettingNotSupported1A, setting));
			}

			if (RanorexEnvironment.IsRanorexRuntime)
			{
				// some settings are not supported by the generic implementation
				if (killExisting)
					PrintSettingWarning(nameof(killExisting));
				if (clearCache)
					PrintSettingWarning(nameof(clearCache));
				if (clearCodeCache)
					PrintSettingWarning(nameof(clearCodeCache));
				if (clearServiceWorker)
					PrintSettingWarning(nameof(clearServiceWorker));
				if (incognitoMode)
					PrintSettingWarning(nameof(incognitoMode));
				if (clearCookies)
					PrintSettingWarning(nameof(clearCookies));
				if (instrument)
					PrintSettingWarning(nameof(instrument));
			}


			var openBrowser = Element.FlavorElement as IOpenBrowser;
			if (openBrowser == null)
				throw new NotSupportedException($"Root type {Element.FlavorName} does not support {nameof(IOpenBrowser.OpenBrowser)}.");
			openBrowser.OpenBrowser(browserName, url, new OpenBrowserOptions { Maximize = maximized });
			return 0;
		}

		public bool CloseApplication(Element containedElement, Duration gracePeriod)
		{
			var applicationElement = containedElement;
			// Climbs toward the root until an element's flavor element implements
			// ICloseApplication. For a button inside a window inside an application, it stops at
			// the first such ancestor, or at the root if none qualifies.
			while (applicationElement.Parent != null &&
				   !(applicationElement.FlavorElement is ICloseApplication))
			{
				applicationElement = applicationElement.Parent;
			}

			var closeApplication = applicationElement.FlavorElement as ICloseApplication;
			if (closeApplication == null)
				throw new NotSupportedException($"Root type {Element.FlavorName} does not support {nameof(ICloseApplication.CloseApplication)}.");
			if (RanorexEnvironment.IsRanorexRuntime)
			{
				Report.Log(ReportLevel.Info, "CloseApplication: gracePeriod is not ignored.");
			}
			// The grace period is not passed on, and true is returned whenever the call does not
			// throw.
			closeApplication.CloseApplication();
			return true;
		}

		public void KillApplication(Element containedElement)
		{
			if (RanorexEnvironment.IsRanorexRuntime)
			{
				Report.Log(ReportLevel.Info, "KillApplication: is not supported. CloseApplication is called instead.");
			}
			// Duration.Zero is passed and the returned value is discarded.
			CloseApplication(containedElement, Duration.Zero);
		}

		public void CloseApplication(int processId)
		{
			// Always ends in the exception thrown by the overload below.
			CloseApplication(processId, Duration.Zero);
		}

		public bool CloseApplication(int processId, Duration gracePeriod)
		{
			// Closing by process ID has no capability path on this adapter, so it throws
			// unconditionally.
			throw new NotSupportedException($"Root type {Element.FlavorName} does not support {nameof(IHost.CloseApplication)} by process ID for {nameof(gracePeriod)} {gracePeriod}.");
		}

		static bool CloseMobileApp(Element mobileAppElement)
		{
			try
			{
				// Any exception from the action is swallowed and reported only as false.
				mobileAppElement.InvokeAction("CloseApplication");
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public IDevToolsSession GetDevToolsSession()
		{
			var w = Element.FlavorElement as IGetDevToolsSession;
			if (w == null)
				throw new NotSupportedException($"Root type {Element.FlavorName} does not support {nameof(IGetDevToolsSession.GetDevToolsSession)}.");
			return w.GetDevToolsSession();
		}
	}
}
