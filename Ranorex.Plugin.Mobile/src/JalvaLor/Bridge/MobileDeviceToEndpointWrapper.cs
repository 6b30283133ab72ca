/*
 * Exposes one MobileDevice as an IMobileEndpoint, reading the id and URL from an IEndpointInfo and
 * everything else from the device on each access. Device status changes are forwarded as a
 * PropertyChanged notification for Status, and Status is rebuilt from device.Status on every read.
 * The connect, reconnect and disconnect methods only start the device's asynchronous transitions
 * and return an already completed task. A fixed list of named actions is built once in the
 * constructor, and Dispose raises Disposed at most once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Data;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Controls;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Core.Utils.Domain;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.Tools;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.JalvaLor.Bridge
{
    using MobileDevice = Ranorex.Plugin.Mobile.Device.MobileDevice;
    internal class MobileDeviceToEndpointWrapper : NotifyPropertyChanged, IMobileEndpoint
    {
        /// <summary>
        /// Occurs after the instance has been disposed.
        /// </summary>
        public event EventHandler<EventArgs> Disposed;

        private readonly MobileDevice device;
        /// <summary>
        /// Supplies Id and the Url shown in DisplayText.
        /// </summary>
        private readonly IEndpointInfo info;

        /// <summary>
        /// Returns true when the instance was already disposed.
        /// </summary>
        private bool IsDisposed { get; set; }

        /// <summary>
        /// The collection of supported named actions for mobile device endpoint.
        /// </summary>
        public IEnumerable<INamedAction> Actions => actions;

        /// <summary>
        /// The endpoint information.
        /// </summary>
        public EndpointInformation PluginInfo => device.RemoteInfo as EndpointInformation;

        /// <summary>
        /// The device object to this self
        /// </summary>
        public IMobileDevice Device => device;

        /// <summary>
        /// Used by the instrument and ADB log actions, which are unavailable while Status reports
        /// an error; the refresh action does not use it.
        /// </summary>
        private bool CanExecute()
        {
            return !Status.IsError;
        }

        /// <summary>
        /// Filled once by AddActions in the constructor and exposed through Actions.
        /// </summary>
        private readonly List<NamedAction> actions = new List<NamedAction>();

        public MobileDeviceToEndpointWrapper(IEndpointInfo info, MobileDevice device)
        {
            this.info = info;
            this.device = device;
            // The device raises StatusChangedEvent from thread-pool threads, so this
            // PropertyChanged notification also arrives off the caller's thread.
            this.device.StatusChangedEvent += (s, e) => OnPropertyChanged(nameof(Status));
            // Must run after device is set, because AddActions reads Platform from it.
            AddActions();
        }

        public Guid Id => info.Id;
        /// <summary>
        /// A new status object wraps the device's current ChannelState on every read.
        /// </summary>
        public EndpointStatus Status => new MobileEndpointStatus(device.Status);
        public RemotePlatform Platform => device.Platform;
        public Platform PlatformInformation => device.PlatformInformation;
        public AppInformation RunningApp => device.RunningApp;
        public IEnumerable<AppInformation> RanorexCompatibleApps => device.RanorexCompatibleApps;

        public string DisplayName => device.DisplayName;
        /// <summary>
        /// Example: a device named Phone on Android over USB gives "Phone (Android)", a line break,
        /// then "Usb - " followed by the endpoint URL; missing platform info shows Unknown.
        /// </summary>
        public string DisplayText => $"{DisplayName} ({PlatformInformation?.MobilePlatform ?? RemotePlatform.Unknown}){Environment.NewLine}{PluginInfo.ConnectionType.ToString()} - {info.Url}";
        /// <summary>
        /// True when the status is an error or the device has not reached DeviceConnected.
        /// </summary>
        public bool Disconnected => Status.IsError || device.Status < ChannelState.DeviceConnected;

        /// <summary>
        /// The returned task is already complete; completion of the connection is signalled through
        /// Status changes, not through this task.
        /// </summary>
        public Task ConnectAsync()
        {
            device.ConnectAsync();
            return Task.FromResult(true);
        }

        public Task ReconnectAsync()
        {
            device.ReconnectAsync();
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            device.DisconnectAsync();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Always resets the app's initial state and opens no URL.
        /// </summary>
        public void StartApp(AppInformation info)
        {
            device.StartApplication(info, true, "");
        }

        /// <summary>
        /// Configurations are not supported, so both overloads and MakeCurrentHostAsync throw.
        /// </summary>
        public void ActivateConfig(Opt<CIName> configName)
        {
            throw new NotSupportedException("Mobile device endpoint do not support configurations.");
        }

        public void ActivateConfig(string config)
        {
            throw new NotSupportedException();
        }

        public Task MakeCurrentHostAsync()
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return $"MobileDeviceToEndpointWrapper {Device.DisplayName}";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reinstalls the Android service package from the Android special path. Over WiFi it
        /// deploys through WifiDeploymentService, discarding progress and routing errors to
        /// onError. Over USB it reports 0 percent, uninstalls, deploys with reinstall, reports 100
        /// percent and starts the service's main activity. Other connection types do nothing, any
        /// exception goes to onError, and the returned task is always already complete.
        /// </summary>
        internal Task UpdateService(Action<string, Exception> onError, Action<int, string> progress)
        {
            try
            {
                String appPackageName = AppNames.AndroidService;
                String mainActivity = AppNames.AndroidServiceMainActivity;

                var toolConfig = new RanorexConfigToolConfig();
                var serviceApkPath = new PathServiceFactory()
                    .Create().GetSpecialPath(RemotePlatform.Android, "service.apk");

                if (PluginInfo.ConnectionType == RemoteConnectionType.WiFi)
                {
                    var deployer = new WifiDeploymentService(toolConfig, PluginInfo.Port);
                    deployer.ProgressChanged += (a, b) => { };
                    deployer.Deploy(PluginInfo.Address, serviceApkPath, exception => onError.Invoke(MobileResources.DeviceErrorUpdateFailed, exception), appPackageName,
                        PluginInfo.Metadata);
                }
                else if (PluginInfo.ConnectionType == RemoteConnectionType.Usb)
                {
                    progress.Invoke(0, MobileResources.DeviceActionStartDeployment);
                    AndroidUsbDeploymentService.Uninstall(AppNames.AndroidService, PluginInfo.Metadata, toolConfig);
                    AndroidUsbDeploymentService.Deploy(serviceApkPath, PluginInfo.Metadata, toolConfig,
                        reinstall: true);
                    progress.Invoke(100, MobileResources.DeviceActionDeploymentDone);
                    AndroidUsbDeploymentService.StartApp(appPackageName, mainActivity, PluginInfo.Metadata);
                }
            }
            catch (Exception ex)
            {
                onError.Invoke(MobileResources.DeviceErrorUpdateFailed, ex);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Override of virtual method which handles cleanup.
        /// </summary>
        /// <param name="disposing">Indicated whether managed resources should be disposed.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Repeated calls return here, so Disposed is raised at most once.
            if (IsDisposed) return;

            if (disposing)
            {
                // free all managed objects
                Disposed?.Invoke(this, EventArgs.Empty);
            }

            // Clearing the event drops subscriber references even when called without disposing.
            Disposed = null;

            IsDisposed = true;
        }

        private Task DeployApp(Action<string, Exception> onError, Action<int, string> progress)
        {
            // The display name is wrapped in double quotes, so a name such as My Phone is passed
            // as "My Phone" including the quotes.
            var parameters = new Dictionary<string, string>
            {
                { "FromNewRecording", "true" },
                { "d", '"'+this.device.DisplayName+'"' }

            };
            // Any platform other than Android selects the "Ios" wizard.
            ControlsUtil.StartRanorexInstrumentationWizard(PluginInfo.Platform.MobilePlatform == RemotePlatform.Android ? "android" : "Ios", parameters);
            return Task.FromResult(true);
        }

        private Task SaveAdpLog(Action<string, Exception> onError, Action<int, string> progress)
        {
            // Failures are reported through onError, and the returned task is complete either way.
            try
            {
                DeviceHelper.SaveAdpLog(device);
            }
            catch (Exception ex)
            {

                onError.Invoke(MobileResources.DeviceErrorSaveAdbLogFailed, ex);
            }
            return Task.FromResult(true);
        }

        private void AddActions()
        {
            actions.Add(new NamedAction(MobileResources.DeviceActionInstrumentAndDeploy, DeployApp, CanExecute));

            // The ADB log action is offered only for Android devices.
            if (Platform == RemotePlatform.Android)
            {
                actions.Add(new NamedAction(MobileResources.DeviceActionSaveAdbLog, SaveAdpLog, CanExecute));
            }

            // Refresh is always executable, ignores both callbacks and returns ReconnectAsync's
            // already completed task.
            actions.Add(new NamedAction(
                MobileResources.DeviceActionRefresh,
                (_, __) => this.ReconnectAsync(),
                () => true));
        }
    }
}
