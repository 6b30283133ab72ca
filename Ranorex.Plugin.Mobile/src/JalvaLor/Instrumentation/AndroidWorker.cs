/*
 * Instruments an Android app package and then optionally installs it on, or removes an app from, a
 * configured device, reporting progress and messages to subscribers. The constructor builds a tool
 * configuration, taking its timeouts from the options. Run then drives the whole job: it validates
 * the device, instruments the source package unless that step is skipped, and finally deploys the
 * result or uninstalls an app over WiFi or USB. Every progress event carries the current
 * WorkerMode as its user state, which lets IsDeploying tell instrumentation progress from
 * deployment progress. The mode switches to Deploy only after the instrumentation phase has
 * reported 100.
 */
using System;
using System.ComponentModel;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Core.Messaging;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.Tools;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Plugin.Mobile.Tools.Android.Instrumentation;
using RemotePlatform = Ranorex.Core.Remoting.RemotePlatform;

using IRemoteEndpoint = Ranorex.Core.Remoting.IRemoteEndpoint;

namespace Ranorex.Plugin.Mobile.JalvaLor.Instrumentation
{
    internal class AndroidWorker : ForwardingMessagePublisher, IDeployingWorker
    {
        /// <summary>
        /// Sent as the UserState of every ProgressChangedEventArgs raised here, and IsDeploying
        /// casts it back.
        /// </summary>
        public enum WorkerMode
        {
            Instrumentation = 0,
            Deploy = 1
        }
        private readonly AndroidOptions options;
        private readonly BackgroundWorker bgw;
        /// <summary>
        /// Only the factory's default config is used, and it is created once in the constructor.
        /// </summary>
        private readonly IToolRunnerFactory toolsFactory = new ToolRunnerFactory();
        private readonly IToolConfig config;
        /// <summary>
        /// Starts with an empty delegate, so raising the event needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged =
            delegate (object a, ProgressChangedEventArgs b) { };
        /// <summary>
        /// Starts at its default, Instrumentation (0); only Run switches it to Deploy, just before
        /// the deployment phase.
        /// </summary>
        private WorkerMode currentMode;

        public AndroidWorker(AndroidOptions options, BackgroundWorker bgw)
        {
            if (options == null)
            { throw new ArgumentNullException(nameof(options)); }

            // Timeouts of zero or less in the options keep the factory defaults. For example,
            // DeployTimeoutSeconds = 90 sets DeployTimeout to 1 minute 30 seconds.
            config = toolsFactory.CreateDefaultConfig();
            if (options.DeployTimeoutSeconds > 0)
            {
                config.DeployTimeout = TimeSpan.FromSeconds(options.DeployTimeoutSeconds);
            }
            if (options.InstrumentTimeoutSeconds > 0)
            {
                config.InstrumentTimeout = TimeSpan.FromSeconds(options.InstrumentTimeoutSeconds);
            }
            // bgw is not null-checked here; it is handed to the instrumenter during Run.
            this.bgw = bgw;
            this.options = options;
        }

        public int Progress { get; private set; }

