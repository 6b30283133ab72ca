/*
 * Wraps one Selenium remote session behind IRemoteWebDriver; sessions are opened through the
 * static CreateNewSession methods. Every member reaches the Selenium driver only inside a
 * driver.Access() scope, through TryGetDriverProperty or ExecuteWhenNotDisposed, and the raw
 * session is exposed only through the Driver property. Navigation normalizes URLs to http or file
 * form. Element lookup by rxid first waits for a visible, enabled element, then falls back to a
 * plain CSS query and to the page's iframes.
 */
using Newtonsoft.Json;
using NLog;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.DevTools;
using OpenQA.Selenium.Edge;
using OpenQA.Selenium.Firefox;
using OpenQA.Selenium.IE;
using OpenQA.Selenium.Interactions;
using OpenQA.Selenium.Internal;
using OpenQA.Selenium.Remote;
using OpenQA.Selenium.Safari;
using OpenQA.Selenium.Support.UI;
using Ranorex.Common.Extensions;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Plugin.Extensions;
using Ranorex.Libs.PerformanceLogger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ranorex.Plugin.Driver
{
	internal sealed class RemoteWebDriver : IRemoteWebDriver
	{
		private readonly string url;
		private Locked<OpenQA.Selenium.Remote.RemoteWebDriver> driver;
		private TimeSpan commandTimeout;

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly Dictionary<string, Action<DesiredCapabilities>> BrowserCapabilitiesMap = new Dictionary<string, Action<DesiredCapabilities>>
		{
			{
				"internet explorer",
				c => c.CapabilitiesDictionary.Add("ie.enableFullPageScreenshot", false)
			}
		};

		public static IRemoteWebDriver CreateNewSession(string url, TimeSpan commandTimeout)
		{
			return new RemoteWebDriver(url, commandTimeout, new Dictionary<string, object>());
		}

		public static IRemoteWebDriver CreateNewSession(string url, TimeSpan commandTimeout, Dictionary<string, object> capabilities)
		{
			return new RemoteWebDriver(url, commandTimeout, capabilities);
		}

		public static IRemoteWebDriver CreateNewSession(string browserName, string url, TimeSpan commandTimeout, Dictionary<string, object> capabilities)
		{
			return new RemoteWebDriver(browserName, url, commandTimeout, capabilities);
		}

		private RemoteWebDriver(string browserName, string url, TimeSpan commandTimeout, Dictionary<string, object> capabilities)
		{
			this.url = url.CheckIsReadable(nameof(url));
			ICapabilities capabilities2;
			// Explicit capabilities win; only an empty dictionary falls back to default options
			// chosen by browser name.
			if (!capabilities.IsEmpty())
			{
				ICapabilities capabilities3 = new DesiredCapabilities(capabilities).ToCapabilities();
				capabilities2 = capabilities3;
			}
			else
			{
				capabilities2 = GetCapabilities(browserName);
			}
			ICapabilities capabilities4 = capabilities2;
			var value = new OpenQA.Selenium.Remote.RemoteWebDriver(new Uri(this.url), capabilities4, commandTimeout);
			driver = new Locked<OpenQA.Selenium.Remote.RemoteWebDriver>(value);
			this.commandTimeout = commandTimeout;
		}

		private RemoteWebDriver(string url, TimeSpan commandTimeout, Dictionary<string, object> capabilities)
		{
			this.url = url.CheckIsReadable(nameof(url));
			var value = new OpenQA.Selenium.Remote.RemoteWebDriver(new Uri(this.url), new DesiredCapabilities(capabilities).ToCapabilities(), commandTimeout);
			driver = new Locked<OpenQA.Selenium.Remote.RemoteWebDriver>(value);
			this.commandTimeout = commandTimeout;
		}

		public BrowserId BrowserId => this.TryGetDriverProperty<BrowserId>(d => new BrowserId(d.SessionId.ToString()));

		public IDriverCapabilities Capabilities
		{
			get
			{
				if (this.TryGetDriverProperty<ICapabilities>(d => d.Capabilities) is ICapabilities returnedCapabilities)
				{
					var capabilities = string.Empty;
					try
					{
						// If reading version throws ArgumentException, the version stays empty; a
						// non-string value becomes null through the as cast.
						capabilities = returnedCapabilities["version"] as string;
					}
					catch (ArgumentException)
					{
						// ignore
					}
					// The browser name defaults to empty when absent, and the full capability set
					// is rebuilt as a dictionary by parsing the capabilities' ToString output as
					// JSON.
					return new DriverCapabilities((returnedCapabilities.GetCapability("browserName") as string ?? string.Empty).ToName(), capabilities, JsonConvert.DeserializeObject<Dictionary<string, object>>(returnedCapabilities.ToString()));
				}
				return DriverCapabilities.Empty();
			}
		}

		public WindowHandle CurrentWindowHandle
		{
			get
			{
				using (Performance.ThreadScope(PerformanceSummary.ChangeContext, "Wd-CurrentWindowHandle", null))
				{
					return this.TryGetDriverProperty(d => new WindowHandle(d.CurrentWindowHandle));
				}
			}
		}

		public IWebDriver Driver
		{
			get
			{
				using (driver.Access())
					return driver.Value;
			}
		}

		public void GoToUrl(string url)
		{
			url.CheckIsReadable("url");
			url = EnsureStartsWithServerOrFilePrefix(url);
			ExecuteWhenNotDisposed(d => d.Url = url);
		}

		public IEnumerable<WindowHandle> GetWindowHandles()
		{
			using (Performance.ThreadScope(PerformanceSummary.ChangeContext, "Wd-GetWindowHandles", null))
				return this.TryGetDriverProperty(d => d.WindowHandles.Select(h => new WindowHandle(h)).ToList());
		}

		public void CloseWindow(WindowHandle handle)
		{
			handle.CheckNotNull(nameof(handle));
			ExecuteWhenNotDisposed(d =>
			{
				// The current handle is captured first so focus can return to it; if the closed
				// window was the current one, nothing is switched and the driver stays on the
				// closed handle.
				var currentHandle = new WindowHandle(d.CurrentWindowHandle);
				d.SwitchTo().Window(handle.Value);
				d.Close();
				if (!currentHandle.Equals(handle))
					d.SwitchTo().Window(currentHandle.Value);
			});
		}

		public object ExecuteJavascript(string script)
		{
			using (Performance.ThreadScope(PerformanceSummary.ChangeContext, "Wd-ExecuteScript", null))
				return ExecuteWhenNotDisposed(d => d.ExecuteScript(script));
		}

		public Bitmap GetScreenshot() => ExecuteWhenNotDisposed(d => d.GetScreenshot().ToBitmap());

		public DevToolsSession GetDevToolsSession() => ExecuteWhenNotDisposed(d => d.GetDevToolsSession());

		public void SwitchToWindow(WindowHandle handle) => ExecuteWhenNotDisposed(d => d.SwitchTo().Window(handle.Value));

		public void SwitchToFrame(By selector) => ExecuteWhenNotDisposed(d =>
		{
			// Waits up to one second for the frame element; on timeout WebDriverWait throws and no
			// switch happens.
			var element = new WebDriverWait(d, TimeSpan.FromSeconds(1)).Until(e => e.FindElement(selector));
			d.SwitchTo().Frame(element);
		});

		public void SwitchToParent() => ExecuteWhenNotDisposed(d => d.SwitchTo().ParentFrame());

		public void SwitchToAlert() => ExecuteWhenNotDisposed(d => d.SwitchTo().Alert());

		public bool IsAlertPresent()
		{
			try
			{
				// Presence is detected only through NoAlertPresentException; any other exception
				// propagates.
				ExecuteWhenNotDisposed(d => d.SwitchTo().Alert());
				return true;
			}
			catch (NoAlertPresentException)
			{
				return false;
			}
		}

		public IAlert GetAlert() => ExecuteWhenNotDisposed(d => d.SwitchTo().Alert());

		public void MaximizeCurrentWindow() => ExecuteWhenNotDisposed(d => d.Manage().Window.Maximize());

		public void DeleteRemoteSession() => ExecuteWhenNotDisposed(d => d.Quit());

		public void ExecuteNativeAction(Action<Actions> operation)
		{
			// The Actions builder is created inside the access scope and handed to operation,
			// which must call Perform itself for anything to reach the browser.
			ExecuteWhenNotDisposed(d =>
			{
				var actions = new Actions(d);
				operation(actions);
			});
		}

		public IWebElement FindElementByRxId(string rxId)
		{
			rxId.CheckIsReadable(nameof(rxId));
			try
			{
				// First searches the current browsing context; only a NoSuchElementException leads
				// to the iframe search.
				return TryFindElementByRxId(rxId);
			}
			catch (NoSuchElementException nsee)
			{

				using (driver.Access())
				{
					// Each iframe found in the current context is entered in turn, and
					// DefaultContent is restored in finally, so the driver always ends in the top
					// document whether or not the element is found; frames nested inside those
					// iframes are not searched.
					foreach (var frame in driver.Value.FindElements(By.TagName("iframe")))
					{
						driver.Value.SwitchTo().Frame(frame);
						try
						{
							return TryFindElementByRxId(rxId);
						}
						catch (NoSuchElementException)
						{
							// ignore
						}
						finally
						{
							driver.Value.SwitchTo().DefaultContent();
						}
					}
				}
				// When no frame holds the element, the original exception from the first search is
				// rethrown.
				throw nsee;
			}
		}

		private static ICapabilities GetCapabilities(string browser)
		{
			// Names are compared in lowercase; an unknown name yields empty DesiredCapabilities.
			switch (browser.ToLower())
			{
				case "firefox":
					return new FirefoxOptions().ToCapabilities();

				case "chrome":
				case "chromium":
					return new ChromeOptions().ToCapabilities();

				case "edge":
				case "edgechromium":
					return new EdgeOptions().ToCapabilities();

				case "internet explorer":
					return new InternetExplorerOptions().ToCapabilities();

				case "safari":
					return new SafariOptions().ToCapabilities();
			}
			return new DesiredCapabilities().ToCapabilities();
		}

		private static string EnsureStartWithHttp(string url)
		{
			// Any prefix starting with http, including https, is kept.
			return !url.StartsWith("http") ? "http://" + url : url;
		}

		private IWebElement TryFindElementByRxId(string rxId)
		{
			try
			{
				// Waits up to commandTimeout for a displayed, enabled element; any failure,
				// including the timeout, falls back to an immediate CSS lookup that ignores
				// visibility and throws NoSuchElementException when nothing matches.
				return WaitForElement(rxId, ElementIsClickable);
			}
			catch (Exception)
			{
				using (driver.Access())
				{
					return driver.Value.FindElementByCssSelector("*[data-rxid='" + rxId + "']");
				}
			}
		}

		private Func<IWebDriver, IWebElement> ElementIsClickable(By locator)
		{
			// Returning null tells WebDriverWait to keep polling; a stale element while checking
			// Enabled is treated the same way.
			return driver =>
			{
				var element = driver.FindElement(locator);
				if (element == null || !element.Displayed)
					return null;
				try
				{
					return element.Enabled ? element : null;
				}
				catch (StaleElementReferenceException)
				{
					return null;
				}
			};
		}

		//Ensures that url starts with http or file prefix
		private string EnsureStartsWithServerOrFilePrefix(string url)
		{
			if (!PathRoot.IsRooted(url) && !url.StartsWith("file:///"))
				return EnsureStartWithHttp(url);
			if (PathRoot.IsRooted(url) && !url.StartsWith("http"))
				return "file:///" + url;
			return url;
		}

		private IWebElement WaitForElement(string rxId, Func<By, Func<IWebDriver, IWebElement>> condition)
		{
			// The wait is built inside the access scope, while Until polls the condition after
			// that scope has ended.
			return ExecuteWhenNotDisposed(d => new WebDriverWait(d, commandTimeout)).Until(condition(By.CssSelector("*[data-rxid='" + rxId + "']")));
		}

		/// <summary>
		/// Runs accessor on the wrapped driver within its access scope and returns its value;
		/// exceptions from accessor propagate.
		/// </summary>
		private T TryGetDriverProperty<T>(Func<OpenQA.Selenium.Remote.RemoteWebDriver, T> accessor)
		{
			using (driver.Access())
			{
				return accessor(driver.Value);
			}
		}

		private void ExecuteWhenNotDisposed(Action<OpenQA.Selenium.Remote.RemoteWebDriver> action)
		{
			using (driver.Access())
			{
				action(driver.Value);
			}
		}

		private T ExecuteWhenNotDisposed<T>(Func<OpenQA.Selenium.Remote.RemoteWebDriver, T> func)
		{
			using (driver.Access())
			{
				return func(driver.Value);
			}
		}
	}
}
