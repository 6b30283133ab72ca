/*
 * Code-behind for a modal dialog bound to a ConfigureJiraConnectionViewModel and owned by the
 * given window; it closes on Escape or in its finish handler.
 */
using Ranorex.Integrations.Jira.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace Ranorex.Integrations.Jira.Views
{
    using KeyEventArgs = System.Windows.Input.KeyEventArgs;

    internal partial class ConfigureJiraConnectionView
    {
        public ConfigureJiraConnectionView(ConfigureJiraConnectionViewModel viewModel, Window owner)
        {
            InitializeComponent();
            DataContext = viewModel;
            Owner = owner;
            // PreviewKeyDown tunnels, so Escape reaches the window before a focused child control
            // can handle it.
            PreviewKeyDown += HandleEscPressed;
        }

        private void HandleEscPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void HandleFinish(object sender, EventArgs args)
        {
            Close();
        }
    }
}
