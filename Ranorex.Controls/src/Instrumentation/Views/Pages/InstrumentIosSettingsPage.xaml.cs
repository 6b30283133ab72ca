/*
 * Code-behind of the iOS instrumentation settings page; on each password change it copies the
 * password box's text into Password when the data context is that view model.
 */
using System.Windows;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class InstrumentIosSettingsPage
    {
        public InstrumentIosSettingsPage()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is InstrumentIosSettingsPageViewModel viewModel)
            {
                viewModel.Password = passwordBox.Password;
            }
        }
    }
}
