/*
 * Moves between ConnectingToApp and AppConnected. Building up, it asks the open device channel for
 * the foreground app and matches it against the installed apps. It then opens and connects an app
 * channel for that app through the channel factory and reads the platform information. Cleaning
 * up, it closes the app channel and keeps the device side. Failures are thrown to the caller,
 * which picks the fallback state.
 */
namespace Ranorex.Plugin.Mobile.Device.State.Transitions
{
    using System;

    using Ranorex.Plugin.Mobile.Device.Channels;
    using Ranorex.Plugin.Mobile.Discovery;

    using AppInformation = Ranorex.Core.Remoting.AppInformation;

    internal class ConnectToAppTransition : IDeviceStateTransition
    {
        private readonly IChannelFactory channelFactory;

        private readonly EndpointInformation endpointInformation;

        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public ConnectToAppTransition(
            IChannelFactory channelFactory,
            EndpointInformation endpointInformation)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }

            if (endpointInformation == null)
            {
                throw new ArgumentNullException("endpointInformation");
            }

            this.channelFactory = channelFactory;
            this.endpointInformation = endpointInformation;
        }

        public IDeviceState Execute(IDeviceState currentState, TransitionDirection direction)
        {
            if (currentState == null)
            {
                throw new ArgumentNullException("currentState");
            }

            // Only building up needs a device channel; clean-up proceeds without one.
            if (direction == TransitionDirection.BuildUp && currentState.DeviceChannel == null)
            {
                throw new InvalidOperationException(
                    "Cannot establish app channel if there is no device channel.");
            }

            if (direction == TransitionDirection.BuildUp)
            {
                this.logger.Debug(
                    "Establishing app connection for device {0}.",
                    this.endpointInformation.DisplayName);

                // A null active app makes CreateAppChannel throw, so no AppConnected state is
                // returned without an app channel.
                AppInformation activeApp = GetActiveApp(currentState.DeviceChannel);
                IAppLogicChannel appChannel = this.CreateAppChannel(
                    activeApp,
                    currentState.DeviceChannel);

                // Device channel and app list are copied over unchanged; platform information is
                // read again from the device channel at this point.
                return new DeviceState(
                    DeviceStateId.AppConnected,
                    currentState.DeviceChannel,
                    currentState.RanorexCompatibleApps,
                    appChannel,
                    activeApp)
                {
                    RuntimePlatformInfo = currentState.DeviceChannel.RetrievePlatformInformation()
                };
            }

            this.logger.Debug(
                "Cleaning up app connection for device {0}.",
                this.endpointInformation.DisplayName);

            // The returned state carries no app channel or active app.
            currentState.CloseAppChannel();

            // Carries no RuntimePlatformInfo; the manager's ChangeState keeps the previous value
            // in that case.
            return new DeviceState(
                DeviceStateId.ConnectingToApp,
                currentState.DeviceChannel,
                currentState.RanorexCompatibleApps);
        }

        /// <summary>
        /// Returns null when the device reports no foreground app, a blank name, or a name matching
        /// no installed entry. Matching is exact and case-sensitive against each entry's trimmed
        /// platform name, and the first match wins.
        /// </summary>
        private static AppInformation GetActiveApp(IDeviceLogicChannel deviceChannel)
        {
            var activeAppPlatformName = deviceChannel.GetActiveApplication();

            if (activeAppPlatformName != null && activeAppPlatformName.Trim().Length > 0)
            {
                foreach (var provider in deviceChannel.GetInstalledAppsList())
                {
                    if (provider.PlatformName.Trim().Equals(activeAppPlatformName))
                    {
                        return provider;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Connect is called with the endpoint-wide ConnectTimeout before the channel is returned.
        /// A null app throws instead.
        /// </summary>
        private IAppLogicChannel CreateAppChannel(
            AppInformation activeApp,
            IDeviceLogicChannel deviceChannel)
        {
            if (activeApp != null)
            {
                var appChannel = this.channelFactory.CreateAppChannel(
                    this.endpointInformation,
                    activeApp,
                    deviceChannel);
                appChannel.Connect(EndpointInformation.ConnectTimeout);
                return appChannel;
            }

            throw new Exception(
                "Failed to establish app connection because no active application is running on the device.");
        }
    }
}
