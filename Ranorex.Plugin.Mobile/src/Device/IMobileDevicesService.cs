using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Storage;

namespace Ranorex.Plugin.Mobile.Device
{
	/// <summary>
	/// The settings panel resolves endpoints through GetRemoteEndpointFromInfo on this service.
	/// </summary>
	interface IMobileDevicesService : IRemoteEndpointService {
		/// <summary>
		/// Gets the known and started devices
		/// </summary>
		IEnumerable<IMobileDevice> Devices { get; }

		/// <summary>
		/// Gets the primary store for devices.
		/// </summary>
		IDeviceStore EndpointInformationStorage { get; }

		/// <summary>
		/// Try find an existing mobile device from info
		/// </summary>
		/// <param name="info"></param>
		IMobileDevice FindExistingDeviceFromInfo( IRemoteEndpointInformation info );

		/// <summary>
		/// Moves a device to the front of the device list.
		/// </summary>
		/// <param name="mobileDevice">The device that is supposed to be moved.</param>
		void MakePrimaryDevice( IMobileDevice mobileDevice );
	}
}
