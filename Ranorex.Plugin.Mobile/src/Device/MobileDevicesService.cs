/*
 * Keeps an in-memory list of mobile devices in step with the endpoints held in an IDeviceStore,
 * and offers static helpers that build services, UI controls and instrumentation workers by
 * requested type. Refresh reloads the store, then creates and connects a device for each new or
 * changed enabled Android or iOS endpoint. It disconnects devices whose endpoint was disabled or
 * has gone, and then schedules a delayed change event. AddDevice puts a temporary endpoint into
 * the store and relies on Refresh to connect it. The lookup methods match devices by their
 * RemoteInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;
using Ranorex.Core.Utils.Domain;
using Ranorex.Core.Utils.Threading;
using Ranorex.Plugin.Mobile.Controls;
using Ranorex.Plugin.Mobile.Device.Storage;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.JalvaLor.Instrumentation;
using Ranorex.Plugin.Mobile.Tools;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation;
using Ranorex.Plugin.Mobile.Utils;

using IRemoteEndpoint = Ranorex.Core.Remoting.IRemoteEndpoint;

namespace Ranorex.Plugin.Mobile.Device
{
   /// <summary>
   ///     Service reached by any Ranorex component to manage the devices list.
   /// </summary>
   class MobileDevicesService : IMobileDevicesService, IRemoteEndpointService
   {
      /// <summary>
      /// Maps a service interface to a delegate that builds a new instance on each call;
      /// ResolveService throws InvalidOperationException for any type not listed here.
      /// </summary>
      static readonly Dictionary<Type, Func<object>> serviceMapping =
         new Dictionary<Type, Func<object>>
            {
               { typeof(IDeviceDiscoveryServiceFactory), () => CreateDiscoveryFactory() },
               { typeof(IToolRunnerFactory), () => new ToolRunnerFactory() }
            };

      /// <summary>
      /// Entries are added or dropped only through Refresh and its helpers; MakePrimaryDevice only
      /// reorders them, so that index 0 holds the primary device.
      /// </summary>
      readonly List<IMobileDevice> devices = new List<IMobileDevice>();
      readonly IMobileDeviceFactory deviceFactory;
      readonly IMobileLogger logger;
      readonly IDeviceStore store;

      /// <summary>
      /// Makes the check of fireEndpointsChangedDelayed and its replacement one step, so two racing
      /// calls cannot both start a new delay task.
      /// </summary>
      readonly object taskCreateLock = new object();
      DelayTask fireEndpointsChangedDelayed;

      public MobileDevicesService(IDeviceStore store, IMobileDeviceFactory deviceFactory, IMobileLogger logger)
      {
         this.store = store;
         this.deviceFactory = deviceFactory;
         this.logger = logger;
      }

      public static T ResolveService<T>()
      {
         if (!serviceMapping.TryGetValue(typeof(T), out var service))
            throw new InvalidOperationException(string.Format(MobileResources.ExcCannotResolveService1A,
                                                              typeof(T).FullName));
         return (T)service();
      }

      /// <summary>
      /// Picks the control by exact interface type. The cast through object is needed because a
      /// concrete class cannot be converted straight to the generic T.
      /// </summary>
      public static T CreateControlForService<T>(IMobileDevicesService service)
      {
         Type type = typeof(T);
         if (type == typeof(IDeviceSelectionControl))
            return (T)(object)new DeviceSelection(service);

         if (type == typeof(IRemoteConfigurationControl))
            return (T)(object)new MobileRemoteEndpointUI(service);

         if (type == typeof(IMobileInstrumentationWizard))
            return (T)(object)new WizardLaunchWrapper();

         throw new NotSupportedException($"Could not create control for {type}");
      }

      /// <summary>
      /// Chooses the worker from the runtime type of the options; the iOS worker does not get the
      /// background worker. A null options object falls to the default branch and is reported as
      /// 'null'.
      /// </summary>
      public static IDeployingWorker CreateInstrumentationWorker(CommonOptions options,
                                                                 BackgroundWorker backgroundWorker)
      {
         switch (options)
         {
            case AndroidOptions androidOptions:
               return new AndroidWorker(androidOptions, backgroundWorker);
            case IosOptions iosOptions:
               return new IosWorker(iosOptions);
            default:
               throw new ArgumentException("Failed to create mobile instrumentation worker from options of type " +
                                           (options?.GetType().FullName ?? "'null'"));
         }
      }

      public static IPathService CreatePathService()
      {
         PathServiceFactory factory = new PathServiceFactory();
         return factory.Create();
      }

      public static IIosUtil CreateIosUtil()
      {
         return new IosUtilWrapper();
      }

      public static IAndroidUtil CreateAndroidUtil()
      {
         return new AndroidUtil();
      }

      public IEnumerable<IMobileDevice> Devices => devices;

      public ICollection<IRemoteEndpoint> AllKnownEndpoints => new List<IRemoteEndpoint>(devices.ToArray());

      /// <summary>
      ///     Gets the store that stores the EndpointInformation objects. All
      ///     changes to EndpointInformation objects in this store must happen BEFORE MobileDevice objects
      ///     are created.
      /// </summary>
      public IDeviceStore EndpointInformationStorage => store;

      public TimeSpan ConnectTimeout => MobilePluginConfig.ConnectTimeout.TimeSpan;

      public event EventHandler EndpointsChangedEvent = (a, b) => { };

      /// <summary>
      /// Ignores case under invariant culture rules and skips disabled endpoints, so 'pixel' finds
      /// an enabled device named 'Pixel' but not a disabled one.
      /// </summary>
      public IRemoteEndpoint GetByDisplayName(string displayName)
      {
         return AllKnownEndpoints.FirstOrDefault(ep =>
                                                    ep.RemoteInfo.DisplayName.Equals(displayName,
                                                                                     StringComparison
                                                                                        .InvariantCultureIgnoreCase) &&
                                                    ep.RemoteInfo.Enabled);
      }

      public bool Exists(IRemoteEndpointInformation info)
      {
         return AllKnownEndpoints.FirstOrDefault(ep => ep.RemoteInfo.Equals(info)) != null;
      }

      /// <summary>
      /// Order matters: the store is loaded first so the copy holds its current content, then new
      /// and changed endpoints are connected, then devices missing from the copy are dropped, and
      /// the change event is scheduled last.
      /// </summary>
      public void Refresh()
      {
         store.Load();
         List<EndpointInformation> currentInfos = new List<EndpointInformation>(store.Endpoints);
         ConnectAllKnownEndpoints(currentInfos);
         DisconnectEndpointsNotInList(currentInfos);
         FireEnpointsChanged();
      }

      /// <summary>
      /// Refreshes first so that an endpoint just added to the store has its device before the
      /// lookup. The result is null if the endpoint is disabled, is not Android or iOS, or its
      /// device could not be created.
      /// </summary>
      public IRemoteEndpoint GetRemoteEndpointFromInfo(IRemoteEndpointInformation info)
      {
         Refresh();
         return FindExistingDeviceFromInfo(info);
      }

      public IMobileDevice FindExistingDeviceFromInfo(IRemoteEndpointInformation info)
      {
         return Devices.FirstOrDefault(d => d.RemoteInfo.Equals(info));
      }

      /// <summary>
      /// Moves the device to the front and keeps the order of the others. If the device is not in
      /// the list, IndexOf gives -1, Remove does nothing, and the device is still inserted at index
      /// 0.
      /// </summary>
      public void MakePrimaryDevice(IMobileDevice mobileDevice)
      {
         if (devices.IndexOf(mobileDevice) != 0)
         {
            devices.Remove(mobileDevice);
            devices.Insert(0, mobileDevice);
         }
      }

      public T CreateControl<T>()
      {
         return CreateControlForService<T>(this);
      }

      public T Resolve<T>()
      {
         return ResolveService<T>();
      }

      public IRemoteEndpoint AddDevice(string name, RemotePlatform platform, RemoteConnectionType type, string address)
      {
         return AddDevice(name, platform, type, address, EndpointInformation.DefaultDevicePort,
                          EndpointInformation.DefaultDiscoveryPort);
      }

      public IRemoteEndpoint AddDevice(string name, RemotePlatform platform, RemoteConnectionType type, string address,
                                       int devicePort, int discoveryPort)
      {
         string localhost = IPAddress.Loopback.ToString();
         string host = string.Empty;
         Platform mobilePlatform = Platform.FromRemotePlatfrom(platform);
         if (type == RemoteConnectionType.Tcp)
         {
            localhost = address;
         }
         else
         {
            host = address;
         }
         EndpointInformation epi =
            new EndpointInformation(name, localhost, discoveryPort, devicePort, true, false, mobilePlatform, type,
                                    host);
         // Temporary mode keeps the entry out of Save, which writes only persistent endpoints, but
         // it still appears in store.Endpoints for Refresh.
         store.Add(epi, StorageMode.Temporary);
         Refresh(); // this will connect to the device for temporary devices.
         return GetRemoteEndpointFromInfo(epi);
      }

      public void InstallRxBrowser(IRemoteEndpointInformation info, DeployProcessChangedDelegate progress,
                                   Action<Exception> onFailed)
      {
         InstallRxBrowser(this, info, progress, onFailed);
      }
      

      /// <summary>
      /// Only Android is accepted, and other platforms throw before any work starts. The APK path
      /// and the device are resolved on the calling thread; the deployment runs in an async task
      /// whose errors go to onFailed, which becomes a no-op when null.
      /// </summary>
      internal static void InstallRxBrowser(IMobileDevicesService service,
                                                   IRemoteEndpointInformation info,
                                                   DeployProcessChangedDelegate progress,
                                                   Action<Exception> onFailed)
      {
         onFailed ??= _ => { };
         if (info.Platform.MobilePlatform != RemotePlatform.Android)
            throw new NotSupportedException($"Operation not supported for {info.Platform.MobilePlatform}");

         IPathService pathService = new PathServiceFactory().Create();
         string browserPath = pathService.GetSpecialPath(info.Platform.MobilePlatform, "browser.apk");
         IRemoteEndpoint device = service.GetRemoteEndpointFromInfo(info);

         AsyncTask.Create().Do(() =>
                                  {
                                     device.DeployApplication(browserPath,
                                                              AppNames.RxBrowser,
                                                              progress);
                                  })
                  .Failed(e => { onFailed(e); })
                  .Start();
      }

      /// <summary>
      /// True when any field of the device's RemoteInfo differs from the stored endpoint;
      /// ConnectAllKnownEndpoints then replaces the device.
      /// </summary>
      static bool EndpointInformationHasChanged(IMobileDevice existing, EndpointInformation currentInfo)
      {
         return !existing.RemoteInfo.AllFieldsEqual(currentInfo);
      }

      static IDeviceDiscoveryServiceFactory CreateDiscoveryFactory()
      {
         var pathService = new PathServiceFactory();
         var toolRunner = new ToolRunnerFactory();
         return new DiscoveryServiceFactory(pathService.Create(), toolRunner.CreateDefaultConfig());
      }

      /// <summary>
      /// While the previous delay task reports IsRunning, further calls return at once. So several
      /// Refresh calls within one second raise EndpointsChangedEvent a single time, about a second
      /// after the first, with a null sender.
      /// </summary>
      void FireEnpointsChanged()
      {
         lock (taskCreateLock)
         {
            if (fireEndpointsChangedDelayed != null && fireEndpointsChangedDelayed.IsRunning)
               return;
            fireEndpointsChangedDelayed =
               new DelayTask(TimeSpan.FromSeconds(1)) { Task = () => EndpointsChangedEvent(null, EventArgs.Empty) };
            fireEndpointsChangedDelayed.Start();
         }
      }

      /// <summary>
      /// Walks backwards so that removing an entry does not shift indexes still to be visited.
      /// Every device's RemoteInfo must be an EndpointInformation for the cast to succeed.
      /// </summary>
      void DisconnectEndpointsNotInList(List<EndpointInformation> infos)
      {
         for (int i = this.devices.Count - 1; i >= 0; i--)
         {
            IMobileDevice device = this.devices[i];
            if (!infos.Contains((EndpointInformation)device.RemoteInfo))
            {
               device.DisconnectAsync();
               this.devices.Remove(device);
            }
         }
      }

      /// <summary>
      /// Only Android and iOS endpoints are handled. An enabled endpoint with no device gets one; a
      /// disabled endpoint with a device loses it; an enabled endpoint whose fields changed gets
      /// its device replaced. A failure for one endpoint is logged and the loop continues.
      /// </summary>
      void ConnectAllKnownEndpoints(List<EndpointInformation> knownEndpoints)
      {
         foreach (EndpointInformation info in knownEndpoints)
         {
            if (info.Platform.MobilePlatform == RemotePlatform.Android ||
                info.Platform.MobilePlatform == RemotePlatform.Ios)
            {
               try
               {
                  var existing = FindExistingDeviceFromInfo(info);
                  if (existing == null && info.Enabled)
                  {
                     AddDeviceInternal(info);
                  }
                  else if (existing != null && !info.Enabled)
                  {
                     RemoveDevice(existing);
                  }
                  else if (existing != null && info.Enabled &&
                           EndpointInformationHasChanged(existing, info))
                  {
                     RemoveDevice(existing);
                     AddDeviceInternal(info);
                  }
               }
               catch (Exception e)
               {
                  logger.LogWarning($"Failed to create or connect device '{info.DisplayName}' from endpoint information. " + e);
               }
            }
         }
      }

      /// <summary>
      /// Disconnection is started but not awaited, so the device leaves the list while it may still
      /// be disconnecting.
      /// </summary>
      void RemoveDevice(IMobileDevice device)
      {
         device.DisconnectAsync();
         devices.Remove(device);
      }

      /// <summary>
      /// The device joins the list at once, before its asynchronous connection completes, and
      /// reports info updates to this service's store.
      /// </summary>
      void AddDeviceInternal(EndpointInformation epi)
      {
         var mobileDevice = deviceFactory.Create(epi, EndpointInformationStorage);
         mobileDevice.ConnectAsync();
         devices.Add(mobileDevice);
      }
   }
}
