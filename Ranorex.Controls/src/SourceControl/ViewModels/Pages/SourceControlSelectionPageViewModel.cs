using Ranorex.Controls.SourceControl.Enums;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.SourceControl.ViewModels.Pages
{
    /// <summary>
    /// ViewModel for SourceControlSelectionPage.
    /// </summary>
    public class SourceControlSelectionPageViewModel : Mvvm.ViewModel
    {
        private SourceControlSelection _selectedOption;

        /// <summary>
        /// The chosen source control option.
        /// </summary>
        public SourceControlSelection SelectedOption
        {
            get => _selectedOption;
            set
            {
                _selectedOption = value;
                OnPropertyChanged("SelectedOption");
            }
        }

        /// <summary>
        /// The help keyword of the link shown on this page.
        /// </summary>
        internal HelpKeyword HyperLinkUrl => HelpKeywords.SourceControlWizardHelp;
    }
}
