/*
 * Runs the TestRail dialogs for the IDE: the wizard, two synchronization entry points, the
 * test-run configuration and the sign-in. Both synchronization entry points go through
 * SynchronizeWithProgress, which gets credentials, shows a modeless progress dialog, syncs in both
 * directions and then closes that dialog. GetCredentials loads the saved sync data on each call
 * and falls back to ShowAuthenticationDialog, a window built in code around the connect page.
 * Failures are logged. StartSynchronizationProgress reports them in a result dialog, while
 * StartSynchronizationProgressWithoutResult reduces every outcome to a bool.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using NLog;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Controls.Resources;
using Ranorex.Integrations.TestRail.Controls.ViewModels;
using Ranorex.Integrations.TestRail.Controls.ViewModels.Connection;
using Ranorex.Integrations.TestRail.Controls.ViewModels.TestRun;
using Ranorex.Integrations.TestRail.Controls.Views;
using Ranorex.Integrations.TestRail.Controls.Views.Progress;
using Ranorex.Integrations.TestRail.Controls.Views.TestRun;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Controls
{
    /// <summary>
    /// Opens the integration's dialogs over the IDE's window. Synchronization and test-run configuration
    /// sign in with the credentials stored for the linked TestRail project; without them the sign-in
    /// dialog comes first.
    /// </summary>
    internal sealed class TestRailControls : ITestRailControls
    {
        /// <summary>
        /// Shared by all instances; records failed synchronizations.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Builds a synchronization object for given credentials; it is also handed to the wizard
        /// and to the sign-in view model.
        /// </summary>
        private readonly ISynchronizationLogicFactory syncLogicFactory;
        private readonly ICredentialsService credentialsService;
        private readonly ITestRailUrlHistory testRailUrlHistory;
        private readonly ITelemetry telemetry;
        /// <summary>
        /// Its TestRailProject.BaseUri selects which stored credentials to use.
        /// </summary>
        private readonly IDataStore<SyncData> dataStore;

        public TestRailControls(ISynchronizationLogicFactory syncLogicFactory, ICredentialsService credentialsService,
            ITestRailUrlHistory testRailUrlHistory, ITelemetry telemetry, IDataStore<SyncData> dataStore)
        {
            this.syncLogicFactory = syncLogicFactory.CheckNotNull(nameof(syncLogicFactory));
            this.credentialsService = credentialsService.CheckNotNull(nameof(credentialsService));
            this.testRailUrlHistory = testRailUrlHistory.CheckNotNull(nameof(testRailUrlHistory));
            this.telemetry = telemetry.CheckNotNull(nameof(telemetry));
            this.dataStore = dataStore.CheckNotNull(nameof(dataStore));
        }

        public void StartWizard(Window owner)
        {
            // Modal; the wizard handles its own sign-in, and nothing comes back from it.
            var dialog = new SynchronizationWizardDialog(syncLogicFactory, credentialsService, testRailUrlHistory, telemetry) { Owner = owner };
            dialog.ShowDialog();
        }

        public async Task StartSynchronizationProgress(Window owner)
        {
            WizardResultViewModel result;
            try
            {
                // Null means the user did not sign in, and then no result dialog appears.
                var results = await SynchronizeWithProgress(owner);
                if (results == null)
                {
                    return;
                }

                result = new WizardResultViewModel(ResultMode.Sync, results, telemetry);
            }
            catch (Exception ex)
            {
                // Errors from sign-in or synchronization are logged and shown in the result dialog
                // instead of reaching the caller.
                logger.Error(ex, "TestRail synchronization failed");
                result = new WizardResultViewModel(ex);
            }

            // Shown modally after the progress dialog has closed, for success and failure alike.
            new ResultDialog(new ResultDialogViewModel(result)) { Owner = owner }.ShowDialog();
        }

        public async Task<bool> StartSynchronizationProgressWithoutResult(Window owner)
        {
            try
            {
                // True only for a finished synchronization. A cancelled sign-in and a logged
                // failure both give false.
                return await SynchronizeWithProgress(owner) != null;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "TestRail synchronization failed");
                return false;
            }
        }

        public TestRunParameters ShowTestRunConfigDialog(Window owner)
        {
            var credentials = GetCredentials(owner);
            // Closing the sign-in dialog without connecting ends here, with no configuration
            // dialog.
            if (credentials == null)
            {
                return null;
            }

            var viewModel = new ConfigurationDialogViewModel(syncLogicFactory.CreateSynchronization(credentials), credentials);
            var dialog = new ConfigurationDialog(viewModel) { Owner = owner };
            // Parameters come back only when the dialog is accepted; otherwise the result is null.
            return dialog.ShowDialog() == true ? viewModel.TestRunParams : null;
        }

        public void StartAuthenticationDialog(Window owner)
        {
            // The credentials it returns are discarded here.
            ShowAuthenticationDialog(owner);
        }

        /// <summary>
        /// Both directions, with the progress dialog open while it runs; null when the user does not sign in.
        /// </summary>
        private async Task<Core.Synchronization.Results.SyncResults> SynchronizeWithProgress(Window owner)
        {
            var credentials = GetCredentials(owner);
            if (credentials == null)
            {
                return null;
            }

            // Root progress task, titled with the export text, that the progress dialog displays.
            var progress = IntervalProgress<string>.CreateRootTask(new Name(ProgressLocalization.RootTaskExport));
            var progressDialog = new ProgressDialog(new ProgressViewModel(progress)) { Owner = owner };
            // Show, not ShowDialog: the call returns at once, so the synchronization below runs
            // while the dialog reports progress.
            progressDialog.Show();
            try
            {
                // A fresh synchronization object is created for these credentials on each run.
                return await syncLogicFactory.CreateSynchronization(credentials).SyncBothDirectionsAsync(progress);
            }
            finally
            {
                // Runs on success and on an exception, which still propagates to the caller.
                progressDialog.Close();
            }
        }

        private Credentials GetCredentials(Window owner)
        {
            // No saved data, no project, or a project without BaseUri all skip the stored lookup.
            var project = dataStore.Load()?.TestRailProject;
            if (project?.BaseUri != null)
            {
                var stored = credentialsService.GetStoredCredentials(project.BaseUri.ToString());
                if (stored.HasValue)
                {
                    // A new object whose Target is the project URI; only the user name and
                    // password come from the stored entry.
                    return new Credentials
                    {
                        Target = project.BaseUri.ToString(),
                        Username = stored.Value.Username,
                        Password = stored.Value.Password
                    };
                }
            }

            var signedIn = ShowAuthenticationDialog(owner);
            // An empty Opt from the sign-in dialog becomes null.
            return signedIn.HasValue ? signedIn.Value : null;
        }

        /// <summary>
        /// The connection page alone in a window, with the login view for its form; it closes once connected.
        /// </summary>
        private Opt<Credentials> ShowAuthenticationDialog(Window owner)
        {
            var viewModel = new AuthenticationViewModel(syncLogicFactory, credentialsService, testRailUrlHistory);
            var closeButton = new System.Windows.Controls.Button
            {
                Content = TestRailWizardResources.MoveNextResultButtonContent,
                Command = viewModel.CloseCommand,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(10)
            };
            // Docked to the bottom before it is added; the page view added last fills the rest of
            // the panel.
            DockPanel.SetDock(closeButton, Dock.Bottom);
            var panel = new DockPanel();
            panel.Children.Add(closeButton);
            panel.Children.Add(new WizardConnectPageView { DataContext = viewModel.CurrentPage });

            var window = new Window
            {
                Owner = owner,
                Title = TestRailWizardResources.TestRailWizardTitle,
                Width = 500,
                SizeToContent = SizeToContent.Height,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = panel
            };
            // Implicit template for this window: any ConnectionLoginViewModel on the connect page
            // renders as ConnectionLoginView.
            window.Resources.Add(new DataTemplateKey(typeof(ConnectionLoginViewModel)),
                new DataTemplate(typeof(ConnectionLoginViewModel)) { VisualTree = new FrameworkElementFactory(typeof(ConnectionLoginView)) });
            // Setting DialogResult on the modal window closes it and makes ShowDialog return true.
            viewModel.RequestClose += (sender, args) => window.DialogResult = true;

            // Credentials are read from the current page only on true. Closing the window any
            // other way gives None.
            return window.ShowDialog() == true ? viewModel.GetCredentialsFromCurrentPage() : Opt<Credentials>.None;
        }
    }
}
