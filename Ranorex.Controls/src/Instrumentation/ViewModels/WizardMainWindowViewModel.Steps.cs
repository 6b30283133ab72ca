using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;
using Ranorex.Core.Instrumentation;
using Ranorex.Libs.LightInject;

namespace Ranorex.Controls.Instrumentation.ViewModels
{
	/// <summary>
	/// The wizard's steps as its start options and the user's choices of platform set them up.
	/// </summary>
	public partial class WizardMainWindowViewModel
	{
		/// <summary>
		/// A browser page name starts with the browser steps, "android" or "ios" with the steps of that device, any
		/// other page with the startup page alone.
		/// </summary>
		private void SetupStartupPageFromOptions(CommonOptions options)
		{
			switch (options?.Technology)
			{
				case CommonOptions.Technologies.Chrome:
				case CommonOptions.Technologies.Chromium:
				case CommonOptions.Technologies.EdgeChromium:
				case CommonOptions.Technologies.FireFox:
					SetupType = WizardSetupType.Browser;
					CreateWizardStepsBrowser();
					break;
				case CommonOptions.Technologies.MobileUserSelect:
					SetupType = WizardSetupType.Mobile;
					CreateWizardStepsMobile(CommonOptions.Technologies.UIAutomation);
					break;
				case CommonOptions.Technologies.Android:
				case CommonOptions.Technologies.Ios:
					SetupType = WizardSetupType.Mobile;
					CreateWizardStepsMobile(options.Technology);
					break;
				default:
					SetupType = WizardSetupType.UserSelect;
					Pages.Clear();
					EnsureStartupPage();
					AddPage(_startupPage);
					CurrentPage = _startupPage;
					break;
			}
		}

		/// <summary>
		/// UIAutomation (no platform chosen yet) ends at the page that chooses the platform; Android goes on to the
		/// device, the JRE check and the helper apps' installation, iOS to the device and the settings page. The
		/// current page stays where it is.
		/// </summary>
		private void CreateWizardStepsMobile(CommonOptions.Technologies technology)
		{
			var current = CurrentPage;
			Pages.Clear();

			EnsureStartupPage();
			AddPage(_startupPage);
			if (_mobileInitialPage == null)
			{
				_mobileInitialPage = new InstrumentMobilesInitialPageViewModel();
			}
			AddPage(_mobileInitialPage);

			if (technology == CommonOptions.Technologies.Android)
			{
				AddPage(new ChooseExistingDevicePageViewModel(technology, Libs.Services.Locator.GetInstance<IAndroidInstrumentationService>()));
				AddPage(new CheckJREInstalledPageViewModel());
				AddPage(new InstallingAndroidAppPageViewModel());
			}
			else if (technology == CommonOptions.Technologies.Ios)
			{
				var iosService = Libs.Services.Locator.GetInstance<IIosPrerequisitesService>();
				AddPage(new ChooseExistingDevicePageViewModel(technology, iosService));
				AddPage(new InstrumentIosSettingsPageViewModel(iosService));
			}

			CurrentPage = current ?? _startupPage;
		}
	}
}
