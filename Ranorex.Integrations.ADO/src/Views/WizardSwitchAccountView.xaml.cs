/*
 * Code-behind that turns a mouse click into a run of SwitchAccountViewModel's
 * SwitchAccountCommand.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Integrations.ADO.ViewModels;

namespace Ranorex.Integrations.ADO.Views;

public partial class WizardSwitchAccountView : UserControl
{
    internal WizardSwitchAccountView()
    {
        InitializeComponent();
    }

    private void SwitchAccount_Click(object sender, MouseButtonEventArgs e)
    {
        // Clicks are ignored unless the DataContext is a SwitchAccountViewModel and its command's
        // CanExecute allows it.
        if (DataContext is SwitchAccountViewModel vm)
        {
            if (vm.SwitchAccountCommand.CanExecute(null))
                vm.SwitchAccountCommand.Execute(null);
        }
    }
}
