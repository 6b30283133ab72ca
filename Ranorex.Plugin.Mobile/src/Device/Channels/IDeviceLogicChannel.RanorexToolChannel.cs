using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Actions;
using Ranorex.Plugin.Mobile.PlatformComponents.Recording;
using Ranorex.Plugin.Mobile.Tools.Objects;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
	/// <summary>
	/// Provides a channel for interacting with the <see cref="Ranorex.Plugin.Mobile.Tools.RanorexTool">ranorextool</see>.
	/// </summary>
	internal interface IDeviceLogicChannel : IChannel
	{
		bool IsConnected { get; }

		/// <summary>
		/// Starts the application deployed on the mobile device.
		/// </summary>
		/// <param name="appInfo">The application information.</param>
		/// <param name="resetInitialState">Determines if initial state should be resetted (i.e. clear cache/database, reset user input...)</param>
		/// <returns>The time to wait to compensate for late incoming application events. (Timing issue when using script and XMLRPC event handler)</returns>
		TimeSpan StartApplication(IAppInformation appInfo, bool resetInitialState = true, string url = "");

		/// <summary>
		/// Closes the application.
		/// </summary>
		/// <param name="appName">Some app name.</param>
		void CloseApplication(string appName);

		/// <summary>
		/// Retrieves the platform information.
		/// </summary>
		/// <returns>Platform information.</returns>
		Platform RetrievePlatformInformation();

		/// <summary>
		/// Gets the log Output of the device channel
		/// </summary>
		/// <returns>The log output</returns>
		List<string> GetLogOutput();
	}
}
