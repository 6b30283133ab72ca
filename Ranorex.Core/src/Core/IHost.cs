using System;
using System.Collections.Generic;
using List = System.Collections.IList;

using Ranorex.Core.Repository;
using Ranorex.Core.Resolver;
using Ranorex.Core.Testing;
using Ranorex.Core.Remoting.Web;
using Ranorex.Core.Remoting;
using System.Diagnostics;

namespace Ranorex.Core
{
	/// <summary>
	/// Repesents an adapter class that interfaces an application container.
	/// </summary>
	public interface IHost : IAdapter
	{
		#region Open Browser

		/// <summary>
		/// Opens a web browser.
		/// </summary>
		/// <param name="url">
		/// The URL of the web page or "about:blank" for an empty page.
		/// Can contain additional web pages e.g.: http://www.microsoft.com
		/// </param>
		/// <param name="browserName">
		/// Possible values are given in the <see cref="Constants.BrowserName"/>.
		/// If not set it will use <see cref="Constants.BrowserName.IE"/>.
		/// </param>
		/// <param name="browserArgs">Additional browser arguments (optional, may be null). For a list of possible arguments please refer to <see cref="Constants.BrowserArgs"/></param>
		/// <param name="killExisting">True, if existing browser instances should be closed/killed before opening a new browser.</param>
		/// <param name="maximized">True, if the browser should be maximized.</param>
		/// <param name="clearCache">True, if browser's file/resource cache should be cleared before opening the URL.</param>
		/// <param name="incognitoMode">True, if browser should be opened in a new anonymous instance.</param>
		/// <param name="clearCookies">True, if browser's cookies should be cleared before opening the URL.</param>
		/// <param name="instrument">True, if the browser should be instrumented by Ranorex.</param>
		/// <returns>Process id of the web browser or -1 if the web browser could not be opened.</returns>
		int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies, bool instrument);

