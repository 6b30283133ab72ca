/*
 * Window hosting the synchronization wizard: it builds the wizard view model from the injected
 * services and uses it as the data context. When the view model requests closing, the dialog ends
 * with a true result. Escape closes the window directly instead.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Credential;
using Ranorex.Integrations.TestRail.Controls.ViewModels;
using Ranorex.Integrations.TestRail.Core.Synchronization;

namespace Ranorex.Integrations.TestRail.Controls.Views
{
    internal partial class SynchronizationWizardDialog
    {
        private readonly SynchronizationWizardViewModel synchronizationWizardViewModel;

        public SynchronizationWizardDialog(ISynchronizationLogicFactory syncLogicFactory,
                                           ICredentialsService credentialsProvider,
                                           ITestRailUrlHistory testRailUrlHistory,
                                           ITelemetry telemetry)
        {
            InitializeComponent();
            synchronizationWizardViewModel =
                new SynchronizationWizardViewModel(syncLogicFactory, credentialsProvider, testRailUrlHistory, telemetry);
            synchronizationWizardViewModel.RequestClose += OnViewModelRequestClose;
            // PreviewKeyDown tunnels, so Escape reaches the window before a focused child control
            // can consume it.
            PreviewKeyDown += HandleEscPressed;
            DataContext = synchronizationWizardViewModel;
        }

        void HandleEscPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true. Closing with Escape leaves DialogResult unset, so ShowDialog returns
            // false.
            DialogResult = true;
        }
    }
}
