/*
 * Design-time wizard that opens on a welcome page, the single entry in Pages. The busy indicator
 * is hidden, and a design-time error overlay is attached as ParentErrorViewModel.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using System.Collections.ObjectModel;
    using System.Linq;

    internal sealed class WizardDesignTimeViewModel : SynchronizationWizardViewModel
    {
        public WizardDesignTimeViewModel()
        {
            this.Pages                      = new ObservableCollection<WizardBaseViewModel> {new WizardWelcomeViewModel()};
            this.CurrentPage                = this.Pages.FirstOrDefault();
            this.ActivityIndicatorIsVisible = false;
            this.ParentErrorViewModel       = new ErrorDesignTimeViewModel();
        }
    }
}
