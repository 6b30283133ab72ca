/*
 * View model contract for the integration dialog: replaceable configuration control and
 * close-button text.
 */
using System.Windows.Controls;

namespace Ranorex.Libs.SourceControl.ViewModels
{
    public interface ISrcControlIntegrationVm
    {
        UserControl ConfigurationControl { get; set; }

        string CloseButtonText { get; }
    }
}
