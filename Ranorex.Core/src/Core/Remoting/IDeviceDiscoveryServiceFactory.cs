namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// Factory class to create device discovery services.
	/// </summary>
	public interface IDeviceDiscoveryServiceFactory
	{
		/// <summary>
		/// Creates a device discovery service for the specified type of device.
		/// </summary>
		/// <param name="platform">RxDevicePlatform of device.</param>
		/// <param name="connectionType">RemoteConnectionType of connection.</param>
		/// <returns>Device discovery service</returns>
		IDeviceDiscoveryService Create(RemotePlatform platform, RemoteConnectionType connectionType);
	}
}
