/*
 * Prepares and launches work on Android devices. It checks for a Java runtime and lists Android
 * endpoints on a background queue, and it builds AndroidOptions for installing helper apps,
 * uninstalling an app or instrumenting an APK. Each of those options sets is handed to a deploying
 * worker created through the remote service locator. Background jobs write JREInstalled or
 * AvailableEndpoints, and a completion step then raises PropertyChanged and calls the caller's
 * callback. SelectedEndpoint must be set before any of the three worker-building methods, because
 * each reads its DisplayName.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Ranorex.Controls.Instrumentation.Helpers;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Plugin.Mobile.Tools.Android.Instrumentation;
using IRemoteEndpoint = Ranorex.Core.IRemoteEndpoint;

namespace Ranorex.Controls.Instrumentation.Services.Mobile
{
    internal class AndroidInstrumentationService:IAndroidInstrumentationService
    {
        /// <summary>
        /// Key placed in AdditionalOptions with the value "true" by InstallRanorexAppsOnDevice.
        /// </summary>
        public static readonly string LaunchServiceKey = "LaunchServiceIfUsb";
        public static readonly string AndroidAdvancedOptionsDialogSettings = "AndroidAdvancedOptionsDialogSettings";
        private readonly IPathService pathService;

        public AndroidInstrumentationService()
        {
            // Created once and reused by ServiceAppPath and BrowserAppPath.
            pathService = RemoteServiceLocator.Instrumentation.CreatePathService();
        }

        public IRemoteEndpoint SelectedEndpoint { get; set; }
        public ObservableCollection<IRemoteEndpoint> AvailableEndpoints { get; set; }
        public AppInformation SelectedAppToUninstall { get; set; }
        public ObservableCollection<AppInformation> InstalledMobileApps { get; set; }
        public bool JREInstalled { get; set; }
        public string InstrumentationApkPath { get; set; }
        public AndroidOptions AndroidOptions { get; set; }
        public bool InstallRanorexService { get; set; }
        public bool InstallBrowser { get; set; }
        public bool UninstallMobileApp { get; set; }
        public bool AutoAdjustment { get; set; }

        public string ServiceAppPath
        {
            get
            {
                // A new Android util is created on every read; only its path value is used,
                // resolved to the Android-specific location by the path service.
                var androidUtil = RemoteServiceLocator.Instrumentation.CreateAndroidUtil();
                return pathService.GetSpecialPath(RemotePlatform.Android, androidUtil.RxServicePath);
            }
        }
        public string BrowserAppPath
        {
            get
            {
                var androidUtil = RemoteServiceLocator.Instrumentation.CreateAndroidUtil();
                return pathService.GetSpecialPath(RemotePlatform.Android, androidUtil.RxBrowserPath);
            }
        }
        /// <summary>
        /// CheckJRE and LoadAvailableEndoints both enqueue onto this one worker, which Dispose
        /// releases.
        /// </summary>
        private readonly BackgroundJobQueueWorker backgroundWorker = new BackgroundJobQueueWorker(ApartmentState.STA, "Android Prerequisites Background Worker");

        public void CheckJRE(Action callback = null)
        {
            // The first delegate runs the check as a background job. The second runs after it and
            // announces JREInstalled, because the job sets that property without notifying.
            backgroundWorker.Enqueue(ctx =>
            {
                CheckJREPrerequisites(ctx);
            }, ctx =>
            {
                OnPropertyChanged(nameof(JREInstalled));
                callback?.Invoke();
            }, null);
        }

        public void LoadAvailableEndoints(Action callback = null)
        {
            backgroundWorker.Enqueue(ctx =>
            {
                FetchAvailableEndpoints(ctx);
            }, ctx =>
            {
                // FetchAvailableEndpoints replaces the collection instance, so the property itself
                // must be announced for bindings to pick up the new list.
                OnPropertyChanged(nameof(AvailableEndpoints));
                callback?.Invoke();
            }, null);
        }

        public IDeployingWorker InstallRanorexAppsOnDevice(BackgroundWorker backgroundWorker, string appToInstall)
        {
            // A plain install skips instrumentation, deploys in Auto mode to the selected device,
            // sets LaunchServiceKey to "true" and uses appToInstall as the source APK.
            var opion = new AndroidOptions();
            opion.SkipInstrumentation = true;
            opion.Device = SelectedEndpoint.DisplayName;
            opion.DeployMode = AndroidOptions.DeploymentModes.Auto;
            opion.AdditionalOptions[LaunchServiceKey] = "true";
            opion.SourceApk = appToInstall;
            return RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(opion, backgroundWorker);
        }

        public IDeployingWorker UnInstallRanorexAppsOnDevice(BackgroundWorker backgroundWorker, string appPath)
        {
            // Uses the same skip and Auto settings as an install, but names the app through
            // UnInstallAppId and leaves SourceApk empty.
            var opion = new AndroidOptions();
            opion.SkipInstrumentation = true;
            opion.Device = SelectedEndpoint.DisplayName;
            opion.DeployMode = AndroidOptions.DeploymentModes.Auto;
            opion.UnInstallAppId = appPath;
            opion.SourceApk = string.Empty;
            return RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(opion, backgroundWorker);
        }

        public IDeployingWorker InstrumentApkService(BackgroundWorker backgroundWorker)
        {
            // Settings come from stored configuration. SkipDeployment selects NoDeploy instead of
            // Auto, and SkipInstrumentation is copied across unchanged.
            var options = InstrumentationSettingsHelper.GetConfig();
            // An existing AndroidOptions instance is reused and overwritten, then stored back.
            // GetErrorMessage therefore formats errors against the options of the last
            // instrumentation.
            var opion = AndroidOptions ?? new AndroidOptions();
            opion.InstrumentationOptions = options;
            opion.Device = SelectedEndpoint.DisplayName;
            opion.DeployMode = options.SkipDeployment ? AndroidOptions.DeploymentModes.NoDeploy : AndroidOptions.DeploymentModes.Auto;
            opion.SourceApk = InstrumentationApkPath;
            opion.SkipInstrumentation = options.SkipInstrumentation;
            AndroidOptions = opion;
            return RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(opion, backgroundWorker);
        }

        public string GetAndroidInstrumentationPath()
        {
            var pathService = RemoteServiceLocator.Instrumentation.CreatePathService();
            var androidUtil = RemoteServiceLocator.Instrumentation.CreateAndroidUtil();
            return pathService.GetSpecialPath(RemotePlatform.Android, "InsrumentedApk");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string GetErrorMessage(Exception exception)
        {
            // AndroidOptions is still null here if InstrumentApkService has not run and nothing
            // assigned it.
            return AndroidInstrumentationErrorHelper.FormatErrorMessage(exception, AndroidOptions);
        }

        private void CheckJREPrerequisites(BackgroundJobContext ctx)
        {
            try
            {
                // After this call, the helper's static JavaBasePath and JavaExePath are read to
                // decide the result.
                AndroidDeviceBridgePrequesites.CheckJreInstallation(false);
                // If either path was not found, the runtime is reported missing without running
                // validation.
                if (AndroidDeviceBridgePrequesites.JavaBasePath == null || AndroidDeviceBridgePrequesites.JavaExePath == null)
                {
                    JREInstalled = false;
                    return;
                }

                // The validation result alone sets the flag; the detailed check info is discarded.
                JREInstalled = AndroidDeviceBridgePrequesites.ValidateJreInstallation(AndroidDeviceBridgePrequesites.JavaBasePath, out AndroidDeviceBridgePrequesites.JreCheckInfo _);
            }
            catch
            {
                throw;
            }
        }

        private void FetchAvailableEndpoints(BackgroundJobContext ctx)
        {
            // Only endpoints for the "Android" platform are listed, and a new collection replaces
            // the old one.
            AvailableEndpoints = new ObservableCollection<IRemoteEndpoint>(new RemoteEndpointFactory().GetAllMobileEndpoints("Android"));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // Releases the background queue used by CheckJRE and LoadAvailableEndoints.
            backgroundWorker.Dispose();
        }
    }
}
