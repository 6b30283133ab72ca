/*
 * Lets code written against the IRemoteEndpointService/IDeviceStore API work with mobile devices.
 * The device list is rebuilt on every read from two sources: MobileDeviceToEndpointWrapper
 * instances found among RemotePluginService's runtime endpoints, and devices added here through
 * Add, which are kept in memory only. Create turns an IEndpointInfo into EndpointInformation, has
 * the factory build the device and wraps it. The persistence and refresh members do nothing. The
 * instrumentation and factory members forward to the static MobileDevicesService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Plugin.Mobile.Device.Storage;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.JalvaLor.Controls;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Common.Data;

namespace Ranorex.Plugin.Mobile.JalvaLor.Bridge
{
    using MobileDevice = Ranorex.Plugin.Mobile.Device.MobileDevice;
    /// <summary>
    /// bridge between {@link IMobileDevicesService} and {@link IRemoteEndpointService} for backwards compatibility.
    /// <para>
    /// The real RxPlugin functionality is provided by {@link IMobileDevicesService} interface and its implementation.
    /// This bridge is necessary for older Ranorex versions that still use {@link IRemoteEndpointService} functionality. 
    /// </para>
    /// </summary>
    internal sealed class RemotePluginToMobileDeviceServiceBridge : IDeviceStore, IMobileDevicesService, IRemoteEndpointService, IInstrumentationFactory
    {
        private readonly MobileDeviceFactory deviceFactory;
        /// <summary>
        /// Devices from Add stay here for the instance's lifetime, because Remove does nothing.
        /// </summary>
        private readonly List<IMobileDevice> temporaryDevices = new List<IMobileDevice>();

        public event EventHandler EndpointsChangedEvent = (a, b) => { };

        public RemotePluginToMobileDeviceServiceBridge(MobileDeviceFactory deviceFactory)
        {
            this.deviceFactory = deviceFactory;
        }

        /// <summary>
        /// A new list on each read: plugin wrappers first, then temporary devices. Each temporary
        /// device must implement IRemoteEndpoint, and a RemoteInfo that is not EndpointInformation
        /// becomes a null entry.
        /// </summary>
        public IEnumerable<EndpointInformation> Endpoints
        {
            get
            {
                List<EndpointInformation> endpoints = new List<EndpointInformation>();

                endpoints.AddRange(AllDeviceWrappers.Select(e => e.PluginInfo));

                endpoints.AddRange(temporaryDevices.Select(d => ((IRemoteEndpoint)d).RemoteInfo as EndpointInformation));

                return endpoints;
            }
        }

        public IEnumerable<IMobileDevice> Devices
        {
            get
            {
                List<IMobileDevice> devices = new List<IMobileDevice>();

                devices.AddRange(AllDeviceWrappers.Select(w => w.Device));

                devices.AddRange(temporaryDevices);

                return devices;
            }
        }

        internal IEndpoint Create(IEndpointInfo info)
        {
            // The connection type comes as text and must parse to a RemoteConnectionType member,
            // or parsing fails.
            RemoteConnectionType type = EnumEx.Parse<RemoteConnectionType>(info.GetConnectionType());
            Platform platform = Core.Remoting.Platform.FromRemotePlatfrom(Platform.FromString(info.GetPlatform()));
            EndpointInformation plugininfo = new EndpointInformation(info.DisplayName.ToString(),
                                                 type == RemoteConnectionType.WiFi ? info.Url : "127.0.0.1",
                                                 info.DiscoveryPort, info.Port, true, false, platform, type, string.Empty);

            // Ip fallback for remote devices
            if (type != RemoteConnectionType.WiFi)
            {
                plugininfo.Metadata = info.Url;
            }

            // The device gets this bridge as its store, and the cast below requires the factory to
            // return a MobileDevice. The result is not put in temporaryDevices. Devices lists it
            // only when RemotePluginService returns its wrapper.
            IMobileDevice device = deviceFactory.Create(plugininfo, this);

            return new MobileDeviceToEndpointWrapper(info, (MobileDevice)device);
        }

        #region Implementation of IMobileDevicesService

        /// <summary>
        /// The bridge serves as its own device store.
        /// </summary>
        public IDeviceStore EndpointInformationStorage => this;

        public TimeSpan ConnectTimeout => MobilePluginConfig.ConnectTimeout.TimeSpan;

        #endregion

        #region Implementation of IRemoteEndpointService

        /// <summary>
        /// A copy, so changes to the returned collection do not affect the bridge.
        /// </summary>
        public ICollection<IRemoteEndpoint> AllKnownEndpoints => new List<IRemoteEndpoint>(Devices.ToArray());

        /// <summary>
        /// The storage mode is ignored and no duplicate check is made. The connection is started
        /// before the device is listed, so it appears immediately with its connection still
        /// pending.
        /// </summary>
        public void Add(EndpointInformation endpoint, StorageMode mode)
        {
            IMobileDevice device = deviceFactory.Create(endpoint, EndpointInformationStorage);
            device.ConnectAsync();
            temporaryDevices.Add(device);
        }

        /// <summary>
        /// Load, Save, Remove, Update, MakePrimaryDevice and Refresh are empty, so nothing is
        /// persisted or removed.
        /// </summary>
        public void Load()
        {
        }

        public void Save()
        {
        }

        public void Remove(EndpointInformation endpoint)
        {
        }

        public void Update(EndpointInformation endpoint)
        {
        }

        public IMobileDevice FindExistingDeviceFromInfo(IRemoteEndpointInformation info)
        {
            // Matches on RemoteInfo equality and takes the first hit in Devices order, so plugin
            // wrappers win over temporary devices with equal info.
            return Devices.FirstOrDefault(d => ((IRemoteEndpoint)d).RemoteInfo.Equals(info));
        }

        public void MakePrimaryDevice(IMobileDevice mobileDevice)
        {
        }

        public IRemoteEndpoint GetRemoteEndpointFromInfo(IRemoteEndpointInformation info)
        {
            return Devices.FirstOrDefault(d => ((IRemoteEndpoint)d).RemoteInfo.Equals(info));
        }

        public IRemoteEndpoint GetByDisplayName(string displayName)
        {
            // The name match ignores case, and disabled endpoints are skipped.
            return AllKnownEndpoints.FirstOrDefault(ep => ep.RemoteInfo.DisplayName.Equals(displayName, StringComparison.InvariantCultureIgnoreCase) && ep.RemoteInfo.Enabled);
        }

        public bool Exists(IRemoteEndpointInformation info)
        {
            return AllKnownEndpoints.Any(ep => ep.RemoteInfo.Equals(info));
        }

        public void Refresh()
        {
        }

        public IRemoteEndpoint AddDevice(string name,
            RemotePlatform platform,
            RemoteConnectionType type,
            string address)
        {
            return AddDevice(name, platform, type, address, EndpointInformation.DefaultDevicePort,
                EndpointInformation.DefaultDiscoveryPort);
        }


        /// <summary>
        /// For WiFi the address is the IP and the last argument is empty. Otherwise the IP is
        /// loopback and the address goes in the last argument, mirroring Create's use of Metadata
        /// for non-WiFi types.
        /// </summary>
        public IRemoteEndpoint AddDevice(string name,
           RemotePlatform platform,
           RemoteConnectionType type,
           string address,
           int devicePort,
           int discoveryPort)
        {
            string ipAddr = System.Net.IPAddress.Loopback.ToString();
            String hostname = String.Empty;
            Platform platformObj = Core.Remoting.Platform.FromRemotePlatfrom(platform);
            if (type == RemoteConnectionType.WiFi)
            {
                ipAddr = address;
            }
            else
            {
                hostname = address;
            }

            EndpointInformation info = new EndpointInformation(name, ipAddr, discoveryPort, devicePort, true, false, platformObj, type, hostname);
            this.Add(info, StorageMode.Temporary);
            this.Refresh();
            // The lookup by equality normally finds the device just added. If an equal device was
            // already listed earlier, that one is returned; if none matches, the result is null.
            return this.GetRemoteEndpointFromInfo(info);
        }

        #endregion

        #region Implementation of IRemoteEndpointService, IInstrumentationFactory

        public T CreateControl<T>()
        {
            // Passes this bridge so the control is created against it.
            return MobileDevicesService.CreateControlForService<T>(this);
        }

        public T Resolve<T>()
        {
            return MobileDevicesService.ResolveService<T>();
        }

        public void InstallRxBrowser(IRemoteEndpointInformation info, DeployProcessChangedDelegate progress,
            Action<Exception> onFailed)
        {
            MobileDevicesService.InstallRxBrowser((IMobileDevicesService)this, info, progress, onFailed);
        }

        public IPathService CreatePathService()
        {
            return MobileDevicesService.CreatePathService();
        }

        public IDeployingWorker CreateInstrumentationWorker(CommonOptions options, BackgroundWorker backgroundWorker)
        {
            return MobileDevicesService.CreateInstrumentationWorker(options, backgroundWorker);
        }

        public IIosUtil CreateIosUtil()
        {
            return MobileDevicesService.CreateIosUtil();
        }

        public IAndroidUtil CreateAndroidUtil()
        {
            return MobileDevicesService.CreateAndroidUtil();
        }

        #endregion

        /// <summary>
        /// Queries RemotePluginService on every access and flattens all plugins' runtime endpoints.
        /// It skips endpoints without a value and keeps only those that are
        /// MobileDeviceToEndpointWrapper.
        /// </summary>
        private IEnumerable<MobileDeviceToEndpointWrapper> AllDeviceWrappers
        {
            get
            {
                IDictionary<Core.Remote.RemotePlugin, IEnumerable<RuntimeEndpoint>> allPlugins = RemotePluginService.Instance.GetAll();

                List<MobileDeviceToEndpointWrapper> wrappers = new List<MobileDeviceToEndpointWrapper>();

                foreach (IEnumerable<RuntimeEndpoint> runtimeEndpoints in allPlugins.Values)
                {
                    foreach (RuntimeEndpoint runtimeEndpoint in runtimeEndpoints)
                    {
                        if (runtimeEndpoint.Endpoint.HasValue)
                        {
                            var wrapper = runtimeEndpoint.Endpoint.Value as MobileDeviceToEndpointWrapper;

                            if (wrapper != null)
                            {
                                wrappers.Add(wrapper);
                            }
                        }
                    }
                }

                return wrappers;
            }
        }
    }
}
