/*
 * First page of the mobile wizard, where the user picks iOS or Android. Entering the page disables
 * Next. Each toggle publishes the chosen platform, enables Next and publishes a step update so the
 * wizard refreshes the button.
 */
using System.Windows.Input;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Controls.Properties;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
	public class InstrumentMobilesInitialPageViewModel : WizardPageViewModel
	{
		public ICommand CommandToggleIosSetup { get; }
		public ICommand CommandToggleAndroidSetup { get; }
		
		public InstrumentMobilesInitialPageViewModel()
		{
			CurrentStep = WizardStep.ConfigurationStepOne;
			DisplayName = Resources.InstrumentMobileDeviceHeaderText;
			HyperLinkText = Resources.CreateMobileTestsHyperlinkText;
			HyperLinkUrl = HelpKeywords.WizardCreateMobileTests;

			CommandToggleIosSetup = new DelegateCommand(ToggleIosSetup);
			CommandToggleAndroidSetup = new DelegateCommand(ToggleAndroidSetup);
		}

		public override void OnMovedToThisPage()
		{
            // Resets on every entry, so the user must pick a platform again before Next works.
            IsMoveNextValid = false;
		}

		private void ToggleIosSetup()
		{
			// The platform is published first, then Next is enabled and the step update is
			// published so the wizard sees the new state.
			EventAggregator.GetEvent<PlatformSelectedEvent>().Publish(new PlatformSelectedEvent.PlatformSelectedEventArgs(RemotePlatform.Ios));
			IsMoveNextValid = true;
			EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
		}

		private void ToggleAndroidSetup()
		{
			EventAggregator.GetEvent<PlatformSelectedEvent>().Publish(new PlatformSelectedEvent.PlatformSelectedEventArgs(RemotePlatform.Android));
            IsMoveNextValid = true;
			EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
		}
	}
}
