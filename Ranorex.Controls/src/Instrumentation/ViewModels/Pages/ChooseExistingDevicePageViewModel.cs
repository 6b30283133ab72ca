using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Remote;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using static Ranorex.Core.Instrumentation.CommonOptions;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm.Commands;
using Size = System.Windows.Size;
using Resources = Ranorex.Controls.Properties.Resources;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
#pragma warning disable SYSLIB0003
    /// <summary>
    /// Provides Mobile Device Page backend functionality of Instrumentation Wizard UI.
    /// </summary>
    public class ChooseExistingDevicePageViewModel : WizardPageViewModel
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        readonly IMobilePrerequisitesService _mobilePrerequisitesService;
        IntPtr _windowHandle;
        /// <summary>
        /// Sets and gets the deploy mobile device page header.
        /// </summary>
        public string ChooseMobileDeviceHeader { get; set; }
        /// <summary>
        /// Indicates if the Next button in wizard can be activated
        /// </summary>
        public override bool IsMoveNextValid
        {
            get { return SelectedEndpoint != null; }
        }

        /// <summary>
        /// Sets and gets a DelegateCommand that opens the Ecosystem Device Selection UI.
        /// </summary>
        public DelegateCommand OpenEndpointsWindowCommand { get; }

        private BackgroundWorker Worker { get; set; } = new BackgroundWorker();

        /// <summary>
        /// Sets and opens Ecosystem Server selection UI.
        /// </summary>
        /// <param name="sender"></param>
        public void OpenEndpointsWindow(object sender)
        {
            var window = RemotePluginControls.AsWindow(_windowHandle, new Size(400, 800), false);
            window.Closed += OnEndpointsWindowClose;
            window.ShowDialog();
        }

        /// <summary>
        /// Gets a collection of of Ecosystem Devices that are available at the time of construction of this object. May
        /// change later on.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IRemoteEndpoint> Endpoints
        {
            get { return _mobilePrerequisitesService.AvailableEndpoints; }
        }

        /// <summary>
        /// Set / get the Ecosystem Device currently selected by the user.
        /// </summary>
        public IRemoteEndpoint SelectedEndpoint
        {
            get { return _mobilePrerequisitesService.SelectedEndpoint; }
            set
            {
                _mobilePrerequisitesService.SelectedEndpoint = value;
                OnPropertyChanged("IsMoveNextValid");
                OnPropertyChanged("CanMoveToNextPage");
                EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
            }
        }



        internal ChooseExistingDevicePageViewModel(Technologies technology, IMobilePrerequisitesService prerequisitesService)
        {
            Worker.DoWork += WorkerDoWork;
            CurrentStep = WizardStep.ConfigurationStepOne;
            DisplayName =   Resources.InstrumentMobileDeviceHeaderText;
            HyperLinkText = technology == Technologies.Android ? Resources.InstrumentAndroidDevicesHyperLinkText : Resources.InstrumentIosDevicesHyperLinkText;
            HyperLinkUrl = technology == Technologies.Android ? HelpKeywords.InstrumentationWizardAndroidLatest : HelpKeywords.InstrumentationWizardIosLatest;
            ChooseMobileDeviceHeader = technology == Technologies.Android ? Resources.ChooseAndroidMobileDeviceHeaderText : Resources.ChooseIOSMobileDeviceHeaderText;
            _mobilePrerequisitesService = prerequisitesService;
            OpenEndpointsWindowCommand = new DelegateCommand(OpenEndpointsWindow);
        }


        /// <summary>
        /// Set up a connection between the WPF world this wizard is in, and the surrounding WinForms world. Needed to pass a parent
        /// window handle that modal windows (dialogs etc.) from WinForms can be launched from. This allows the UI to appear
        /// centered over the Guitar UI.
        /// </summary>
        /// <param name="windowHandle">Handle of the parent window for any modal dialogs to be launched from this UI.</param>
        public void SetupWindowHandle(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
        }

        void SearchCompleted()
        {
            OnPropertyChanged("Endpoints");
            EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
        }

        /// <summary>
        /// Start browsing for Devices available in an Ecosystem given via user credentials
        /// </summary>
        public void StartDeviceSearch()
        {
            Worker.RunWorkerAsync();
        }

        void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            LoadAvilableEndpoints();
        }

        void LoadAvilableEndpoints()
        {
            try
            {
                _mobilePrerequisitesService.LoadAvailableEndoints(() => { SearchCompleted(); });
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        void OnEndpointsWindowClose(object sender, EventArgs e)
        {
            _mobilePrerequisitesService.LoadAvailableEndoints(() =>
            {
                OnPropertyChanged("Endpoints");
                if (Endpoints.IsNullOrEmpty())
                {
                    SelectedEndpoint = null;
                }
                else
                {
                    SelectedEndpoint = Endpoints.FirstOrDefault();
                }
                OnPropertyChanged("SelectedEndpoint");
                OnPropertyChanged("IsMoveNextValid");
                EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
            });
        }
    }
#pragma warning restore SYSLIB0003
}
