/*
 * Moves between ConnectingToDevice and DeviceConnected. Building up, it creates a device channel
 * for the endpoint through the channel factory and connects it within
 * EndpointInformation.ConnectTimeout. It returns a state holding that channel, the installed-apps
 * list and the device's platform information. Cleaning up, it closes the device channel and
 * returns a state with no channels. Exceptions from connecting or querying are not caught here.
 */
namespace Ranorex.Plugin.Mobile.Device.State.Transitions
{
    using System;
    using System.Collections.Generic;
    using Ranorex.Plugin.Mobile.Device.Channels;
    using Ranorex.Plugin.Mobile.Discovery;
    using Ranorex.Plugin.Mobile.JalvaLor;

    using AppInformation = Ranorex.Core.Remoting.AppInformation;

    internal sealed class ConnectToDeviceTransition : IDeviceStateTransition
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly EndpointInformation info;
        private readonly IChannelFactory channelFactory;
        private readonly ITechnologyLimitationSink limitationSink;

        public ConnectToDeviceTransition(
            IChannelFactory channelFactory,
            EndpointInformation info,
            ITechnologyLimitationSink limitationSink)
        {
            // Each missing dependency is rejected at construction.
            this.channelFactory = channelFactory ?? throw new ArgumentNullException("channelFactory");
            this.info = info ?? throw new ArgumentNullException("info");
            this.limitationSink = limitationSink ?? throw new ArgumentNullException("limitationSink");
        }

        public IDeviceState Execute(IDeviceState currentState, TransitionDirection direction)
        {
            if (currentState == null)
            {
                throw new ArgumentNullException("currentState");
            }

            // BuildUp: Establish device connection
            if (direction == TransitionDirection.BuildUp)
            {
                logger.Debug("Establishing device connection for device '{0}'.", this.info.DisplayName);
                // A failure here propagates to the manager, which falls back to NotConnected.
                IDeviceLogicChannel channel = this.Connect(EndpointInformation.ConnectTimeout);
                List<AppInformation> appsList =
                    channel.GetInstalledAppsList();
                return new DeviceState(DeviceStateId.DeviceConnected, channel, appsList)
                {
                    RuntimePlatformInfo = channel.RetrievePlatformInformation()
                };
            }

            // CleanUp: Close device connection
            logger.Debug("Cleaning up device connection for device '{0}'", this.info.DisplayName);
            currentState.CloseDeviceChannel();
            // Below DeviceConnected the state carries no channel and no apps list, so the manager
            // holds no reference to the closed channel.
            return new DeviceState(DeviceStateId.ConnectingToDevice);
        }

        /// <summary>
        /// The limitation sink given at construction is passed to each channel this transition
        /// creates.
        /// </summary>
        private IDeviceLogicChannel Connect(TimeSpan timeout)
        {
            var deviceChannel = this.channelFactory.CreateDeviceChannel(this.info, this.limitationSink);

            deviceChannel.Connect(timeout);

            return deviceChannel;
        }
    }
}
