using System;
using System.Windows;
using Ranorex.Controls.SourceControl.ViewModels;

namespace Ranorex.Controls.SourceControl.Views
{
    /// <summary>
    /// Interaction logic for SourceControlWizardMainWindow.xaml
    /// </summary>
    public partial class SourceControlWizardMainWindow : Window
    {
        /// <summary>
        /// the constructor. Connects SourceControlWizardMainWindow with its data context.
        /// </summary>
        /// <param name="vm">the view model, which acts as data context for SourceControlWizardMainWindow</param>
        public SourceControlWizardMainWindow(SourceControlWizardMainWindowViewModel vm)
        {
            InitializeComponent();

            // Closing through the view model sets DialogResult, which WPF accepts only while the
            // window is shown with ShowDialog.
            vm.RequestClose += OnViewModelRequestClose;
            DataContext = vm;
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
