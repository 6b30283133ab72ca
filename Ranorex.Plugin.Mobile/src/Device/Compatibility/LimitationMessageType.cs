/*
 * Kinds of version limitation message: too high, too low, not latest, beta.
 */
namespace Ranorex.Plugin.Mobile.Device.Compatibility {
	internal enum LimitationMessageType {
		DeviceVersionToHigh,
		DeviceVersionToLow,
		NotLatestDeviceVersion,
		IsBetaVersion
	}
}
