/*
 * Design-time export page shown in the middle of an operation, with a design-time progress view
 * and the selected-suites option checked instead of the all-suites option.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using Views.Progress;

    internal sealed class WizardExportDesignTimeViewModel : WizardExportViewModel
    {
        public WizardExportDesignTimeViewModel()
        {
            this.Status                  = TestRailOperationStatus.Operating;
            this.ProgressViewModel       = new ProgressViewModelDesignTime();
            this.AllTestSuitesIsChecked  = false;
            this.SelectedTestSuitesIsChecked  = true;
        }
    }
}
