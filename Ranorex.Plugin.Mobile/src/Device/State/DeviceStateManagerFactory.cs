/*
 * Assembles a DeviceStateManager for one endpoint by giving each step of its chain a transition. A
 * prerequisites check leads into ConnectingToDevice, a device channel connect into
 * DeviceConnected, a pass-through step into ConnectingToApp, and an app channel connect into
 * AppConnected. Every call builds new transition objects and a new manager.
 */
namespace Ranorex.Plugin.Mobile.Device.State
{
    using System;

    using Ranorex.Plugin.Mobile.Device.Channels;
    using Ranorex.Plugin.Mobile.Device.State.Transitions;
    using Ranorex.Plugin.Mobile.Discovery;
    using Ranorex.Plugin.Mobile.JalvaLor;

    internal sealed class DeviceStateManagerFactory : IDeviceStateManagerFactory
    {
        public DeviceStateManagerFactory(IChannelFactory channelFactory)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }

            this.ChannelFactory = channelFactory;
        }

        private IChannelFactory ChannelFactory { get; set; }

        public IDeviceStateManager Create(
            EndpointInformation info,
            ITechnologyLimitationSink limitationSink)
        {
            // Order matters: the constructor parameters assign these to the steps leaving
            // NotConnected, ConnectingToDevice, DeviceConnected and ConnectingToApp, in that
            // order.
            var prequesitesCheckTransition = new PrequesitesCheckTransition();
            var connectingToDevice =
                new ConnectToDeviceTransition(this.ChannelFactory, info, limitationSink);
            var deviceConnected = new FakeTransition();
            var connectToApp = new ConnectToAppTransition(this.ChannelFactory, info);
            var manager = new DeviceStateManager(
                prequesitesCheckTransition,
                connectingToDevice,
                deviceConnected,
                connectToApp,
                limitationSink);
            return manager;
        }
    }
}
