using System;

namespace Ranorex.Core.Remoting.Controls
{
    /// <summary>
    /// Event data of <see cref="IDeviceSelectionControl.OnDeviceSelectionChanged"/>: the newly selected device (may be <c>null</c>).
    /// </summary>
    public class DeviceSelectionChangedEventArgs : EventArgs
    {
        public DeviceSelectionChangedEventArgs(IRemoteEndpointInformation selected)
        {
            Selected = selected;
        }

        /// <summary>Gets the selected device, or <c>null</c> if none is selected.</summary>
        public IRemoteEndpointInformation Selected { get; }
    }
}
