/*
 * Design-time connect page whose login panel is filled with the sample values of
 * ConnectionLoginDesignTimeViewModel.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    internal sealed class ConnectionDesignTimeViewModel : WizardConnectViewModel
    {
        public ConnectionDesignTimeViewModel()
        {
            this.ConnectionViewModel = new ConnectionLoginDesignTimeViewModel();
        }
    }
}
