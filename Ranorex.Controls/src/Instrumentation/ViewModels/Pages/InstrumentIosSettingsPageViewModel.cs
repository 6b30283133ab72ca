/*
 * Drives the iOS settings page of the instrumentation wizard. The IPA, provisioning profile, p12
 * paths and password are all held on an injected prerequisites service, which loads its saved
 * config at construction. The browse commands open file dialogs that start in the current file's
 * folder when it exists, and they accept a path only if its extension matches. The active tab sets
 * the service's instrumentation type. Next checks the p12 password on the app testing tab before
 * jumping to the installing page, and Back jumps to the device chooser.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Win32;
using Ranorex.Mvvm.Commands;
using Ranorex.Plugin.Mobile.JalvaLor.Bridge;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Instrumentation.Views.Pages;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
	internal partial class InstrumentIosSettingsPageViewModel : WizardSettingsPageViewModel
    {
        public DelegateCommand OpenSettingsWindowCommand { get; }

        public DelegateCommand BrowseIPAPathCommand { get; }
        public DelegateCommand BrowseProvisioningPathCommand { get; }
        public DelegateCommand BrowseP12PathCommand { get; }

        /// <summary>
        /// Compared case-insensitively with Path.GetExtension, so each constant includes the
        /// leading dot.
        /// </summary>
        private const string IPAExtension = ".ipa";
        private const string provisionExtension = ".mobileprovision";
        private const string P12Extension = ".p12";

        private readonly IIosPrerequisitesService _prerequisitesService;

        public InstrumentIosSettingsPageViewModel(IIosPrerequisitesService prerequisitesService)
        {
            _prerequisitesService = prerequisitesService;
            // Must run before the checks below, since CanMoveToNextPageOSSpecificCheck reads
            // IPAFilePath from the loaded config.
            _prerequisitesService.ReadConfig();

            IsMoveBackValid = true;
            IsMoveNextValid = CanMoveToNextPageOSSpecificCheck(SettingsTab.MobileAppTesting);
            NextButtonText = Resources.ButtonTextNext;

            BeforeMoveBackCommand = JumpToChoosingDeviceScreen;
            // Next runs a password check and publishes its own page jump.
            BeforeMoveToNextPageCommand = ValidatePasswordAnGoToDeployingScreen;

            CurrentStep = WizardStep.Finalization;
            DisplayName = Resources.InstrumentationWizardHeaderText;
            HyperLinkText = Resources.InstrumentIosDevicesHyperLinkText;
            HyperLinkUrl = HelpKeywords.InstrumentationWizardIosLatest;
            OpenSettingsWindowCommand = new DelegateCommand(new Action<object>(OpenSettingsWindow));
            BrowseIPAPathCommand = new DelegateCommand(BrowseIPAFilePath);
            BrowseProvisioningPathCommand = new DelegateCommand(BrowseProvisioningFilePath);
            BrowseP12PathCommand = new DelegateCommand(BrowseP12FilePath);

            // Starts as app instrumentation, which is also the fallback in
            // OnActiveSettingsTabChanged.
            _prerequisitesService.InstrumentationType = MobileInstrumentationType.InstrumentApplication;
        }

        public string IPAFilePath
        {
            get => _prerequisitesService.IPAFilePath;
			set => _prerequisitesService.IPAFilePath = value;
        }

        public string ProvisionPath
        {
            get => _prerequisitesService.ProvisionPath;
			set => _prerequisitesService.ProvisionPath = value;
        }

        public string P12Path
        {
            get => _prerequisitesService.P12Path;
			set => _prerequisitesService.P12Path = value;
		}

		/// <summary>
		/// Checked by the service's IsCorrectPassword when the user presses Next.
		/// </summary>
		public string Password
        {
            get => _prerequisitesService.Password;
			set => _prerequisitesService.Password = value;
        }

        private bool wrongPasswordDetected;
        /// <summary>
        /// Raises a change notification so the view can show or hide the wrong-password state.
        /// </summary>
        public bool WrongPasswordDetected 
        {
            get => wrongPasswordDetected;
			set
            {
                wrongPasswordDetected = value;
                OnPropertyChanged(nameof(WrongPasswordDetected));
            }
        }

        /// <summary>
        /// Builds a new list on every read. A null endpoint gives an empty list, and the entry
        /// whose PlatformName is "ranorex.RxServiceApp" is always left out.
        /// </summary>
        public ObservableCollection<AppInformation> InstalledMobileApps
        {
#pragma warning disable CS8603 // Possible null reference return.
            get
            {
                var appList = _prerequisitesService.SelectedEndpoint != null? 
                    new ObservableCollection<AppInformation>(((MobileDeviceToEndpointWrapper)_prerequisitesService.SelectedEndpoint).RanorexCompatibleApps): 
                    new ObservableCollection<AppInformation>();

                ObservableCollection<AppInformation> filteredApps = new ObservableCollection<AppInformation>();
                foreach (var app in appList)
                {
                    if (app.PlatformName != "ranorex.RxServiceApp")
                        filteredApps.Add(app);
                }

                return filteredApps;
            }
#pragma warning restore CS8603 // Possible null reference return.
		}

        public override AppInformation SelectedUninstallMobileApp
        {
            get => _prerequisitesService.SelectedAppToUninstall; 
            set
            {
                _prerequisitesService.SelectedAppToUninstall = value;
                
                // Recomputes the Next button for the active tab before the uninstall flag is
                // updated.
                SetNextButtonBehavior(ActiveSetingsTab);

                // Uninstall is switched on only when it was requested and an app is chosen. A null
                // selection always turns it off.
                if (ShouldUninstallMobileApp && value != null)
                    SetUninstallMobileAppService(true);
                else
                    SetUninstallMobileAppService(false);
            }
        }

        /// <summary>
        /// Each install/uninstall pair is kept opposite: SetUpdateService(false), for example, sets
        /// InstallService false and UninstallService true.
        /// </summary>
        protected override void SetUpdateService(bool value)
        {
            _prerequisitesService.InstallService = value;
            _prerequisitesService.UninstallService = !value;
        }

        protected override void SetUninstallService(bool value)
        {
            _prerequisitesService.UninstallService = value;
            _prerequisitesService.InstallService = !value;
        }

        protected override void SetUpdateWebTesting(bool value)
        {
            _prerequisitesService.InstallBrowser = value;
            _prerequisitesService.UninstallBrowser = !value;
        }

        protected override void SetUninstallWebTesting(bool value)
        {
            _prerequisitesService.UninstallBrowser = value;
            _prerequisitesService.InstallBrowser = !value;
        }

        protected override void SetUninstallMobileAppService(bool value) => _prerequisitesService.UninstallMobileApp = value;

        /// <summary>
        /// Only the mobile app testing tab needs an IPA path; every other tab passes.
        /// </summary>
        protected override bool CanMoveToNextPageOSSpecificCheck(SettingsTab currentTab)
        {
            if (currentTab == SettingsTab.MobileAppTesting && string.IsNullOrEmpty(IPAFilePath))
                return false;

            return true;
        }

        /// <summary>
        /// The dialog opens in the folder of the current IPA path, or in the dialog's default
        /// folder when that path is empty or its folder is gone.
        /// </summary>
        public void BrowseIPAFilePath()
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "iOS Application File|*.ipa",
                InitialDirectory = GetCorrectPath(IPAFilePath)
            };

            if (openFileDialog.ShowDialog() == true)
                SetIPAFilePath(openFileDialog.FileName);
        }

        /// <summary>
        /// A path such as "App.IPA" is accepted because the comparison ignores case, while
        /// "App.zip" leaves the stored path unchanged. The notification is raised either way, so
        /// the bound view shows the stored value again.
        /// </summary>
        public void SetIPAFilePath(string path)
        {
            if(IsValidExtension(path, IPAExtension))
            {
                IPAFilePath = path;
                IsMoveNextValid = true;
                EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
            }
            OnPropertyChanged(nameof(IPAFilePath));
        }

        public void BrowseProvisioningFilePath()
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "iOS Provisioning File|*.mobileprovision",
                InitialDirectory = GetCorrectPath(ProvisionPath)
            };

            if (openFileDialog.ShowDialog() == true)
                SetProvisioningFilePath(openFileDialog.FileName);
        }

        /// <summary>
        /// Unlike the IPA path, this path has no effect on whether Next is enabled.
        /// </summary>
        public void SetProvisioningFilePath(string path)
        {
            if (IsValidExtension(path, provisionExtension))
            {
                ProvisionPath = path;
            }
            OnPropertyChanged(nameof(ProvisionPath));
        }

		public void BrowseP12FilePath()
		{
			var openFileDialog = new OpenFileDialog
			{
				Filter = "iOS p12 File|*.p12",
				InitialDirectory = GetCorrectPath(P12Path)
			};

			if (openFileDialog.ShowDialog() == true)
				SetP12FilePath(openFileDialog.FileName);
		}

		/// <summary>
		/// Same rule as the provisioning path: a wrong extension keeps the old value, and the
		/// change is still raised.
		/// </summary>
		public void SetP12FilePath(string path)
		{
			if (IsValidExtension(path, P12Extension))
			{
				P12Path = path;
			}
			OnPropertyChanged(nameof(P12Path));
		}

		/// <summary>
		/// Clears all four install and uninstall flags, and picks the service update tab for a
		/// disconnected device, before the base page logic runs.
		/// </summary>
		public override void OnMovedToThisPage()
        {
            _prerequisitesService.InstallBrowser = false;
            _prerequisitesService.InstallService = false;
            _prerequisitesService.UninstallBrowser = false;
            _prerequisitesService.UninstallService = false;

            if (_prerequisitesService.SelectedEndpoint.Disconnected)
                ActiveSetingsTab = SettingsTab.UpdateService;

            base.OnMovedToThisPage();
        }

        /// <summary>
        /// Any tab without its own case falls back to app instrumentation.
        /// </summary>
        protected override void OnActiveSettingsTabChanged(SettingsTab currentTab)
        {
            switch (currentTab)
            {
                case SettingsTab.MobileAppTesting:
                    _prerequisitesService.InstrumentationType = MobileInstrumentationType.InstrumentApplication;
					break;
                case SettingsTab.MobileWebTesting:
                    _prerequisitesService.InstrumentationType = MobileInstrumentationType.InstrumentWeb;
					break;
                case SettingsTab.UpdateService:
                    _prerequisitesService.InstrumentationType = MobileInstrumentationType.ServicesUpdate;
					break;
                default:
                    _prerequisitesService.InstrumentationType = MobileInstrumentationType.InstrumentApplication;
					break;
            }
        }

		protected override object CreateSettingsView() => new IosSettingsPage
		{
			DataContext = new IosSettingsPageViewModel()
		};

        private void JumpToChoosingDeviceScreen()
        {
            EventAggregator.GetEvent<GoToPageEvent>().Publish(
                new GoToPageEvent.GoToPageEventArgs(new ChooseExistingDevicePageViewModel(CommonOptions.Technologies.Ios, _prerequisitesService), false));
        }


        /// <summary>
        /// The password is checked only on the app testing tab. A wrong password keeps the user on
        /// this page, while other tabs skip the check and go straight to the installing page.
        /// </summary>
        private void ValidatePasswordAnGoToDeployingScreen()
        {
            if (ActiveSetingsTab == SettingsTab.MobileAppTesting)
            {
                WrongPasswordDetected = !_prerequisitesService.IsCorrectPassword();
                if (WrongPasswordDetected) return;
            }
            EventAggregator.GetEvent<GoToPageEvent>().Publish(
                new GoToPageEvent.GoToPageEventArgs(new InstallingIosAppPageViewModel(), false));
        }

        /// <summary>
        /// Returns false for a null or empty path before any extension check.
        /// </summary>
        private bool IsValidExtension(string path, string expectedExtenstion)
        {
            if(string.IsNullOrEmpty(path))
                return false;

            return string.Equals(Path.GetExtension(path), expectedExtenstion, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// For example, "C:\\apps\\a.ipa" gives "C:\\apps" if that folder exists; a missing folder,
        /// an empty path, or a path with no directory part gives an empty string.
        /// </summary>
        private string GetCorrectPath(string filepath)
        {
            string correctPath = string.Empty;
            if (!string.IsNullOrEmpty(filepath))
            {
                var tmpPath = Path.GetDirectoryName(filepath);
                correctPath = Directory.Exists(tmpPath) ? tmpPath : string.Empty;
            }

            return correctPath;
        }
    }
}
