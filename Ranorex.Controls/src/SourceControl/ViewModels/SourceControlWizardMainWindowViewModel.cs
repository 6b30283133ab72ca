using Ranorex.Controls.SourceControl.ViewModels.Pages;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using System;

namespace Ranorex.Controls.SourceControl.ViewModels
{
    /// <summary>
    /// MainWindow ViewModel class which stores the page reference.
    /// </summary>
    public class SourceControlWizardMainWindowViewModel : ViewModel
    {
        public event EventHandler RequestClose;
        private SourceControlSelectionPageViewModel _currentPage;

        public DelegateCommand OpenUserGuideCommand { get; }
        /// <summary>
        /// Command to open a link in a browser.
        /// </summary>
        public DelegateCommand OpenHyperLinkCommand { get; }

        /// <summary>
        /// Command to move to the next page.
        /// </summary>
        public DelegateCommand MoveNextCommand { get; }

        /// <summary>
        /// Gets the current page.
        /// </summary>
        public SourceControlSelectionPageViewModel CurrentPage
        {
            get => _currentPage;
            protected set
            {
                if (value == _currentPage) return;
                _currentPage = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Creates a SourceControlWizardMainWindowViewModel instance.
        /// </summary>
        public SourceControlWizardMainWindowViewModel()
        {
            OpenUserGuideCommand = new DelegateCommand(() =>
            {
                HelpService.ShowOnlineHelp(HelpKeywords.SourceControlWizardHelp);
            });

            OpenHyperLinkCommand = new DelegateCommand(OpenHyperLink);
            MoveNextCommand = new DelegateCommand(MoveToNextPage);

            CreateWizardSteps();
        }

        private void CreateWizardSteps()
        {
            var page1 = new SourceControlSelectionPageViewModel();
            CurrentPage = page1;
        }

        private void OpenHyperLink()
        {
            HelpService.ShowOnlineHelp(CurrentPage.HyperLinkUrl);
        }

        private void MoveToNextPage()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
