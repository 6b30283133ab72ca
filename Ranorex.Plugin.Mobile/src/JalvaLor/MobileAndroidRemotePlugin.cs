/*
 * Connects Android devices to the remote endpoint framework. Endpoint creation is delegated to the
 * shared mobile device service, and the add, details and edit-details views are built from view
 * models bound to the endpoint information. The device service reached through
 * MobilePlugin.DeviceService is shared state: Service narrows it to the bridge type, and the
 * add-endpoint view model resolves its discovery factory from it. Root flavor elements wrap the
 * device carried by a MobileDeviceToEndpointWrapper.
 */
using System;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Controls;
using Ranorex.Plugin.Mobile.JalvaLor.Bridge;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Opt = Ranorex.Common.Types.Opt<Ranorex.Plugin.Mobile.JalvaLor.Bridge.IMobileEndpoint>;

namespace Ranorex.Plugin.Mobile.JalvaLor
{
  /// <summary>
  ///   Represents the remote plugin for mobile android devices.
  /// </summary>
  internal sealed class MobileAndroidRemotePlugin : RemotePlugin
  {
    public MobileAndroidRemotePlugin()
      : base("Mobile.Android.Remote", MobileResources.DescAndroidRemotePlugin, "http://vendor.example")
    {
    }

    /// <summary>
    ///   Gets the remote plugin's service.
    /// </summary>
    public RemotePluginToMobileDeviceServiceBridge Service
    {
      // The as cast yields null when the device service is of another type, so callers depend on
      // the bridge being installed.
      get { return MobilePlugin.DeviceService as RemotePluginToMobileDeviceServiceBridge; }
    }

    /// <summary>
    ///   Gets name and description of the technology of this plugin.
    /// </summary>
    public override TechInfo Technology
    {
      // A new TechInfo named Android is built on each read.
      get { return new TechInfo { Name = "Android".ToName() }; }
    }

    #region RemotePlugin implementation

    /// <inheritdoc />
    public override IEndpoint Create(IEndpointInfo info)
    {
      // Precondition: MobilePlugin.DeviceService must be a
      // RemotePluginToMobileDeviceServiceBridge, because Service is dereferenced without a check.
      return Service.Create(info);
    }

    /// \copydoc Ranorex.Core.Remote.RemotePlugin.CreateAddEndpointControl()
    public override IAddEndpointControl CreateAddEndpointControl()
    {
      // Passing RemotePlatform.Android scopes the add-endpoint view model to Android devices.
      var vm = new AddMobileEndpointViewModel(MobilePlugin.DeviceService.Resolve<IDeviceDiscoveryServiceFactory>(),
                                              RemotePluginService.Instance,
                                              RemotePlatform.Android);

      return new AddMobileEndpoint { DataContext = vm, Plugin = this };
    }

    /// \copydoc Ranorex.Core.Remote.RemotePlugin.CreateEndpointDetails(Ranorex.Core.Remote.RuntimeEndpoint)
    public override IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint runtimeEndpoint)
    {
      // An absent endpoint becomes Opt.None. A present one must implement IMobileEndpoint, or the
      // cast throws InvalidCastException.
      Opt mobileEndpoint = runtimeEndpoint.Endpoint.HasValue
                             ? new Opt((IMobileEndpoint)runtimeEndpoint.Endpoint.Value)
                             : Opt.None;
      var vm = new MobileEndpointDetailsViewModel(runtimeEndpoint.Info, mobileEndpoint);

      return new MobileEndpointDetailsView { DataContext = vm };
    }

    /// \copydoc Ranorex.Core.Remote.RemotePlugin.CreateEndpointEditDetails(Ranorex.Core.Remote.RuntimeEndpoint,System.Action)
    public override IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint runtimeEndpoint,
                                                                          Action navigateBack)
    {
      // The view model gets navigateBack so the edit view can return to the previous screen.
      var vm = new MobileEndpointEditDetailsViewModel(runtimeEndpoint.Info, navigateBack);

      return new MobileEndpointEditDetailsView { DataContext = vm };
    }

    /// \copydoc Ranorex.Core.Remote.RemotePlugin.CreateRootFlavorElement(Ranorex.Core.Remote.IEndpoint)
    public override FlavorElement CreateRootFlavorElement(IEndpoint endpoint)
    {
      // The explicit cast throws InvalidCastException for any endpoint type other than
      // MobileDeviceToEndpointWrapper.
      MobileDeviceToEndpointWrapper wrapper = (MobileDeviceToEndpointWrapper)endpoint;

      return new MobileDeviceFlavorElement(wrapper.Device);
    }
    #endregion
  }
}
