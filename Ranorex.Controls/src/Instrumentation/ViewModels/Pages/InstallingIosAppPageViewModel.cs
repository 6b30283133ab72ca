using System;
using System.ComponentModel;
using System.Windows;
using NLog;
using Ranorex.Libs.LightInject;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Core.Utils.Help;
using Resources = Ranorex.Controls.Properties.Resources;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
#pragma warning disable SYSLIB0003
    /// <summary>
    /// Provides installation functionality for iOS application on an iOS device.
    /// </summary>
    public class InstallingIosAppPageViewModel : WizardPageViewModel
    {
        private readonly IIosPrerequisitesService _prerequisitesService;
        bool _isInstalling;

        /// <summary>
        /// stores the OS name which is used as navigation to installing apps page
        /// </summary>
        public string OS
        {
            get
            {
                return "ios";
            }
        }

        /// <summary>
        /// Indicates if the Next button in wizard can be activated
        /// </summary>
        public override bool IsMoveNextValid
        {
            get {return !IsInstalling && IsSuccessfullyInstalled; }
        }

        /// <summary>
        /// Gets whether application installation is possible or not.
        /// </summary>
        public override bool IsMoveBackValid
        {
            get {return !IsInstalling; }
        }

        /// <summary>
        ///  Gets or sets whether application installation is running or not.
        /// </summary>
        public bool IsInstalling
        {
            get { return _isInstalling; }
            set
            {
                _isInstalling = value;
                EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
            }
        }


        /// <summary>
        /// Indicates whether remote app of the Ranorex Guitar can be installed and activated or not.
        /// </summary>
        public bool InstallationFinished
        {
            get { return !IsInstalling; }
        }

        /// <summary>
        /// Gets or sets whether the installation process successfully completed or not.
        /// </summary>
        public bool IsSuccessfullyInstalled { get; set; }

        /// <summary>
        /// Gets or sets the progress percentage of installation process.
        /// </summary>
        public int ProgressPercentage { get; set; }

        private BackgroundWorker Worker { get; set; }

        public InstallingIosAppPageViewModel()
        {
            _prerequisitesService = Libs.Services.Locator.GetInstance<IIosPrerequisitesService>();
            Worker = new BackgroundWorker { WorkerReportsProgress = true };
            Worker.DoWork += Worker_DoWork;
            IsLastPage = true;
            CurrentStep = WizardStep.Finalization;
            DisplayName = Resources.InstrumentMobileDeviceHeaderText;
            HyperLinkText = Resources.InstrumentIosDevicesHyperLinkText;
            HyperLinkUrl = HelpKeywords.InstrumentationWizardIosLatest;
        }

        /// <inheritdoc />
        public override void OnMovedToThisPage()
        {
            InstallMobileApp();
        }

        private void ReceiveMessage(Message msg)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (msg.MessageType == MessageTypes.Success  || msg.MessageType == MessageTypes.Error)
                {
                    IsInstalling = false;
                    IsSuccessfullyInstalled = msg.MessageType != MessageTypes.Error;
                    if (!IsSuccessfullyInstalled)
                    {
                        SetUpError();
                    }
                    NotifyViewInstallationCompleted();
                }
            }));
        }


        /// <summary>
        /// Notify view which installation is completed.
        /// </summary>
        void NotifyViewInstallationCompleted()
        {
            OnPropertyChanged("IsInstalling");
            OnPropertyChanged("InstallationFinished");
            OnPropertyChanged("IsSuccessfullyInstalled");
            OnPropertyChanged("IsMoveBackValid");
            OnPropertyChanged("IsMoveNextValid");
            EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
        }

        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _prerequisitesService.PerformInstrumentation(worker_ProgressChanged, ReceiveMessage);
            }
            catch (Exception)
            {
               Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsInstalling = false;
                    IsSuccessfullyInstalled = false;
                    if (!IsSuccessfullyInstalled)
                    {
                        SetUpError();
                    }
                    NotifyViewInstallationCompleted();
                }));
            }
        }

        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressPercentage = e.ProgressPercentage;
            OnPropertyChanged("ProgressPercentage");

            if (e.ProgressPercentage == 100)
            {
                IsInstalling = false;
                IsSuccessfullyInstalled = true;
                NotifyViewInstallationCompleted();
            }
        }

        void SetUpError()
        {
            HyperLinkUrl = HelpKeywords.WizardCreateMobileTests;
            HyperLinkText = Resources.CreateMobileTestsHyperlinkText;

            OnPropertyChanged("HyperLinkUrl");
            OnPropertyChanged("HyperLinkText");
        }

        /// <summary>
        /// Install iOS application on a supported iOS Device.
        /// </summary>
        void InstallMobileApp()
        {
            if (Worker.IsBusy)
            {
                return;
            }
            IsInstalling = true;
            NotifyViewInstallationCompleted();
            Worker.RunWorkerAsync();
        }
    }
#pragma warning restore SYSLIB0003
}
