/*
 * Text transport: Connect within a timeout, then Send strings; received data and failures arrive
 * through events.
 */
using System;

namespace Ranorex.Plugin.Mobile.Device.Channels {
	interface INetworkChannel : IDisposable {
		event EventHandler<NetworkChannelDataReceivedEventArgs> DataReceivedEvent;
		event EventHandler<FailureEventArgs> FailureEvent;
		bool IsDisposed { get; }
		bool IsConnected { get; }

		void Connect( TimeSpan connectTimeout );
		void Send( string data );
	}
}
