/*
 * Builds the layered channels used to talk to a mobile device and to apps on it. A network channel
 * (direct TCP, or TCP to a local port forwarded to the device) is wrapped in an XML-RPC protocol
 * channel, which is wrapped in a device or app logic channel. iOS device channels get two more
 * layers in a fixed order: first a fallback pair that joins the standard port with the in-app
 * fallback port, then, on USB only, an outer USB wrapper. Android app channels over USB become a
 * switch object when the flag read by UseMonkeyFeature is set. The constructor's cleanup manager
 * goes to port-forwarding channels, and its cache factory to app channel caches.
 */
using System;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Factory for creating channels for communication with Mobile devices.
    /// </summary>
    internal sealed class ChannelFactory : IChannelFactory
    {
        /// <summary>
        /// Read from the plugin configuration on every access, so the current value decides each
        /// new channel; it gates the Android USB device and app channel variants.
        /// </summary>
        private static bool UseMonkeyFeature
        {
            get
            {
                return JalvaLor.MobilePluginConfig.Android.UseAndroidOS;
            }
        }

        private Utils.ICleanupManager CleanupManager { get; set; }

        /// <summary>
        /// The same key is passed to ChannelCacheFactory.Create for both iOS and Android app
        /// channels, together with the app and endpoint information.
        /// </summary>
        readonly string cacheKey = "MobileUiCache";

        private Cache.IChannelCacheFactory ChannelCacheFactory { get; set; }


        /// <summary>
        /// Construct a channel factory that will use the given CleanupManager
        /// </summary>
        /// <param name="cleanupManager">Manager for cleanup jobs.</param>
        /// <param name="channelCacheFactory">Factory for cache tracking.</param>
        public ChannelFactory(Utils.ICleanupManager cleanupManager, Cache.IChannelCacheFactory channelCacheFactory)
        {
            // Both dependencies are required up front, so a null argument fails here instead of
            // later when a channel is built.
            CleanupManager = cleanupManager ?? throw new ArgumentNullException(nameof(cleanupManager));
            ChannelCacheFactory = channelCacheFactory ?? throw new ArgumentNullException(nameof(channelCacheFactory));
        }

        /// <summary>
        /// Creates a new device communication channel.
        /// </summary>
        /// <param name="info">Contains information about the selected device.</param>
        /// <param name="limitationSink">Required for reporting limitations.</param>
        /// <returns>Device channel to the selected device.</returns>
        public IDeviceLogicChannel CreateDeviceChannel(Discovery.EndpointInformation info, JalvaLor.ITechnologyLimitationSink limitationSink)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Builds the base channel on the endpoint's own port: a MonkeyDeviceChannel on Android
            // USB with the flag set, otherwise a DeviceLogicChannel.
            var deviceChannel = CreateDeviceChannel(info, info.Port);
            // On iOS the base channel becomes the primary half of a fallback pair whose second
            // half uses the fixed in-app fallback port.
            if (info.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Ios)
            {
                deviceChannel = CreateInAppFallbackChannel(info, deviceChannel, limitationSink);
            }

            // This runs after the fallback wrapping, so on iOS USB the USB channel is the
            // outermost layer and wraps the fallback pair.
            deviceChannel = EmbedInUsbLogicChannelIfNeeded(deviceChannel, info);

            return deviceChannel;
        }

        /// <summary>
        /// Creates a new app communication channel for the given app.
        /// </summary>
        /// <param name="info">Information about the device/platform.</param>
        /// <param name="appInfo">Information about the app.</param>
        /// <param name="deviceChannel">DeviceChannel</param>
        /// <returns>App channel to the app running on the device.</returns>
        public IAppLogicChannel CreateAppChannel(Discovery.EndpointInformation info, Core.Remoting.AppInformation appInfo, IDeviceLogicChannel deviceChannel)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            if (appInfo == null)
                throw new ArgumentNullException(nameof(appInfo));

            if (deviceChannel == null)
                throw new ArgumentNullException(nameof(deviceChannel));

            if (info.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Android)
            {
                // Only USB with the flag set defers the choice to a switch object, which is given
                // this factory; WiFiWithUsbSwitch or the flag being off goes straight to the
                // standard channel.
                if (info.ConnectionType == Core.Remoting.RemoteConnectionType.Usb && UseMonkeyFeature)
                    return new AndroidAppChannelSwitch(info, deviceChannel, this);  // Switch USB available, need to switch later
                return CreateAndroidStandardChannel(info, appInfo);
            }

            if (info.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Ios)
            {
                // iOS app channels use the app's own connection port, not the device port.
                var protocolChannel = CreateProtocolChannel(info, appInfo);
                
                var cache = ChannelCacheFactory.Create(cacheKey, appInfo, info);
                return new IosAppLogicChannel(info, protocolChannel, cache);
            }

            // Any platform other than Android or iOS ends here, with the platform value formatted
            // into the message.
            throw new NotSupportedException(string.Format(MobileResources.ExcCannotCreateAppChannelForPlatform1A, info.Platform.MobilePlatform));
        }

        /// <summary>
        /// Retrieve a tool runner instance for the given parameters.
        /// </summary>
        /// <param name="info">Contains information about the selected device.</param>
        /// <returns></returns>
        public PlatformComponents.Tools.IToolRunner GetToolRunner(Discovery.EndpointInformation info)
        {
            var pathService = GetPathService();
            var factory = new Tools.ToolRunnerFactory();
            var config = factory.CreateDefaultConfig();
            // The default config is passed only to the Android runner, the iOS runner gets only
            // the path service, and any other platform throws NotSupportedException.
            switch (info.Platform.MobilePlatform)
            {
                case Core.Remoting.RemotePlatform.Android:
                    return new Tools.Android.AndroidToolRunner(pathService, config);
                case Core.Remoting.RemotePlatform.Ios:
                    return new Tools.Ios.IosToolRunner(pathService);
                default:
                    throw new NotSupportedException("Not implemented yet for Windows Phone.");
            }
        }

        /// <summary>
        /// Create an Android App channel assuming that device channel is reachable via port forwarding.
        /// </summary>
        /// <param name="deviceInfo">Information about device and platform.</param>
        /// <param name="appInfo">Information about app which should be contacted.</param>
        /// <returns>App channel.</returns>
        public IAppLogicChannel CreateAndroidStandardChannel(Discovery.EndpointInformation deviceInfo, Core.Remoting.AppInformation appInfo)
        {
            // Also reached from CreateAppChannel for Android when no switch is used; it builds the
            // protocol channel on the app's connection port and a cache under the shared key.
            var protocolChannel = CreateProtocolChannel(deviceInfo, appInfo);
            var cache = ChannelCacheFactory.Create(cacheKey, appInfo, deviceInfo);
            return new AndroidAppLogicChannel(deviceInfo, protocolChannel, cache);
        }

        private static Core.Instrumentation.IPathService GetPathService()
        {
            var factory = new PlatformComponents.RxEnvironment.Implementation.PathServiceFactory();
            return factory.Create();
        }

        private XmlRpcProtocolChannel CreateProtocolChannel(Discovery.EndpointInformation deviceInfo, Core.Remoting.AppInformation appInfo)
        {
            // App channels target appInfo.ConnectionPort, so when forwarding is used a local port
            // is mapped to that app port.
            return new XmlRpcProtocolChannel(GetNetworkChannel(deviceInfo, appInfo.ConnectionPort));
        }

        private IDeviceLogicChannel CreateInAppFallbackChannel(Discovery.EndpointInformation deviceInfo, IDeviceLogicChannel standardChannel, JalvaLor.ITechnologyLimitationSink limitationSink)
        {
            // The fallback channel goes through the same private builder, so on iOS it is a plain
            // DeviceLogicChannel over its own network channel on the fallback port.
            var inAppFallbackChannel = CreateDeviceChannel(deviceInfo, Discovery.EndpointInformation.IosFallbackDeviceChannelPort);
            return new InAppFallbackDeviceChannel(standardChannel, inAppFallbackChannel, Core.BaseServices.Time, limitationSink);
        }

        private IDeviceLogicChannel CreateDeviceChannel(Discovery.EndpointInformation deviceInfo, int port)
        {
            var protocolChannel = new XmlRpcProtocolChannel(GetNetworkChannel(deviceInfo, port));
            // The Monkey variant applies only to Android over USB with the flag set; every other
            // combination, including all iOS calls from this factory, gets a DeviceLogicChannel.
            if (UseMonkeyFeature && deviceInfo.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Android &&
                  deviceInfo.ConnectionType == Core.Remoting.RemoteConnectionType.Usb)
                return new MonkeyDeviceChannel(protocolChannel);

            return new DeviceLogicChannel(protocolChannel);
        }

        private IDeviceLogicChannel EmbedInUsbLogicChannelIfNeeded(IDeviceLogicChannel channel, Discovery.EndpointInformation info)
        {
            // Only iOS over USB gets the extra wrapper, which receives its own tool runner and
            // path service; every other channel is returned unchanged.
            if (info.ConnectionType == Core.Remoting.RemoteConnectionType.Usb && info.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Ios)
            {
                var pathService = GetPathService();
                var toolRunner = GetToolRunner(info);
                return new IosUsbDeviceLogicChannel(channel, toolRunner, info, pathService);
            }
            return channel;
        }

        private INetworkChannel GetNetworkChannel(Discovery.EndpointInformation info, int targetPort)
        {
            // && binds tighter than ||, so this holds for USB on any platform, or for
            // WiFiWithUsbSwitch only on Android; WiFiWithUsbSwitch on iOS takes the direct TCP
            // path below.
            if (info.ConnectionType == Core.Remoting.RemoteConnectionType.Usb ||
                info.ConnectionType == Core.Remoting.RemoteConnectionType.WiFiWithUsbSwitch &&
                        info.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Android)
            {
                var toolRunner = GetToolRunner(info);
                // The local port search starts one above the target, masked to 16 bits: a target
                // of 31000 starts at 31001, and a target of 65535 wraps to 0.
                int localDevicePort = (targetPort + 1) & 65535;
                // Android asks for a port tied to this device, while other platforms take a free
                // TCP port searched from the start value.
                int localPort = info.Platform.MobilePlatform == Core.Remoting.RemotePlatform.Android ? 
                        Utils.NetUtils.GetPortUniqueForDevice(info, localDevicePort, true) :           //desired - Active PortForwarding on Android. 
                        Utils.NetUtils.FindNextFreeTcpPort(localDevicePort);

                // The TCP channel connects to loopback on the chosen local port, and the
                // forwarding wrapper receives both ports, the tool runner and the shared cleanup
                // manager.
                return new PortForwardingNetworkChannel(
                    new TcpNetworkChannel("127.0.0.1", localPort, TcpNetworkChannel.DefaultEncoding),
                    toolRunner, CleanupManager, info, localPort, targetPort);
            }
            // Without forwarding, the channel connects straight to the device address on the
            // target port.
            return new TcpNetworkChannel(
                info.Address.ToString(), targetPort, TcpNetworkChannel.DefaultEncoding);
        }
    }
}
