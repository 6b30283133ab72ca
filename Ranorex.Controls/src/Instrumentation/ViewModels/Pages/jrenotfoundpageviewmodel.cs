/*
 * A page for choosing a Java runtime folder when none was found. A folder picked through
 * BrowseJREPathCommand goes to TrySetJREPath. That method validates the folder and, on success,
 * publishes it to AndroidDeviceBridgePrequesites.JavaBasePath and enables Next.
 * SaveAndProceedCommand navigates to a fresh CheckJREInstalledPageViewModel, which repeats the
 * check.
 */
using Ranorex.Core.Utils.Help;
using Ranorex.Plugin.Mobile.Tools.Android.Instrumentation;
using Ranorex.Mvvm.Commands;
using System.Windows.Forms;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Instrumentation.Events;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
    public class JRENotFoundPageViewModel : WizardPageViewModel
    {
        public string JavaBasePath { get; set; }
        public bool IsFileFound { get; set; }

        public DelegateCommand BrowseJREPathCommand { get; }

        public DelegateCommand SaveAndProceedCommand { get; }

        /// <summary>
        /// A single dialog is reused, so it reopens at the last selected folder.
        /// </summary>
        private readonly FolderBrowserDialog browseJrePathDialog = new();

        public JRENotFoundPageViewModel()
        {
            IsMoveNextValid = false;
            ShowBackButton = false;
            CurrentStep = WizardStep.ConfigurationStepTwo;
            DisplayName = Resources.InstrumentMobileDeviceHeaderText;
            HyperLinkText = Resources.InstrumentAndroidDevicesHyperLinkText;
            HyperLinkUrl = HelpKeywords.InstrumentationWizardAndroidLatest;
            BrowseJREPathCommand = new DelegateCommand(BrowseJREPath);
            SaveAndProceedCommand = new DelegateCommand(SaveAndProceed);
        }

        /// <summary>
        /// JavaBasePath is updated even when validation fails, but the shared
        /// AndroidDeviceBridgePrequesites path changes only on success. When fileFound is false,
        /// validation is skipped and the page goes to the not-found state.
        /// </summary>
        public void TrySetJREPath(bool fileFound, string path)
        {
            JavaBasePath = path;
            if (fileFound &&
                AndroidDeviceBridgePrequesites.ValidateJreInstallation(JavaBasePath, out _))
            {
                IsMoveNextValid = true;
                IsFileFound = true;
                AndroidDeviceBridgePrequesites.JavaBasePath = JavaBasePath;
                NotifyJREPathChanged();
                return;
            }

            IsFileFound = false;
            IsMoveNextValid = false;
            NotifyJREPathChanged();
        }

        private void BrowseJREPath()
        {
            // Cancelling the dialog leaves the current path and state unchanged.
            if (browseJrePathDialog.ShowDialog() == DialogResult.OK)
            {
                var path = browseJrePathDialog.SelectedPath;
                TrySetJREPath(true, path);
            }
        }

        private void SaveAndProceed()
        {
            // Each call builds a new check page instance rather than reusing one.
            EventAggregator.GetEvent<Events.GoToPageEvent>().Publish(new GoToPageEvent.GoToPageEventArgs(new CheckJREInstalledPageViewModel(), true));
        }

        /// <summary>
        /// Publishing the step update lets the wizard re-read IsMoveNextValid after it changes.
        /// </summary>
        private void NotifyJREPathChanged()
        {
            OnPropertyChanged(nameof(IsFileFound));
            OnPropertyChanged(nameof(JavaBasePath));
            EventAggregator.GetEvent<Events.StepViewModelUpdatedEvent>().Publish();
        }
    }
}
