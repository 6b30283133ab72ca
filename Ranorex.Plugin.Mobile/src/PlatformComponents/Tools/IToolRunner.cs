using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Libs;

namespace Ranorex.Plugin.Mobile.PlatformComponents.Tools
{
	/// <summary>
	/// Runs the host tools (USB bridge, installer, port forwarding) of one platform.
	/// </summary>
	internal interface IToolRunner
	{
		IList<string> GetDeviceSerials();
		IList<IRemoteEndpointInformation> GetDeviceInfos();
		bool IsDeviceConnectedViaUsb(IRemoteEndpointInformation info);
		void InstallApp(string deviceSerial, string appArchive);
		INotifyDisposable SetupPortForwarding(string deviceSerial, int localPort, int remotePort);
		void RemovePortForwarding(string deviceSerial, int localPort, int remotePort);
	}
}
