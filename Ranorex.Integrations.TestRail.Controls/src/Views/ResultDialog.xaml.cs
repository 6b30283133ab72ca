/*
 * Dialog window showing a result view model; it closes either when Escape is pressed or when the
 * view model raises RequestClose.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Validation;

namespace Ranorex.Integrations.TestRail.Controls.Views
{
    internal partial class ResultDialog
    {
        public ResultDialog(ResultDialogViewModel viewModel)
        {
            InitializeComponent();

            viewModel.CheckNotNull(nameof(viewModel));

            DataContext = viewModel;
            viewModel.RequestClose += OnViewModelRequestClose;
            // PreviewKeyDown tunnels from the window down, so Escape is seen here before a focused
            // child control can handle it.
            PreviewKeyDown += HandleEscPressed;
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
            Close();
        }
    }
}
