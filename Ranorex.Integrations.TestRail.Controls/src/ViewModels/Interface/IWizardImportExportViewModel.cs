/*
 * Declares a memberless interface; implementing it adds no required properties or methods.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.Interface
{
    internal interface IWizardImportExportViewModel
    {
    }
}
