/*
 * Opens remote WebDriver sessions with the configured command timeout and wraps each one in a
 * ScriptInjectingRemoteWebDriver, together with the JavaScript bundle read from the assembly's
 * embedded resources.
 */
using Ranorex.Plugin.Integrate;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Ranorex.Plugin.Driver
{
	internal sealed class RemoteWebDriverFactory : IRemoteWebDriverFactory
	{
		private static readonly IWebDriverConfig config = WebDriverConfig.Instance;

		public IRemoteWebDriver CreateNew(string url)
		{
			return CreateScriptInjectingWebDriver(RemoteWebDriver.CreateNewSession(url, config.CommandTimeout));
		}

		public IRemoteWebDriver CreateNew(string url, Dictionary<string, object> capabilities)
		{
			return CreateScriptInjectingWebDriver(RemoteWebDriver.CreateNewSession(url, config.CommandTimeout, capabilities));
		}

		public IRemoteWebDriver CreateNew(string browserName, string url, Dictionary<string, object> capabilities)
		{
			return CreateScriptInjectingWebDriver(RemoteWebDriver.CreateNewSession(browserName, url, config.CommandTimeout, capabilities));
		}

		private static IRemoteWebDriver CreateScriptInjectingWebDriver(IRemoteWebDriver driver)
		{
			// The resource is read again for every new session; if it is missing, the stream is
			// null and StreamReader throws ArgumentNullException after the session has already
			// been opened.
			using (var stream = typeof(RemoteWebDriverFactory).Assembly.GetManifestResourceStream("Ranorex.Plugin.script.dist.js.main.js"))
			using (var reader = new StreamReader(stream))
			{
				var script = reader.ReadToEnd();
				return new ScriptInjectingRemoteWebDriver(driver, script);
			}
		}
	}
}
