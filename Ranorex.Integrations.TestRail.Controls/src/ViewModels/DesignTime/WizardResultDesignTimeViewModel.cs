/*
 * Design-time result page that passes true to its base constructor and gives import and export
 * each their own sample result panel.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    internal sealed class WizardResultDesignTimeViewModel : WizardResultViewModel
    {
        public WizardResultDesignTimeViewModel() : base(true)
        {
            this.Import = new ResultControlDesignTimeViewModel();
            this.Export = new ResultControlDesignTimeViewModel();
        }
    }
}
