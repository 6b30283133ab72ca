using System.Windows.Controls;
using Ranorex.Integrations.ADO.ViewModels;

namespace Ranorex.Integrations.ADO.Views;

public partial class WizardConfigureAdoConnectionView : UserControl
{
    internal WizardConfigureAdoConnectionView()
    {
        InitializeComponent();
    }

    private void PatBox_OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
    {
        if (DataContext is ConfigureAdoConnectionViewModel vm)
        {
            // The "Bearer " prefix is added on each keystroke, so the view model always holds the
            // prefixed form.
            vm.Pat = "Bearer " + ((PasswordBox)sender).Password;
        }
    }

    private void PasswordBox_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        if (sender is PasswordBox { DataContext: ConfigureAdoConnectionViewModel viewModel } passwordBox)
        {
            // Prefills the box from the stored token when the view model is attached; this raises
            // PasswordChanged, which adds the prefix, so the box is given the token without it.
            var pat = viewModel.Pat;
            passwordBox.Password = pat != null && pat.StartsWith("Bearer ", System.StringComparison.Ordinal)
                ? pat.Substring("Bearer ".Length)
                : pat;
        }
    }
}
