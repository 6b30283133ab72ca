/*
 * Design-time wizard data whose only entry in Pages is a connection page. That page is set as the
 * current page, and the busy indicator is hidden.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using System.Collections.ObjectModel;
    using System.Linq;

    internal sealed class AuthenticationDesignTimeViewModel : SynchronizationWizardViewModel
    {
        public AuthenticationDesignTimeViewModel()
        {
            this.Pages                    = new ObservableCollection<WizardBaseViewModel> {new ConnectionDesignTimeViewModel()};
            this.CurrentPage              = this.Pages.FirstOrDefault();
            this.ActivityIndicatorIsVisible = false;
        }
    }
}
