/*
 * Design-time import page shown in the middle of an operation, with a design-time progress view
 * and neither suite option checked.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DesignTime
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Synchronization;
    using Views.Progress;

    internal sealed class WizardImportDesignTimeViewModel : WizardImportViewModel
    {
        public WizardImportDesignTimeViewModel()
        {
            this.Status                  = TestRailOperationStatus.Operating;
            this.ProgressViewModel       = new ProgressViewModelDesignTime();
            this.AllTestSuitesIsChecked  = false;
            this.SelectedTestSuitesIsChecked  = false;
            // The language list offers the C# and VB project types. FirstOrDefault preselects C#
            // because it is listed first.
            this.Languages = new List<StudioProjectTypeViewModel>
            {
                new StudioProjectTypeViewModel(StudioProjectType.CSharp),
                new StudioProjectTypeViewModel(StudioProjectType.VB)
            };
            this.SelectedLanguage = this.Languages.FirstOrDefault();
        }
    }
}
