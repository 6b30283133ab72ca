/*
 * Hosts the wizard. The window subscribes to the view model's RequestClose before setting it as
 * DataContext, and closes itself when the view model raises that event.
 */
using System;
using System.Windows;
using Ranorex.Controls.Instrumentation.ViewModels;

namespace Ranorex.Controls.Instrumentation.Views
{
    public partial class WizardMainWindow
    {
        public WizardMainWindow(WizardMainWindowViewModel vm)
        {
            InitializeComponent();
            vm.RequestClose += OnViewModelRequestClose;
            DataContext = vm;
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
