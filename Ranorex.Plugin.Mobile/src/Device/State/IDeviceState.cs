/*
 * One connection stage of a device: its id, the open device and app channels, platform
 * information, compatible and active apps, and any error. It also has methods to close either
 * channel and reload the app list.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.State {
	interface IDeviceState {
		DeviceStateId     Id               { get; }
		IDeviceLogicChannel DeviceChannel    { get; }
		IAppLogicChannel    AppChannel       { get; }
		Platform            RuntimePlatformInfo { get; set; }
		List<AppInformation> RanorexCompatibleApps { get; }
		AppInformation      ActiveApp        { get; }
		Exception           Error            { get; set; }

		void CloseAppChannel();
		void CloseDeviceChannel();
		void UpdateAppList();
	}
}
