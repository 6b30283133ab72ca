/*
 * Builds the channels for a device: app channels need an existing device channel, while the
 * Android standard channel is created without one. Also supplies a tool runner.
 */
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Plugin.Mobile.Device.Channels {
	interface IChannelFactory {
		IDeviceLogicChannel CreateDeviceChannel( EndpointInformation info, ITechnologyLimitationSink limitationSink );
		IAppLogicChannel CreateAppChannel( EndpointInformation info, AppInformation appInfo, IDeviceLogicChannel deviceChannel );
		IToolRunner GetToolRunner( EndpointInformation info );
		IAppLogicChannel CreateAndroidStandardChannel( EndpointInformation deviceInfo, AppInformation appInfo );
	}
}
