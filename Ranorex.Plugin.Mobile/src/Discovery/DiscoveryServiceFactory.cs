/*
 * Picks and builds the device discovery service that matches a platform and connection type,
 * creating fresh instances on every Create call. Android USB and emulator requests both get a
 * UsbDiscoveryService driven by an AndroidToolRunner, and that service reports USB devices and
 * emulators together. Android WiFi listens on the default discovery port. iOS USB uses the
 * tool-based iOS scanner, and iOS WiFi or emulator listens on the default discovery port and the
 * iOS fallback port at once. Any combination without a case falls back to a composite that runs
 * these scanners together.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Plugin.Mobile.Discovery
{
    internal class DiscoveryServiceFactory : IDeviceDiscoveryServiceFactory
    {
        /// <summary>
        /// The path service is required and checked here; the tool config is stored as given and
        /// only reaches the AndroidToolRunner instances built later.
        /// </summary>
        public DiscoveryServiceFactory(IPathService pathService, IToolConfig config)
        {
            PathService = pathService ?? throw new ArgumentNullException(nameof(pathService));
            ToolConfig = config;
        }

        IPathService PathService { get; set; }
        IToolConfig ToolConfig { get; set; }

        public IDeviceDiscoveryService Create( RemotePlatform platform, RemoteConnectionType connectionType )
        {
            // Stays null when no case below matches, and that is what routes unhandled platforms
            // and connection types to the catch-all service at the end.
            IDeviceDiscoveryService result = null;

            // Get relevant discover service for selected platform & connection type
            switch (platform)
            {
                case RemotePlatform.Android:
                    {
                        switch (connectionType)
                        {
                            case RemoteConnectionType.Usb:
                                result = new UsbDiscoveryService(new AndroidToolRunner(PathService, ToolConfig));
                                break;


                            case RemoteConnectionType.Emulator:
                                result = new UsbDiscoveryService(new AndroidToolRunner(PathService, ToolConfig));
                                break;


                            case RemoteConnectionType.WiFi:
                                // IPAddress.Any makes the client accept discovery traffic on every
                                // local interface rather than on one.
                                result = new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.DefaultDiscoveryPort);
                                break;
                        }
                        break;
                    }
                case RemotePlatform.Ios:
                    {
                        switch (connectionType)
                        {
                            case RemoteConnectionType.Usb:
                                {
                                    result = new IosUsbDiscoveryService();
                                }
                                break;
                            case RemoteConnectionType.WiFi:
                                {
                                    // Two separate listeners, one per port, are wrapped into one
                                    // service that merges what they report and forwards each
                                    // device only once.
                                    result = new DualPortDeviceDiscoveryClient(new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.DefaultDiscoveryPort),
                                        new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.IosFallbackDeviceChannelPort));
                                }
                                break;
                            case RemoteConnectionType.Emulator:
                                {
                                    result = new DualPortDeviceDiscoveryClient(new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.DefaultDiscoveryPort),
                                        new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.IosFallbackDeviceChannelPort));
                                }
                                break;
                        }
                        break;
                    }
                default:
                    break;

            }

            // Example: RemotePlatform.Ios with a connection type not handled above leaves result
            // null here, so the caller gets the composite instead of null.
            if (result == null)
                result = CreateServiceThatDiscoversAnything();

            return result;
        }

        /// <summary>
        /// Puts the dual-port network listener, the Android tool-based scanner and the iOS USB
        /// scanner under one CompositeDeviceDiscoveryService, so one service covers network,
        /// Android and iOS USB discovery when the request names no handled combination.
        /// </summary>
        IDeviceDiscoveryService CreateServiceThatDiscoversAnything()
        {
            var channel1Service = new DualPortDeviceDiscoveryClient(new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.DefaultDiscoveryPort),
                new DeviceDiscoveryClient(IPAddress.Any, EndpointInformation.IosFallbackDeviceChannelPort));
            var androidDiscoveryService = new UsbDiscoveryService(new AndroidToolRunner(PathService, ToolConfig));
            var iosUsbDiscoveryService = new IosUsbDiscoveryService();

            var wifiUsbSimulatorDiscoveryService = new CompositeDeviceDiscoveryService( new List<IDeviceDiscoveryService>{ channel1Service, androidDiscoveryService, iosUsbDiscoveryService} );
            return wifiUsbSimulatorDiscoveryService;
        }
    }
}
