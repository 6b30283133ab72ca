using System;
using System.ComponentModel;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Core.Messaging;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Instrumentation.Interfaces.Mobile
{
    /// <summary>
    /// Prepares an iOS device in the instrumentation wizard: the helper apps, or the IPA to instrument with its
    /// signing files.
    /// </summary>
    public interface IIosPrerequisitesService : IMobilePrerequisitesService
    {
        AppInformation SelectedAppToUninstall { get; set; }
        string P12Path { get; set; }
        string IPAFilePath { get; set; }
        string Password { get; set; }
        string ProvisionPath { get; set; }
        bool InstallService { get; set; }
        bool InstallBrowser { get; set; }
        bool UninstallService { get; set; }
        bool UninstallBrowser { get; set; }
        bool UninstallMobileApp { get; set; }
        MobileInstrumentationType InstrumentationType { get; set; }
        void ReadConfig();
        bool IsCorrectPassword();
        void PerformInstrumentation(EventHandler<ProgressChangedEventArgs> progressChanged, Action<Message> messageReceived);
    }
}
