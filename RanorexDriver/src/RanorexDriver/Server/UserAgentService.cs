using Ranorex.SharedWeb.ObroNix.Http;
using System;
using System.Text.RegularExpressions;

namespace RanorexDriver.Server
{
	public class UserAgentService
	{
		public Version Version { get; private set; }
		public string ElementId { get; private set; }

		readonly Version w3cSeleniumVersion = Version.Parse("3.14.0");
		/// <summary>
		/// A null Version counts as W3C, so callers see W3C behaviour before SetVersion runs.
		/// </summary>
		public bool IsW3CStandard => Version == null || Version.CompareTo(w3cSeleniumVersion) >= 0;

		/// <summary>Set the version from the User-Agent header field. Defaults to the W3C version.</summary>
		public void SetVersion(HttpRequest request)
		{
			// The version is read from fixed offsets: characters 9 to 14 of "selenium/3.14.0
			// (remote)" give "3.14.0".
			var ua = request.GetField("User-Agent");
			/*
                Example with W3C Remote WebDriver=3.14.0
                Selenium:      'User-Agent', 'selenium/3.14.0 (remote)'
                Appium Client: 'User-Agent', 'selenium/3.14.0 (java macos)'
                Appium Client: 'User-Agent', 'selenium/3.14.0 (java windows)'
                Appium Proxy:  'User-Agent', 'selenium/3.14.0 (java windows)'
            */

			if (ua != null && ua.Length >= 9 + 6 && Version.TryParse(ua.Substring(9, 6), out Version version))
			{
				Version = version;
			}
			else
			{
				// A missing, short or unparsable header falls back to 3.14.0, which IsW3CStandard
				// treats as W3C.
				Version = w3cSeleniumVersion;
			}
		}

		/// <summary>Set the element id from the URL path.</summary>
		public void SetElementIdFromURI(HttpRequest request)
		{
			// Left empty when the URL does not match, so a stale id from an earlier request is
			// always overwritten.
			var caughtElementId = string.Empty;
			string requestUrl = request.GetTargetUrl();

			// Matches only the find-elements-from-element route; other paths yield an empty
			// ElementId.
			string pattern = @"/session/(?<sessionId>[^/]+)/element/(?<elementId>[^/]+)/elements";
			var match = Regex.Match(requestUrl, pattern);
			if (match.Success)
			{
				caughtElementId = match.Groups["elementId"].Value;
			}

			ElementId = caughtElementId;
		}
	}
}
