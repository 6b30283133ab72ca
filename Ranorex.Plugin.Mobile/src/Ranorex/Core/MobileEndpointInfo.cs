using Ranorex.Common.Extensions;
using Ranorex.Core.Remote;
using Ranorex.Plugin.Mobile.JalvaLor.Controls;

namespace Ranorex.Core
{
	/// <summary>
	/// The useful information about a mobile device used to connect to that.
	/// </summary>
	public class MobileEndpointInfo
	{
		/// <summary>
		/// The name represents a mobile device.
		/// It has to be unique in the whole data base of added devices.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// The platform of a mobile device. Could be Android or iOS.
		/// </summary>
		public string Platform { get; }

		/// <summary>
		/// The connection type to a device. Can be USB, WiFi or TCP.
		/// </summary>
		public string Type { get; }

		/// <summary>
		/// The IP address of a device.
		/// </summary>
		public string Address { get; }

		/// <summary>
		/// The port used to connect to a device.
		/// </summary>
		public int DevicePort { get; }

		/// <summary>
		/// The port used to discover a device.
		/// </summary>
		public int DiscoveryPort { get; }

		/// <summary>
		/// Creates a new instance of <see cref="MobileEndpointInfo"/>.
		/// </summary>
		/// <param name="name">The name represents a mobile device.</param>
		/// <param name="platform">The platform of a mobile device. Could be Android or iOS.</param>
		/// <param name="type">The connection type to a device. Can be USB, WiFi or TCP.</param>
		/// <param name="address">The IP address of a device.</param>
		public MobileEndpointInfo(string name, string platform, string type, string address)
		{
			Name = name;
			Platform = platform;
			Type = type;
			Address = address;
			DevicePort = Ranorex.Plugin.Mobile.Discovery.EndpointInformation.DefaultDevicePort;
			DiscoveryPort = Ranorex.Plugin.Mobile.Discovery.EndpointInformation.DefaultDiscoveryPort;
		}
		
		/// <summary>
		/// Creates a new instance of <see cref="MobileEndpointInfo"/>.
		/// </summary>
		/// <param name="name">The name represents a mobile device.</param>
		/// <param name="platform">The platform of a mobile device. Could be Android or iOS.</param>
		/// <param name="type">The connection type to a device. Can be USB, WiFi or TCP.</param>
		/// <param name="address">The IP address of a device.</param>
		/// <param name="devicePort">The port used to connect to a device.</param>
		/// <param name="discoveryPort">The port used to discover a device.</param>
		public MobileEndpointInfo(string name, string platform, string type, string address, int devicePort, int discoveryPort)
		{
			Name = name;
			Platform = platform;
			Type = type;
			Address = address;
			DevicePort = devicePort;
			DiscoveryPort = discoveryPort;
		}
		
		internal IEndpointInfo ToEndpointInfo()
		{
			var endpointInfo = new Core.Remote.MutableEndpointInfo();
			
			endpointInfo.Id = System.Guid.NewGuid();
			endpointInfo.Description = "";
			endpointInfo.DisplayName = Name.ToName();
			endpointInfo.Url = Address;
			endpointInfo.CoreData = new System.Collections.Generic.Dictionary<Common.Types.Readable, string> {{new Common.Types.Readable("A"), "A" }};
			endpointInfo.MetaData = new System.Collections.Generic.Dictionary<Common.Types.Readable, string> {{new Common.Types.Readable("B"), "B" }};
			endpointInfo.PluginData = new System.Collections.Generic.Dictionary<Common.Types.Readable, string> {{new Common.Types.Readable("C"), "C" }};
			endpointInfo.Tags = new System.Collections.Generic.HashSet<Common.Types.Readable>(
				new[] { new Common.Types.Readable("A") });
			endpointInfo.DiscoveryPort = DiscoveryPort;
			endpointInfo.Port = DevicePort;
			
			endpointInfo.SetConnectionType(Type);
			endpointInfo.SetPlatform(Platform);
			
			return endpointInfo;
		}
	}
}
