/*
 * Prepares iOS devices. It lists USB-connected iOS endpoints on a background queue, then either
 * instruments an IPA or installs and removes helper apps on the selected device through a
 * deploying worker. PerformInstrumentation first detaches from the previous worker and then picks
 * a path by InstrumentationType. Each path blocks while connecting to the endpoint, builds
 * IosOptions, registers this instance as the worker's message subscriber and runs the worker with
 * the caller's progress handler attached. Worker messages reach the caller through ReceiveMessage
 * and the stored MessageReceived delegate. Signing settings are read from and written to the
 * stored IPA configuration, and the options of the last instrumentation are kept for warnings and
 * the command line.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.Helpers;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.JalvaLor.Bridge;
using IRemoteEndpoint = Ranorex.Core.IRemoteEndpoint;

namespace Ranorex.Controls.Instrumentation.Services.Mobile
{
    public class IosPrerequisitesService : IIosPrerequisitesService, IMessageSubscriber
    {
        public static readonly string IosAdvancedOptionsDialogSettings = "IosAdvancedOptionsDialogSettings";
        public IRemoteEndpoint SelectedEndpoint { get; set; }
        public ObservableCollection<IRemoteEndpoint> AvailableEndpoints { get; set; }
        public AppInformation SelectedAppToUninstall { get; set; }
        public ObservableCollection<AppInformation> InstalledMobileApps { get; set; }
        public string P12Path { get; set; }
        public string IPAFilePath { get; set; }
        public string Password { get; set; }
        public string ProvisionPath { get; set; }
        public bool InstallService { get; set; }
        public bool InstallBrowser { get; set; }
        public bool UninstallService { get; set; }
        public bool UninstallBrowser { get; set; }
        public bool UninstallMobileApp { get; set; }
        public MobileInstrumentationType InstrumentationType { get; set; }

        /// <summary>
        /// Used only by LoadAvailableEndoints and released in Dispose.
        /// </summary>
        private readonly BackgroundJobQueueWorker backgroundWorker = new BackgroundJobQueueWorker(ApartmentState.STA, "Ios Prerequisites Background Worker");
        /// <summary>
        /// Set only by DoInstrumentation. GetLastIosWarnings and GetCommandLine read it, so after a
        /// helper-app run they still describe the last instrumentation.
        /// </summary>
        private IosOptions _lastIosOptions;
        /// <summary>
        /// The latest worker, kept so UnregisterInstrumentationEvents can detach from it before the
        /// next run.
        /// </summary>
        private IDeployingWorker _deployingWorker;
        /// <summary>
        /// Replaced, not combined, at the start of each run; ReceiveMessage forwards every worker
        /// message to it.
        /// </summary>
        private Action<Message> MessageReceived;

        public IosPrerequisitesService()
        {
        }

        public void LoadAvailableEndoints(Action callback = null)
        {
            backgroundWorker.Enqueue(ctx =>
            {
                FetchAvailableEndpoints(ctx);
            }, ctx =>
            {
                // FetchAvailableEndpoints replaces the collection instance, so the property is
                // announced for bindings to load the new list.
                OnPropertyChanged(nameof(AvailableEndpoints));
                callback?.Invoke();
            }, null);
        }

        private void InstallHelperApps(EventHandler<ProgressChangedEventArgs> progressChanged, Action<Message> messageReceived)
        {
            MessageReceived = messageReceived;
            var opion = new IosOptions();
            // The connection is awaited synchronously, so this call blocks until the endpoint is
            // connected. The endpoint must be a MobileDeviceToEndpointWrapper, because its plugin
            // metadata is used as the device UDID.
            SelectedEndpoint.ConnectAsync().Wait();
            var deviceWrapper = SelectedEndpoint as MobileDeviceToEndpointWrapper;
            var device = deviceWrapper.PluginInfo;
            opion.Udid = device.Metadata;

            // Both instrumentation and deployment are skipped; the work of this run is described
            // by the install and uninstall flags copied from the properties below.
            opion.SkipInstrumentation = true;
            opion.SkipDeployment = true;
            opion.DeployBrowser = InstallBrowser;
            opion.DeployService = InstallService;
            opion.UninstallBrowser = UninstallBrowser;
            opion.UninstallService = UninstallService;
            opion.UninstallMobileApp = UninstallMobileApp;

            // An app id is passed only when a mobile app is to be uninstalled, and that case
            // requires SelectedAppToUninstall to be set.
            opion.AppId = UninstallMobileApp ? SelectedAppToUninstall.PlatformName : null;
            // Null is passed for the BackgroundWorker; progress reaches the caller through the
            // ProgressChanged handler attached below.
            _deployingWorker = RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(opion, null);
            _deployingWorker.RegisterSubscriber(this);
            _deployingWorker.ProgressChanged += progressChanged;
            // The progress handler is attached only around Run and removed once Run returns. The
            // subscriber registration stays until UnregisterInstrumentationEvents is called.
            _deployingWorker.Run();
            _deployingWorker.ProgressChanged -= progressChanged;
        }

        private void DoInstrumentation(EventHandler<ProgressChangedEventArgs> progressChanged, Action<Message> messageReceived)
        {
            // Stored IPA settings, or defaults when none are saved, decide whether instrumentation
            // and deployment are skipped, and they supply the code directory version.
            var instrumentationCoptions = InstrumentationSettingsHelper.GetIpaConfig() ?? new InstrumentIpaOptions();

            MessageReceived = messageReceived;
            _lastIosOptions = new IosOptions();
            SelectedEndpoint.ConnectAsync().Wait();
            var deviceWrapper = SelectedEndpoint as MobileDeviceToEndpointWrapper;
            var device = deviceWrapper.PluginInfo;
            _lastIosOptions.Udid = device.Metadata;
            _lastIosOptions.SkipInstrumentation = instrumentationCoptions.SkipInstrumentation;
            _lastIosOptions.SkipDeployment = instrumentationCoptions.SkipDeployment;
            // Helper-app installation and removal are all switched off for an app instrumentation
            // run.
            _lastIosOptions.DeployBrowser = false;
            _lastIosOptions.DeployService = false;
            _lastIosOptions.UninstallBrowser = false;
            _lastIosOptions.UninstallMobileApp = false;

            // Signing inputs come from the properties, which ReadConfig can fill from stored
            // settings.
            _lastIosOptions.P12Path = P12Path;
            _lastIosOptions.InputPath = IPAFilePath;
            _lastIosOptions.ProvisionPath = ProvisionPath;
            _lastIosOptions.Password = Password;

            _lastIosOptions.codeDirectoryVersion = instrumentationCoptions.codeDirectoryVersion;

            _lastIosOptions.InstrumentationOptions = instrumentationCoptions;

            // Same run sequence as for helper apps, but with the kept options, so warnings and the
            // command line can be read from them afterwards.
            _deployingWorker = RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(_lastIosOptions, null);
            _deployingWorker.RegisterSubscriber(this);
            _deployingWorker.ProgressChanged += progressChanged;
            _deployingWorker.Run();
            _deployingWorker.ProgressChanged -= progressChanged;
        }

        private void FetchAvailableEndpoints(BackgroundJobContext ctx)
        {
            var endpoints = new RemoteEndpointFactory().GetAllMobileEndpoints("Ios");
            //Instrumentation is supported via USB only
            endpoints = endpoints.Where(x => (x as MobileDeviceToEndpointWrapper).PluginInfo.ConnectionType == RemoteConnectionType.Usb);
            AvailableEndpoints = new ObservableCollection<IRemoteEndpoint>(endpoints);
        }
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }    
        public event PropertyChangedEventHandler PropertyChanged;
        public void ReceiveMessage(Message msg)
        {
            MessageReceived?.Invoke(msg);
        }

        public RemoteConnectionType SelectedEndpointConnectionType()
        {
            // If PluginInfo is null, the enum's default value is returned.
            var endpointInfo = (SelectedEndpoint as MobileDeviceToEndpointWrapper).PluginInfo;
            if (endpointInfo != null)
            {
                return endpointInfo.ConnectionType;
            }
            return default(RemoteConnectionType);
        }

        public string GetLastIosWarnings()
        {
            if (_lastIosOptions == null)
            {
                return null;
            }
            // Returns null when the options carry no "warnings" entry.
            _lastIosOptions.AdditionalOptions.TryGetValue("warnings", out var result);
            return result;
        }

        public string GetCommandLine()
        {
            // Prefixes the tool name to the arguments built from the last instrumentation options,
            // so DoInstrumentation must have run first.
            return "Ranorex.Instrumentation.exe " + _lastIosOptions.GetCommandLine();
        }

        public void PerformInstrumentation(EventHandler<ProgressChangedEventArgs> progressChanged, Action<Message> messageReceived)
        {
            // Detaches this service and the given handlers from the previous worker before a new
            // one is created, so the old worker no longer sends messages here.
            UnregisterInstrumentationEvents(progressChanged, messageReceived);
            // Any other InstrumentationType value does nothing.
            if (InstrumentationType == MobileInstrumentationType.InstrumentApplication)
            {
                DoInstrumentation(progressChanged, messageReceived);
            }else if(InstrumentationType == MobileInstrumentationType.InstrumentHelperApps)
            {
                InstallHelperApps(progressChanged, messageReceived);
            }
        }

        public void UnregisterInstrumentationEvents(EventHandler<ProgressChangedEventArgs> progressChanged, Action<Message> messageReceived)
        {
            // There is nothing to detach before the first run.
            if (_deployingWorker != null)
            {
                _deployingWorker.UnregisterSubscriber(this);
                _deployingWorker.ProgressChanged -= progressChanged;
                MessageReceived -= messageReceived;
            }
            
        }

        public void ReadConfig()
        {
            // Stored settings fill the three signing properties, or defaults are used when nothing
            // is saved.
            var ipaOptions = InstrumentationSettingsHelper.GetIpaConfig() ?? new InstrumentIpaOptions();
            P12Path = ipaOptions.KeyPath;
            Password = ipaOptions.Password;
            ProvisionPath = ipaOptions.ProvisionPath;
        }

        public void SaveConfig()
        {
            // The stored configuration is loaded first, so its other settings are kept when the
            // three signing fields are written back.
            var ipaOptions = InstrumentationSettingsHelper.GetIpaConfig() ?? new InstrumentIpaOptions();
            ipaOptions.KeyPath = P12Path;
            ipaOptions.Password = Password;
            ipaOptions.ProvisionPath = ProvisionPath;
            InstrumentationSettingsHelper.SetConfig(ipaOptions);
        }

        public string GetIosInstrumentationPath()
        {
            var pathService = RemoteServiceLocator.Instrumentation.CreatePathService();
            var iosUtil = RemoteServiceLocator.Instrumentation.CreateIosUtil();
            // Resolves the iOS location named by the util's IpaStore value.
            return pathService.GetSpecialPath(RemotePlatform.Ios, iosUtil.IpaStore);
        }

        public bool IsCorrectPassword()
        {
            var iosUtil = RemoteServiceLocator.Instrumentation.CreateIosUtil();
            // The password is converted to a secure string before it is checked against the .p12
            // file at P12Path.
            return iosUtil.IsCorrectPassword(P12Path, iosUtil.GetSecureString(Password));
        }


        public void Dispose()
        {
            // Releases the background queue used by LoadAvailableEndoints.
            backgroundWorker.Dispose();
        }
    }
}
