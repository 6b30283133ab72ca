/*
 * Modal dialog for a configuration view model. The view model's RequestClose ends it with a true
 * dialog result, while Escape closes it without one, so callers of ShowDialog can tell confirming
 * from cancelling.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ranorex.Integrations.TestRail.Controls.ViewModels.TestRun;

namespace Ranorex.Integrations.TestRail.Controls.Views.TestRun
{
    /// <summary>
    /// Interaction logic for ConfigurationDialog.xaml.
    /// </summary>
    internal partial class ConfigurationDialog
    {
        internal ConfigurationDialog(IConfigurationDialogViewModel vm)
        {
            InitializeComponent();

            vm.RequestClose += OnViewModelRequestClose;
            PreviewKeyDown += HandleEscPressed;
            
            DataContext = vm;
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
            // This also closes the window when it was opened with ShowDialog.
            DialogResult = true;
        }
    }
}