        /// <summary>
        /// Plugins are loaded before ValidateOptions looks up the device, and validation throws
        /// before any instrumentation starts if a required device is missing or unknown.
        /// </summary>
        public void Run()
        {
            Core.PluginManager.Instance.LoadDefaultPlugins();
            ValidateOptions();
            var pathService = new PathServiceFactory().Create();
            // Stays null when instrumentation is skipped, so deployment then receives no package
            // name.
            string packageName = null;
            // Environment variables in the path are expanded once and written back into the
            // options, so later steps see the expanded path. An empty path stays empty, and that
            // later selects uninstall instead of deploy.
            options.SourceApk = options.SourceApk != string.Empty ?
                Environment.ExpandEnvironmentVariables(options.SourceApk) :
                string.Empty;
            string toDeploy;
            if (options.SkipInstrumentation == false)
            {
                var instrumenter = new ApkFileInstrumenter(config);
                // Runs before any instrumentation; what the false argument means is defined by
                // ApkFileInstrumenter.
                ApkFileInstrumenter.CheckPrequesites(false);
                // Registers this worker as a subscriber of the instrumenter's messages.
                instrumenter.RegisterSubscriber(this);
                packageName = instrumenter.Instrument(options.SourceApk, options.InstrumentationOptions, bgw).PackageName;
                // The instrumented copy found through the path service is what gets deployed, not
                // the source file.
                toDeploy = pathService.GetOperationResultPath(RemotePlatform.Android, options.SourceApk, "copyinstrumentedtostore");
                var outfile = options.OutFile;
                // When an output file is given, the instrumented package is also written there and
                // the resulting path is reported.
                if (!string.IsNullOrEmpty(outfile))
                {
                    var result = Tools.RxEnvironment.Paths.Common.CreateOutFile(pathService, toDeploy, outfile);
                    PublishMessage(new Message(MessageTypes.Info, $"Creating output file: '{result}'."));
                }
            }
            else
            {
                // Without instrumentation, the source package is deployed as it is.
                toDeploy = options.SourceApk;
            }

            // Marks the end of the instrumentation phase, still tagged with Instrumentation mode.
            FireProgressChanged(100);

            if (options.DeployMode != AndroidOptions.DeploymentModes.NoDeploy)
            {
                // Waits 300 ms, then switches the mode so that progress restarts at 0, now tagged
                // as deployment.
                ThreadOps.TracedSleep(300);
                currentMode = WorkerMode.Deploy;
                FireProgressChanged(0);

                // A source package takes precedence. Uninstall runs only when no package path was
                // given but an app id was; with neither, nothing happens.
                if (options.SourceApk != string.Empty)
                {
                    Deploy(packageName, toDeploy);
                }
                else if (options.UnInstallAppId != string.Empty)
                {
                    UnInstallApp(options.UnInstallAppId);
                }
            }
        }

        /// <summary>
        /// Passed to the WiFi service as its error callback, so failures there are published as
        /// error messages instead of being thrown.
        /// </summary>
        public void OnDeploymentError(Exception exc)
        {
            PublishMessage(new Message(MessageTypes.Error, "Deployment failed.", exc));
        }

        /// <summary>
        /// Throws ArgumentException when no endpoint has the configured display name, so callers
        /// never receive null.
        /// </summary>
        private IRemoteEndpoint ValidateEndPoint()
        {
            var endpoint = RemoteServiceLocator.Service.GetByDisplayName(options.Device);
            if (endpoint == null)
            {
                throw new ArgumentException(
                    $"Device '{options.Device}' couldn't be found. Please use the devices dialog to configure your devices.");
            }
            return endpoint;
        }

        private void Deploy(string packageName, string toDeploy)
        {
            if (options.DeployMode == AndroidOptions.DeploymentModes.NoDeploy)
            {
                PublishMessage(new Message(MessageTypes.Info, "Skipping deployment."));
                return;
            }

            // Throws if no endpoint matches the device's display name.
            var endpoint = RemoteServiceLocator.Service.GetByDisplayName(options.Device);
            if (endpoint == null)
            {
                throw new ArgumentException(
                    $"Device '{options.Device}' couldn't be found. Please use the devices dialog to configure your devices.");
            }

            // Auto is resolved from the endpoint's connection type and written back into the
            // options. Every connection type other than WiFi maps to Usb.
            if (options.DeployMode == AndroidOptions.DeploymentModes.Auto)
            {
                options.DeployMode = endpoint.RemoteInfo.ConnectionType == RemoteConnectionType.WiFi
                    ? AndroidOptions.DeploymentModes.WiFi
                    : AndroidOptions.DeploymentModes.Usb;
            }

            if (options.DeployMode == AndroidOptions.DeploymentModes.WiFi)
            {

                System.DateTime dt = System.DateTime.Now;
                // Polls every 500 ms until the endpoint status, compared as an integer, reaches
                // Connected or later, or until MobilePluginConfig.ConnectTimeout elapses.
                // Deployment proceeds after a timeout as well.
                while ((int)endpoint.Status < (int)ChannelState.Connected && (System.DateTime.Now - dt) < MobilePluginConfig.ConnectTimeout.TimeSpan)
                {
                    ThreadOps.TracedSleep(500);
                }
                PublishMessage(new Message(MessageTypes.Info, ""));
                var client = new WifiDeploymentService(config, endpoint.RemoteInfo.Port);
                // The service's progress is turned into messages and into Deploy-tagged progress
                // events.
                client.ProgressChanged += DoProgressChanged;
                client.Deploy(endpoint.RemoteInfo.Address, toDeploy, OnDeploymentError, packageName, endpoint.RemoteInfo.Metadata);
                PublishMessage(new Message(MessageTypes.Info, ""));
            }
            else if (options.DeployMode == AndroidOptions.DeploymentModes.Usb)
            {
                PublishMessage(new Message(MessageTypes.Info, ""));
                // This USB call gets no progress handler, so no further progress events arrive on
                // this path.
                AndroidUsbDeploymentService.Deploy(toDeploy, endpoint.RemoteInfo.Metadata, config, true);
                PublishMessage(new Message(MessageTypes.Info, ""));
            }
        }

