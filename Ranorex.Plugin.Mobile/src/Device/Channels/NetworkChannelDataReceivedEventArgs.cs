using System;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Class to pass received data over an event
    /// </summary>
    internal class NetworkChannelDataReceivedEventArgs : EventArgs
    {
        public NetworkChannelDataReceivedEventArgs(string payLoad)
        {
            // Payload is stored as given; null is accepted.
            Payload = payLoad;
        }

        public string Payload { get; private set; }
    }
}
