/*
 * Supplies fixed sample values for the dialog designer. It shows the Git configuration control and
 * the save-and-proceed caption, matching what the runtime view model produces for a Git
 * repository.
 */
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Controls.Git;
using Ranorex.Libs.SourceControl.ViewModels.Git;
using Ranorex.Libs.SourceControl.Resources;

namespace Ranorex.Libs.SourceControl.ViewModels
{
    public class SrcControlIntegrationVmDesignTime : ISrcControlIntegrationVm
    {
        /// <summary>
        /// Built when each instance is created, with an empty Git configuration view model.
        /// </summary>
        public System.Windows.Controls.UserControl ConfigurationControl { get; set; } = new GitConfigurationControl(new GitConfigurationVm());
        public string CloseButtonText { get; } = SourceControlDialogResources.SaveAndProceedText;
    }
}
