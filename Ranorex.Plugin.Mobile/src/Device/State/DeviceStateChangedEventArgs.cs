/*
 * Carries the state a device state manager has moved to; the constructor rejects null, so NewState
 * is never null.
 */
namespace Ranorex.Plugin.Mobile.Device.State
{
    using System;

    internal class DeviceStateChangedEventArgs : EventArgs
    {
        public DeviceStateChangedEventArgs(IDeviceState newState)
        {
            if (newState == null)
            {
                throw new ArgumentNullException("newState");
            }

            this.NewState = newState;
        }

        public IDeviceState NewState { get; private set; }
    }
}
