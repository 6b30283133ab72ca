using System.Windows;
using Ranorex.Integrations.TestRail.Controls.ViewModels.Connection;

namespace Ranorex.Integrations.TestRail.Controls.Views
{
    public partial class ConnectionLoginView
    {
        /// <summary>
        /// Layout and bindings live in the XAML; DataContext comes from the parent.
        /// </summary>
        public ConnectionLoginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box's password cannot be bound; it is handed to the view model as it changes.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is ConnectionLoginViewModel viewModel)
            {
                viewModel.Password = PasswordBox.SecurePassword;
            }
        }
    }
}