		/// <summary>
		/// Opens a web browser.
		/// </summary>
		/// <param name="url">
		/// The URL of the web page or "about:blank" for an empty page.
		/// Can contain additional web pages e.g.: http://www.microsoft.com
		/// </param>
		/// <param name="browserName">
		/// Possible values are given in the <see cref="Constants.BrowserName"/>.
		/// If not set it will use <see cref="Constants.BrowserName.IE"/>.
		/// </param>
		/// <param name="browserArgs">Additional browser arguments (optional, may be null). For a list of possible arguments please refer to <see cref="Constants.BrowserArgs"/></param>
		/// <param name="killExisting">True, if existing browser instances should be closed/killed before opening a new browser.</param>
		/// <param name="maximized">True, if the browser should be maximized.</param>
		/// <param name="clearCache">True, if browser's file/resource cache should be cleared before opening the URL.</param>
		/// <param name="incognitoMode">True, if browser should be opened in a new anonymous instance.</param>
		/// <param name="clearCookies">True, if browser's cookies should be cleared before opening the URL.</param>
		/// <returns>Process id of the web browser or -1 if the web browser could not be opened.</returns>
		[Obsolete("This method is obsolete, use int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies, bool instrument) instead")]
		int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies);

		/// <summary>
		/// Opens a web browser.
		/// </summary>
		/// <param name="url">
		/// The URL of the web page or "about:blank" for an empty page.
		/// Can contain additional web pages e.g.: http://www.microsoft.com
		/// </param>
		/// <param name="browserName">
		/// Possible values are given in the <see cref="Constants.BrowserName"/>.
		/// If not set it will use <see cref="Constants.BrowserName.IE"/>.
		/// </param>
		/// <param name="browserArgs">Additional browser arguments (optional, may be null). For a list of possible arguments please refer to <see cref="Constants.BrowserArgs"/></param>
		/// <param name="killExisting">True, if existing browser instances should be closed/killed before opening a new browser.</param>
		/// <param name="maximized">True, if the browser should be maximized.</param>
		/// <param name="clearCache">True, if browser's file/resource cache and its GPU cache should be cleared before opening the URL.</param>
		/// <param name="clearCodeCache">True, if browser's code cache should be cleared before opening the URL.</param>
		/// <param name="clearServiceWorker">True, if browser's service worker registry should be cleared before opening the URL.</param>
		/// <param name="incognitoMode">True, if browser should be opened in a new anonymous instance.</param>
		/// <param name="clearCookies">True, if browser's cookies should be cleared before opening the URL.</param>
		/// <param name="instrument">True, if the browser should be instrumented by Ranorex.</param>
		/// <returns>Process id of the web browser or -1 if the web browser could not be opened.</returns>
		int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool clearCodeCache, bool clearServiceWorker, bool incognitoMode, bool clearCookies, bool instrument);

		/// <summary>
		/// Opens a web browser.
		/// </summary>
		/// <param name="url">
		/// The URL of the web page or "about:blank" for an empty page.
		/// Can contain additional web pages e.g.: http://www.microsoft.com
		/// </param>
		/// <param name="browserName">
		/// Possible values are given in the <see cref="Constants.BrowserName"/>.
		/// If not set it will use <see cref="Constants.BrowserName.IE"/>.
		/// </param>
		/// <param name="browserArgs">Additional browser arguments (optional, may be null). For a list of possible arguments please refer to <see cref="Constants.BrowserArgs"/></param>
		/// <param name="killExisting">True, if existing browser instances should be closed/killed before opening a new browser.</param>
		/// <param name="maximized">True, if the browser should be maximized.</param>
		/// <param name="clearCache">True, if browser's file/resource cache and its GPU cache should be cleared before opening the URL.</param>
		/// <param name="clearCodeCache">True, if browser's code cache should be cleared before opening the URL.</param>
		/// <param name="clearServiceWorker">True, if browser's service worker registry should be cleared before opening the URL.</param>
		/// <param name="incognitoMode">True, if browser should be opened in a new anonymous instance.</param>
		/// <param name="clearCookies">True, if browser's cookies should be cleared before opening the URL.</param>
		/// <returns>Process id of the web browser or -1 if the web browser could not be opened.</returns>
		[Obsolete("This method is obsolete, use int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool incognitoMode, bool clearCookies, bool instrument) instead")]
		int OpenBrowser(string url, string browserName, string browserArgs, bool killExisting, bool maximized, bool clearCache, bool clearCodeCache, bool clearServiceWorker, bool incognitoMode, bool clearCookies);

		/// <summary>
		/// Opens a web browser.
		/// </summary>
		/// <param name="url">
		/// The URL of the web page or "about:blank" for an empty page.
		/// Can contain additional web pages e.g.: http://www.microsoft.com
		/// </param>
		/// <param name="browserName">
		/// Possible values are given in the <see cref="Constants.BrowserName"/>.
		/// If not set it will use <see cref="Constants.BrowserName.IE"/>.
		/// </param>
		/// <returns>Process id of the web browser or -1 if the web browser could not be opened.</returns>
		int OpenBrowser(string url, string browserName);

		#endregion

		#region Close Application

		/// <summary>
		/// Closes the application that contains an element.
		/// </summary>
		/// <returns>True if the application is closed.</returns>
		bool CloseApplication(Element containedElement, Duration gracePeriod);

		/// <summary>
		/// Closes the application with the given process id.
		/// </summary>
		void CloseApplication(int processId);

		/// <summary>
		/// Closes the application with the given process id.
		/// </summary>
		/// <returns>True if the application is closed.</returns>
		bool CloseApplication(int processId, Duration gracePeriod);

		/// <summary>
		/// Terminates the specified application.
		/// </summary>
		/// <param name="containedElement">Element within the application.</param>
		void KillApplication(Element containedElement);

		#endregion

		/// <summary>
		/// Returns the dev tools session of this host.
		/// </summary>
		IDevToolsSession GetDevToolsSession();
	}
}
