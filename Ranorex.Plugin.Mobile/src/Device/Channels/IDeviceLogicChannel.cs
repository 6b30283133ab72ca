/*
 * Device-level connection used after Connect: lists installed apps, reports the active app, starts
 * and closes apps, and reads platform information and log output. Named actions return results
 * cast to a reference type.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Device.Channels {
	interface IDeviceLogicChannel: IDisposable {
		event EventHandler<FailureEventArgs> FailureEvent;
		event EventHandler<RemoteCallEventArgs> RemoteCallEvent;
		bool IsDisposed { get; }
		void Connect( TimeSpan timeout );
		string GetActiveApplication();
		List<AppInformation> GetInstalledAppsList();
		TimeSpan StartApplication( AppInformation app, bool resetInitialState, string url );
		Platform RetrievePlatformInformation();
		List<string> GetLogOutput();
		T InvokeAction<T>( String name, params object[] arguments ) where T : class;
		void CloseApplication( String platformAppName );
	}
}
