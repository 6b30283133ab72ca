/*
 * Wraps a discovered device for list display and forwards its fields read-only. IsEnabled inverts
 * the already-added flag given at construction, so list items can be disabled for devices that are
 * already registered.
 */
using System.Net;
using Ranorex.Common.Validation;
using Ranorex.Core.Remoting;
using Ranorex.Mvvm;

namespace Ranorex.Plugin.Controls
{
	internal sealed class RemoteEndpointInformationVM : Bindable
	{
		private readonly IRemoteEndpointInformation data;
		private readonly bool alreadyAdded;

		public RemoteEndpointInformationVM(
			IRemoteEndpointInformation data,
			bool alreadyAdded)
		{
			this.data = data.CheckNotNull(nameof(data));
			this.alreadyAdded = alreadyAdded;
		}
		public bool IsEnabled
		{
			get { return !alreadyAdded; }
		}
		
		public Platform Platform
		{
			get { return data.Platform; }
		}

		public string DisplayName => data.DisplayName;
		
		public int Port => data.Port;

		public int DiscoveryPort => data.DiscoveryPort;

		public RemoteConnectionType ConnectionType => data.ConnectionType;

		public IPAddress Address => data.Address;

		public string Metadata => data.Metadata;
	}
}
