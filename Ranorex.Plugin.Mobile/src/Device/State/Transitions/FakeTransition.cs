/*
 * Steps between DeviceConnected and ConnectingToApp without opening or closing anything, carrying
 * the device channel and installed-apps list across in both directions. Only the build-up branch
 * copies RuntimePlatformInfo; on clean-up the manager keeps the previous value, since the new
 * state has none.
 */
namespace Ranorex.Plugin.Mobile.Device.State.Transitions
{
    internal class FakeTransition : IDeviceStateTransition
    {
        public IDeviceState Execute(IDeviceState currentState, TransitionDirection direction)
        {
            if (direction == TransitionDirection.BuildUp)
            {
                return new DeviceState(
                    DeviceStateId.ConnectingToApp,
                    currentState.DeviceChannel,
                    currentState.RanorexCompatibleApps)
                {
                    RuntimePlatformInfo = currentState.RuntimePlatformInfo
                };
            }

            return new DeviceState(
                DeviceStateId.DeviceConnected,
                currentState.DeviceChannel,
                currentState.RanorexCompatibleApps);
        }
    }
}
