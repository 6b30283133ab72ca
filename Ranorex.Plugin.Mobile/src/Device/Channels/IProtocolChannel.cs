using System;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
	/// <summary>
	/// Carries method calls to the service on the device and their responses.
	/// </summary>
	internal interface IProtocolChannel : IDisposable
	{
		event EventHandler<RemoteCallEventArgs> RemoteCallEvent;
		event EventHandler<FailureEventArgs> FailureEvent;

		void Connect(TimeSpan timeout);
		MethodResponse Call(MethodCall mc, TimeSpan responseTimeout);
	}
}
