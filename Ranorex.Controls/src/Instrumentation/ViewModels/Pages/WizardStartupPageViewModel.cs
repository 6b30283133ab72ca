/*
 * The welcome page, where Next stays disabled until the user picks browser or mobile setup. Each
 * command publishes InstrumentationSelectedEvent with true for browser or false for mobile. It
 * then enables Next and publishes StepViewModelUpdatedEvent so the wizard refreshes its buttons.
 */
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Properties;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm.Commands;
using System.Windows.Input;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
    public class WizardStartupPageViewModel : WizardPageViewModel
    {
        public ICommand CommandToggleBrowserSetup { get; }
        public ICommand CommandToggleMobileSetup { get; }

        /// <summary>
        /// Coming back to this page disables Next again, so a choice must be made each time.
        /// </summary>
        public override void OnMovedToThisPage()
        {
            IsMoveNextValid = false;
        }

        public WizardStartupPageViewModel()
        {
            IsMoveNextValid = false;
            ShowBackButton = false;
            CurrentStep = WizardStep.Welcome;
            DisplayName = Resources.InstrumentationWizardHeaderText;
            HyperLinkText = Resources.InstrumentingDevicesHyperlinkText;
            HyperLinkUrl = HelpKeywords.WizardInstrumentingDevicesInRanorexStudio;
            CommandToggleBrowserSetup = new DelegateCommand(ToggleBrowserSetup);
            CommandToggleMobileSetup = new DelegateCommand(ToggleMobileSetup);
        }

        private void ToggleBrowserSetup()
        {
            // The event argument true marks the browser choice, and false in ToggleMobileSetup
            // marks mobile.
            EventAggregator.GetEvent<InstrumentationSelectedEvent>().Publish(new InstrumentationSelectedEvent.InstrumentationSelectedEventArgs(true));
            IsMoveNextValid = true;
            EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
        }

        private void ToggleMobileSetup()
        {
            EventAggregator.GetEvent<InstrumentationSelectedEvent>().Publish(new InstrumentationSelectedEvent.InstrumentationSelectedEventArgs(false));
            IsMoveNextValid = true;
            EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Publish();
        }
    }
}
