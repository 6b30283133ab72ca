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
    /// Provides installation functionality for Android application on an Android device.
    /// </summary>
    public class InstallingAndroidAppPageViewModel : WizardPageViewModel, IMessageSubscriber
    {
        private readonly IAndroidInstrumentationService _androidPrerequisitesService;
        bool _isInstalling;

        /// <summary>
        /// stores the OS name which is used as navigation to installing apps page
        /// </summary>
        public string OS
        {
            get
            {
                return "android";
            }
        }

        /// <summary>
        /// Indicates if the Next button in wizard can be activated
        /// </summary>
        public override bool IsMoveNextValid
        {
            get {return !IsInstalling ; }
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
        /// Indicates whether service side app (headless ranorex agent) and remote user side app of the Ranorex Guitar
        /// can be installed and activated or not.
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

        BackgroundWorker Worker { get; set; }

        public InstallingAndroidAppPageViewModel()
        {
            _androidPrerequisitesService = Libs.Services.Locator.GetInstance<IAndroidInstrumentationService>();
            Worker = new BackgroundWorker { WorkerReportsProgress = true };
            Worker.DoWork += Worker_DoWork;
            IsLastPage = true;
            CurrentStep = WizardStep.Finalization;
            DisplayName = Resources.InstrumentMobileDeviceHeaderText;
            HyperLinkText = Resources.InstrumentAndroidDevicesHyperLinkText;
            HyperLinkUrl = HelpKeywords.InstrumentationWizardAndroidLatest;
        }

        /// <inheritdoc />
        public override void OnMovedToThisPage()
        {
            InstallMobileApp();
        }

        /// <summary>
        /// Receives a <see cref="Message"/> and, when <see cref="Message.MessageType"/> is <see cref="MessageTypes.Success"/>
        /// or <see cref="MessageTypes.Error"/>, notifies view which installation is completed.
        /// </summary>
        /// <param name="msg">The message that was sent.</param>
        public void ReceiveMessage(Message msg)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (msg.MessageType == MessageTypes.Success || msg.MessageType == MessageTypes.Error)
                {
                    IsSuccessfullyInstalled = msg.MessageType != MessageTypes.Error;
                    if (!IsSuccessfullyInstalled)
                    {
                        SetUpError();
                    }
                    NotifyViewInstallationCompleted();
                }
            }));
        }

        void WorkerCompleted(bool successfully)
        {
            IsInstalling = false;
            IsSuccessfullyInstalled = successfully;
            if (!IsSuccessfullyInstalled)
            {
                HyperLinkUrl = HelpKeywords.WizardCreateMobileTests;
                HyperLinkText = Resources.CreateMobileTestsHyperlinkText;

                OnPropertyChanged("HyperLinkUrl");
                OnPropertyChanged("HyperLinkText");
            }

            NotifyViewInstallationCompleted();
        }

        /// <summary>
        /// Notify view which installation is completed.
        /// </summary>
        void NotifyViewInstallationCompleted()
        {
            OnPropertyChanged("IsInstalling");
            OnPropertyChanged("InstallationFinished");
            OnPropertyChanged("IsSuccessfullyInstalled");
        }

        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var deployingWorker = _androidPrerequisitesService.InstallRanorexAppsOnDevice(Worker, _androidPrerequisitesService.ServiceAppPath);
            try
            {
                deployingWorker.RegisterSubscriber(this);
                deployingWorker.ProgressChanged += Worker_ProgressChanged;
                deployingWorker.Run();
                WorkerCompleted(true);
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsInstalling = false;
                    WorkerCompleted(false);
                    if (!IsSuccessfullyInstalled)
                    {
                        SetUpError();
                    }
                    NotifyViewInstallationCompleted();
                }));
            }
            finally
            {
                deployingWorker.ProgressChanged -= Worker_ProgressChanged;
            }
        }

        void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressPercentage = e.ProgressPercentage;
            OnPropertyChanged("ProgressPercentage");
        }

        void SetUpError()
        {
            HyperLinkUrl = HelpKeywords.WizardCreateMobileTests;
            HyperLinkText = Resources.CreateMobileTestsHyperlinkText;

            OnPropertyChanged("HyperLinkUrl");
            OnPropertyChanged("HyperLinkText");
        }

        //<summary>
        // Install Android application on a supported Android Device.
        // </summary>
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
