/*
 * Connection stages in build-up order; Idle shares DeviceConnected's value, so both compare equal.
 */
namespace Ranorex.Plugin.Mobile.Device.State {
	internal enum DeviceStateId {
		NotConnected,
		ConnectingToDevice,
		DeviceConnected,
		ConnectingToApp,
		AppConnected,
		Idle = DeviceConnected
	}
}
