using Ranorex.Common.Validation;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.SourceControl.ViewModels;
using System.Windows;

namespace Ranorex.Libs.SourceControl.Controls
{
    /// <summary>
    /// Interaction logic for SourceControlDialog.xaml
    /// </summary>
    internal partial class SourceControlDialog : Window
    {
        /// <summary>
        /// Set only by the view-model constructor; the parameterless constructor leaves it null.
        /// </summary>
        private readonly ISrcControlIntegrationVm srcControlIntegrationVm;
        /// <summary>
        /// Constructor for WPF
        /// </summary>
        public SourceControlDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Standard constructor for the SourceControlDialog
        /// </summary>
        public SourceControlDialog(ISrcControlIntegrationVm srcControlIntegrationVm)
            : this()
        {
            // Runs after the chained parameterless constructor, so the window's elements already
            // exist when the view model is stored.
            this.srcControlIntegrationVm = srcControlIntegrationVm.CheckNotNull(nameof(srcControlIntegrationVm));

            // The XAML binds ConfigurationControl and CloseButtonText, so both are read from this
            // view model.
            DataContext = this.srcControlIntegrationVm;
        }
        /// <summary>
        /// Click handler for the "Finish" button: This closes the dialog
        /// </summary>
        private void FinishButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OpenUserGuide_OnClick(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.MagicMerger);
        }
    }
}
