/*
 * Drives the Android settings page of the instrumentation wizard. Every choice the user makes is
 * written straight onto an Android instrumentation service taken from the service locator, and the
 * auto-adjust flag is also saved to the instrumentation config. Next is enabled only once an APK
 * path exists for the mobile app testing tab. Back publishes a page jump to the device chooser,
 * passing along the same service. Entering the page clears the install and uninstall flags and,
 * for a disconnected device, switches to the service update tab.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using Ranorex.Mvvm.Commands;
using Ranorex.Libs.LightInject;
using Ranorex.Plugin.Mobile.JalvaLor.Bridge;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Helpers;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Controls.Instrumentation.Views.Pages;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
	public class InstrumentAndroidSettingsPageViewModel : WizardSettingsPageViewModel
	{
		/// <summary>
		/// Holds all page state: the APK path, install flags and the app chosen for uninstall live
		/// here, not in this view model.
		/// </summary>
		private readonly IAndroidInstrumentationService _androidInstrumentationService;

		/// <summary>
		/// Cached copy of the persisted AutoSettingsAdjustment value, read once in the constructor.
		/// </summary>
		private bool _autoDetectParameters;

		public InstrumentAndroidSettingsPageViewModel()
		{
			_androidInstrumentationService = Libs.Services.Locator.GetInstance<IAndroidInstrumentationService>();
			_autoDetectParameters = InstrumentationSettingsHelper.GetConfig().AutoSettingsAdjustment;

			IsMoveBackValid = true;
			// Uses whatever APK path the service already holds, so an empty path starts the page
			// with Next disabled.
			IsMoveNextValid = CanMoveToNextPageOSSpecificCheck(SettingsTab.MobileAppTesting);
			NextButtonText = Properties.Resources.ButtonTextNext;

			BeforeMoveBackCommand = JumpToChoosingDeviceScreen;

			CurrentStep = WizardStep.Finalization;
			DisplayName = Properties.Resources.InstrumentationWizardHeaderText;
			HyperLinkText = Properties.Resources.InstrumentAndroidDevicesHyperLinkText;
			HyperLinkUrl = HelpKeywords.InstrumentationWizardAndroidLatest;
			OpenSettingsWindowCommand = new DelegateCommand(new Action<object>(OpenSettingsWindow));
			BrowseAPKPathCommand = new DelegateCommand(BrowseAPKPath);
		}

		public bool HideUninstall { get; set; }

		public DelegateCommand OpenSettingsWindowCommand { get; }

		public DelegateCommand BrowseAPKPathCommand { get; }

		public Exception InstrumentationException { get; set; }

		public bool DisplayHintMessage => activeSetingsTab == SettingsTab.MobileAppTesting;

		/// <summary>
		/// The setter writes to three places: the field, the saved config and the service. It
		/// raises no property change.
		/// </summary>
		public bool AutoDetectParameters
		{
			get => _autoDetectParameters;
			set
			{
				_autoDetectParameters = value;
				
				// The config is fetched again at this point, so only AutoSettingsAdjustment is
				// changed before it is stored back.
				var instrumentApkOptions = InstrumentationSettingsHelper.GetConfig();
				instrumentApkOptions.AutoSettingsAdjustment = _autoDetectParameters;
				InstrumentationSettingsHelper.SetConfig(instrumentApkOptions);
				_androidInstrumentationService.AutoAdjustment = _autoDetectParameters;
			}
		}

		/// <summary>
		/// Has no backing field; reads and writes pass straight through to the service.
		/// </summary>
		public string APKFilePath
		{
			get => _androidInstrumentationService.InstrumentationApkPath;
			set => _androidInstrumentationService.InstrumentationApkPath = value;
		}

		/// <summary>
		/// The dialog filters for .apk files, but the chosen name is not checked further.
		/// Cancelling leaves the path and Next state unchanged, yet the change notification and
		/// step update are still raised.
		/// </summary>
		public void BrowseAPKPath()
		{			
			var openFileDialog = new OpenFileDialog
			{
				Filter = "Android Application File|*.apk"
			};
		 	
			if (openFileDialog.ShowDialog() == true)
			{
				APKFilePath = openFileDialog.FileName;
				// Next is enabled directly here, without calling CanMoveToNextPageOSSpecificCheck.
				IsMoveNextValid = true;
			}
		 
			OnPropertyChanged(nameof(APKFilePath));
			// Tells the wizard to re-read this step's state, such as whether Next is enabled.
			EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
		}

		/// <summary>
		/// Runs each time the page is entered, so install and uninstall choices from an earlier
		/// visit do not carry over.
		/// </summary>
		public override void OnMovedToThisPage()
		{
			base.OnMovedToThisPage();

			if(_androidInstrumentationService.SelectedEndpoint.Disconnected)
				ActiveSetingsTab = SettingsTab.UpdateService;

			_androidInstrumentationService.InstallBrowser = false;
			_androidInstrumentationService.InstallRanorexService = false;
			_androidInstrumentationService.UninstallMobileApp = false;
		}
		
		/// <summary>
		/// Builds a new collection on every read. A null endpoint gives an empty list, and an
		/// endpoint that is not a MobileDeviceToEndpointWrapper throws InvalidCastException.
		/// </summary>
		public ObservableCollection<AppInformation> InstalledMobileApps
		{
			get
			{
				if (_androidInstrumentationService.SelectedEndpoint == null)
					return new ObservableCollection<AppInformation>();

				return new ObservableCollection<AppInformation>(((MobileDeviceToEndpointWrapper)_androidInstrumentationService.SelectedEndpoint).RanorexCompatibleApps);
			}
		}

		public override AppInformation SelectedUninstallMobileApp
		{
			get
			{
				// The getter has a side effect: when uninstall is not requested, it clears the
				// service's selected app before returning it.
				if (!ShouldUninstallMobileApp)
					_androidInstrumentationService.SelectedAppToUninstall = null;
				return _androidInstrumentationService.SelectedAppToUninstall;
			}

			set
			{
				_androidInstrumentationService.SelectedAppToUninstall = value;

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
		
		protected override void SetUpdateService(bool value) => _androidInstrumentationService.InstallRanorexService = value;

		protected override void SetUpdateWebTesting(bool value) => _androidInstrumentationService.InstallBrowser = value;

		protected override void SetUninstallMobileAppService(bool value) => _androidInstrumentationService.UninstallMobileApp = value;

		/// <summary>
		/// Only the mobile app testing tab needs an APK path; every other tab passes.
		/// </summary>
		protected override bool CanMoveToNextPageOSSpecificCheck(SettingsTab currentTab)
		{
			if (currentTab == SettingsTab.MobileAppTesting && string.IsNullOrEmpty(APKFilePath))
				return false;
			return true;
		}

		/// <summary>
		/// DisplayHintMessage depends on the active tab, so its change is raised whenever the tab
		/// changes.
		/// </summary>
		protected override void OnActiveSettingsTabChanged(SettingsTab currentTab) => OnPropertyChanged(nameof(DisplayHintMessage));

		/// <summary>
		/// A new settings view and view model are created on each call.
		/// </summary>
		protected override object CreateSettingsView() => new AndroidSettingsPage
		{
			DataContext = new AndroidSettingsPageViewModel()
		};
		
		
		/// <summary>
		/// Passes the Android technology and this page's service so the chooser page keeps working
		/// on the same state.
		/// </summary>
		private void JumpToChoosingDeviceScreen()
		{
			EventAggregator.GetEvent<GoToPageEvent>().Publish(
				new GoToPageEvent.GoToPageEventArgs(new ChooseExistingDevicePageViewModel(CommonOptions.Technologies.Android, _androidInstrumentationService), false));
		}
	}
}
