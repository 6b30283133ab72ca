using System;
using System.ComponentModel;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Instrumentation.Interfaces.Mobile
{
    /// <summary>
    /// Prepares an Android device in the instrumentation wizard: the JRE check, the helper apps and the APK to
    /// instrument.
    /// </summary>
    internal interface IAndroidInstrumentationService : IMobilePrerequisitesService
    {
        bool JREInstalled { get; set; }
        string InstrumentationApkPath { get; set; }
        bool InstallRanorexService { get; set; }
        bool InstallBrowser { get; set; }
        bool UninstallMobileApp { get; set; }
        bool AutoAdjustment { get; set; }
        AppInformation SelectedAppToUninstall { get; set; }
        string ServiceAppPath { get; }
        void CheckJRE(Action callback = null);
        IDeployingWorker InstallRanorexAppsOnDevice(BackgroundWorker backgroundWorker, string appToInstall);
    }
}
