/*
 * Drives the wizard's navigation over an ordered list of pages keyed by each page's type name.
 * CurrentPageIndex is found by looking up the current page's key. The next and back commands walk
 * that list, but hand control to a page's own hook when one is set. GoToPageEvent inserts or
 * replaces a page after the current one and jumps to it. Other events rebuild the list for browser
 * or mobile setup or refresh the navigation flags. Progress is derived from the current page's
 * step.
 */
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Helpers;
using Ranorex.Core.Utils.Help;
using Ranorex.Core.Reporting;
using NLog;

namespace Ranorex.Controls.Instrumentation.ViewModels
{
	public partial class WizardMainWindowViewModel : ViewModel
	{        
        #region Public Properties

        public WizardSetupType SetupType { get; private set; }
        public bool CanMoveToNextPage => CurrentPage != null && CurrentPage.IsMoveNextValid;
        /// <summary>
        /// Index 0 is the first page, so moving back is never offered there.
        /// </summary>
        public bool CanMoveToPreviousPage => CurrentPageIndex > 0 && CurrentPage.IsMoveBackValid;

        #endregion

        #region Private members
        /// <summary>
        /// Kept so that rebuilding the step list reuses the same startup page instance and its
        /// state.
        /// </summary>
        private WizardStartupPageViewModel _startupPage = null;
        private WizardPageViewModel _mobileInitialPage = null;
        #endregion

        #region Private helper methods

        private void EnsureStartupPage()
        {
            if (_startupPage == null)
            {
                _startupPage = new WizardStartupPageViewModel();
            }
        }

        /// <summary>
        /// Rebuilds the browser flow from scratch: the startup page followed by the two browser
        /// pages, with the startup page current.
        /// </summary>
        private void CreateWizardStepsBrowser()
        {
            Pages.Clear();

            EnsureStartupPage();
            AddPage(_startupPage);
            
            AddPage(new InstrumentBrowserInitialPageViewModel());
            AddPage(new InstrumentBrowserFinalPageViewModel());
            CurrentPage = _startupPage;
        }

        private void AddPage(WizardPageViewModel viewModel)
        {
            // No duplicate check here; a second page of the same class would be appended, and key
            // lookups would find only the first one.
            string identifier = GetPageIdentifier(viewModel);
            Pages.Add(new KeyValuePair<string, WizardPageViewModel>(identifier, viewModel));
        }

        private void SetNextPage(WizardPageViewModel viewModel, bool deleteCurrent)
        {
            string identifier = GetPageIdentifier(viewModel);
            KeyValuePair<string, WizardPageViewModel> item = new KeyValuePair<string, WizardPageViewModel>(identifier, viewModel);
            // When no key matches, FirstOrDefault returns a default pair whose Value is null,
            // which selects the insert branch.
            KeyValuePair<string, WizardPageViewModel> existingItem = Pages.FirstOrDefault(x => x.Key == identifier);

            if (existingItem.Value != null)
            {               
                int existingIndex = Pages.IndexOf(existingItem);
                // A page of the same class is replaced in place, keeping its old position even if
                // that is not right after the current page.
                Pages[existingIndex] = item;
            }
            else
            {
                // Example: pages [A, B, C] with B current (index 1) and new page D give [A, B, D,
                // C]. With no current page the index is -1 and D goes first.
                Pages.Insert(CurrentPageIndex + 1, item);
            }

            // Runs after the insert while CurrentPage is still the old page, so it removes that
            // page. Example: [A, B, D, C] becomes [A, D, C].
            if (deleteCurrent)
                Pages.RemoveAt(CurrentPageIndex);
        }

        #endregion

        #region Commands

        public DelegateCommand OpenUserGuideCommand { get; }
        public DelegateCommand OpenHyperLinkCommand { get; }

        private void OpenHyperLink()
        {
            CurrentPage.OpenHyperlink();
        }
        public event EventHandler RequestClose;
        public DelegateCommand MovePreviousCommand { get; set; }
        public DelegateCommand MoveNextCommand { get; set; }
        #endregion

        #region ViewModel Interface

        public WizardPageViewModel CurrentPage
        {
            get
            {
                return _currentPage;
            }
            protected set
            {
                // Skipping an unchanged page avoids repeated notifications. Progress is notified
                // too because it is computed from the current page.
                if (value == _currentPage)
                    return;
                _currentPage = value;
                OnPropertyChanged("CurrentPage");
                OnPropertyChanged("Progress");
            }
        }

        public ObservableCollection<KeyValuePair<string, WizardPageViewModel>> Pages { get; protected set; } = new ObservableCollection<KeyValuePair<string, WizardPageViewModel>>();

        public int CurrentPageIndex
        {
            get
            {
                if (CurrentPage != null)
                {
                    string identifier = GetPageIdentifier(CurrentPage);
                    // A missing key yields the default pair, and IndexOf then returns -1.
                    KeyValuePair<string, WizardPageViewModel> item = Pages.FirstOrDefault(x => x.Key == identifier);
                    return Pages.IndexOf(item);
                }

                return -1;
            }
        }

        private static string GetPageIdentifier(WizardPageViewModel viewModel)
        {
            // Using the class name as the key means the list holds one slot per page class, not
            // per instance.
            return viewModel.GetType().Name;
        }