        /// <summary>
        /// Removes the app with the given id instead of installing a package, choosing WiFi or USB
        /// the same way Deploy does.
        /// </summary>
        private void UnInstallApp(string packageName)
        {
            if (options.DeployMode == AndroidOptions.DeploymentModes.NoDeploy)
            {
                PublishMessage(new Message(MessageTypes.Info, "Skipping UnInstallation."));
                return;
            }

            // Throws if the device cannot be found.
            var endpoint = ValidateEndPoint();

            if (options.DeployMode == AndroidOptions.DeploymentModes.Auto)
            {
                options.DeployMode = endpoint.RemoteInfo.ConnectionType == RemoteConnectionType.WiFi
                    ? AndroidOptions.DeploymentModes.WiFi
                    : AndroidOptions.DeploymentModes.Usb;
            }

            if (options.DeployMode == AndroidOptions.DeploymentModes.WiFi)
            {

                System.DateTime dt = System.DateTime.Now;
                while ((int)endpoint.Status < (int)ChannelState.Connected && (System.DateTime.Now - dt) < MobilePluginConfig.ConnectTimeout.TimeSpan)
                {
                    ThreadOps.TracedSleep(500);
                }
                PublishMessage(new Message(MessageTypes.Info, ""));
                var client = new WifiDeploymentService(config, endpoint.RemoteInfo.Port);

                client.ProgressChanged += DoProgressChanged;
                // Failures go to OnDeploymentError instead of propagating.
                client.UnInstallApp(endpoint.RemoteInfo.Address, packageName, OnDeploymentError);
                PublishMessage(new Message(MessageTypes.Info, ""));
            }
            else if (options.DeployMode == AndroidOptions.DeploymentModes.Usb)
            {
                PublishMessage(new Message(MessageTypes.Info, ""));
                AndroidUsbDeploymentService.Uninstall(packageName, endpoint.RemoteInfo.Metadata, config);
                PublishMessage(new Message(MessageTypes.Info, ""));
            }
        }

        private void DoProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // For example, 40 produces the message "Deploying ... 40%".
            PublishMessage(new Message(MessageTypes.Info, "Deploying ... " + e.ProgressPercentage + "%"));
            FireProgressChanged(e.ProgressPercentage);
        }

        private void FireProgressChanged(int progress)
        {
            // currentMode is boxed as the UserState so IsDeploying can recover it.
            this.ProgressChanged(this, new ProgressChangedEventArgs(progress, this.currentMode));
        }

        private void ValidateOptions()
        {
            // A device may be left out only with NoDeploy; a device that is given must exist even
            // in NoDeploy mode.
            if (string.IsNullOrEmpty(options.Device) && options.DeployMode != AndroidOptions.DeploymentModes.NoDeploy)
            {
                throw new ArgumentException(
                    "No device was specified, this is only allowed if also the deploymode was set to 'NoDeploy'. Set the deploymode to 'NoDeploy' or specify a device in the command line options to correct this issue.");
            }

            if (!string.IsNullOrEmpty(options.Device) && RemoteServiceLocator.Service.GetByDisplayName(options.Device) == null)
            {
                throw new ArgumentException(
                    $"Device '{options.Device}' couldn't be found. Please use the devices dialog to configure your devices.");
            }
        }

        public bool IsDeploying(ProgressChangedEventArgs e)
        {
            // UserState must be a boxed WorkerMode as set by FireProgressChanged; any other value
            // makes the cast throw.
            return (WorkerMode)e.UserState == WorkerMode.Deploy;
        }
    }
}