        private void MoveToPreviousPage()
        {
            // When a page supplies its own back hook, the wizard does nothing else and the page
            // decides what happens.
            if (CurrentPage.BeforeMoveBackCommand != null)
            {
                CurrentPage.BeforeMoveBackCommand( );
            }
            else if (this.CanMoveToPreviousPage)
            {
                WizardPageViewModel oldPage = CurrentPage;
                CurrentPage = Pages[CurrentPageIndex - 1].Value;
                // The new page is told it was entered before the old page is told it was left.
                CurrentPage.OnMovedToThisPage();
                oldPage.OnMovedToPreviousPage();
                OnPropertyChanged("CanMoveToPreviousPage");
                OnPropertyChanged("CanMoveToNextPage");

                this.MovePreviousCommand.RaiseCanExecuteChanged();
                this.MoveNextCommand.RaiseCanExecuteChanged();
            }
        }

        private void MoveToNextPage()
        {
            if (CurrentPage.BeforeMoveToNextPageCommand != null)
            {
                CurrentPage.BeforeMoveToNextPageCommand( );
            }
            else if (CurrentPage.IsLastPage)
            {
                RequestClose?.Invoke(this, EventArgs.Empty);
            }
            else if (CanMoveToNextPage)
            {
                this.MovePreviousCommand.RaiseCanExecuteChanged();
                // Guards against moving past the end; the flags and commands are still refreshed.
                if (CurrentPageIndex < Pages.Count - 1)
                {
                    CurrentPage = Pages[CurrentPageIndex + 1].Value;
                    CurrentPage.OnMovedToThisPage();
                }
                OnPropertyChanged("CanMoveToPreviousPage");
                OnPropertyChanged("CanMoveToNextPage");

                this.MovePreviousCommand.RaiseCanExecuteChanged();
                this.MoveNextCommand.RaiseCanExecuteChanged();

            }
        }

        private void MoveToPage(WizardPageViewModel wizardPage, bool deleteCurrentPage)
        {
            // The list is updated before CurrentPage changes, because SetNextPage positions the
            // page relative to the page being left.
            SetNextPage(wizardPage, deleteCurrentPage);
            CurrentPage = wizardPage;
            CurrentPage.OnMovedToThisPage();
            OnPropertyChanged("CanMoveToPreviousPage");
            OnPropertyChanged("CanMoveToNextPage");
        }

        public int Progress
        {
            get
            {
                int progress = 0;
                if (CurrentPage != null)
                {
                    // Example: a step with underlying value 0 gives progress 1, and no current
                    // page gives 0.
                    progress = (int) (CurrentPage.CurrentStep + 1);
                }
                return progress;
            }
        }

        public IEnumerable<WizardStep> Steps
        {
            get
            {
                // Enum.GetValues returns the values ordered by their underlying numbers.
                return Enum.GetValues(typeof (WizardStep)).OfType<WizardStep>( );
            }
        }

        #endregion


        private bool In<T>(T item, params T[] list)
        {
            return list.Contains(item);
        }

        internal WizardMainWindowViewModel(ILogger logger, CommonOptions options)
        {
            OpenUserGuideCommand = new DelegateCommand(() => HelpService.ShowOnlineHelp(HelpKeywords.WizardCreateMobileTests));
            OpenHyperLinkCommand = new DelegateCommand(OpenHyperLink);
            MovePreviousCommand = new DelegateCommand(MoveToPreviousPage);
            MoveNextCommand = new DelegateCommand(MoveToNextPage);

            SetupStartupPageFromOptions(options);
            // Choosing browser instrumentation builds the browser flow; any other choice builds
            // the mobile flow for UI Automation.
            EventAggregator.GetEvent<InstrumentationSelectedEvent>().Subscribe((t) =>
            {
                if (t.BrowserInstrumentation)
                {
                   CreateWizardStepsBrowser();
                }
                else
                {
                    CreateWizardStepsMobile(CommonOptions.Technologies.UIAutomation);
                }
            }
            );

            EventAggregator.GetEvent<PlatformSelectedEvent>().Subscribe((t) =>
            {
                switch (t.Platform)
                {
                    case RemotePlatform.Android:
                        CreateWizardStepsMobile(CommonOptions.Technologies.Android);
                        break;
                    case RemotePlatform.Ios:
                        CreateWizardStepsMobile(CommonOptions.Technologies.Ios);
                        break;
                    // Platforms other than Android and iOS leave the steps unchanged.
                    default:
                        break;
                }
            }
            );

            // Only the property notifications are raised here; the commands'
            // RaiseCanExecuteChanged is not called.
            EventAggregator.GetEvent<StepViewModelUpdatedEvent>().Subscribe( () =>
            {
                OnPropertyChanged("CanMoveToNextPage");
                OnPropertyChanged("CanMoveToPreviousPage");
            }
            );

            EventAggregator.GetEvent<GoToPageEvent>().Subscribe((t) =>
            {
                // Lets any page jump the wizard to a given page, optionally dropping the page it
                // leaves.
                MoveToPage(t.Page, t.DeletCurrentPage);
            });
        }
        #region Private members

        private WizardPageViewModel _currentPage;

        #endregion
    }
}
