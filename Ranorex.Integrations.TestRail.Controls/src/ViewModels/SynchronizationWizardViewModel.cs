/*
 * Drives a synchronization wizard. It owns an ordered list of page view models, tracks the current
 * page, and offers next, previous and cancel commands whose availability comes from the current
 * page's IsMoveNextValid and IsMoveBackValid. It listens to every page's PropertyChanged, so
 * changes on a page re-query the commands and copy page errors into a shared error overlay. Moving
 * forward awaits the current page's work before advancing, and on the last page raises
 * RequestClose unless the overlay holds an error.
 */
using Ranorex.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ranorex.Common.Extensions;
using Ranorex.Mvvm.Commands;
using System;
using Ranorex.Integrations.TestRail.Controls.Helper;
using Ranorex.Common.Validation;
using Ranorex.Common;
using System.Windows;
using System.Threading.Tasks;
using Ranorex.Contracts.Credential;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Ux;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Core.Telemetry;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal class SynchronizationWizardViewModel : ViewModel, IWizardPageSource
    {
        /// <summary>
        /// These four services are only passed on to the pages built in CreatePages.
        /// </summary>
        private readonly ITelemetry telemetry;
        private readonly ITestRailUrlHistory testRailUrlHistory;
        private readonly ISynchronizationLogicFactory syncLogicFactory;
        private readonly ICredentialsService credentialsProvider;
        private DelegateCommand cancelCommand;
        private WizardBaseViewModel currentPage;
        private bool activityIndicatorIsVisible;
        private string moveNextButtonContent;
        private ErrorViewModel parentErrorViewModel;

        internal Credentials Credentials { get; set; }

        public SynchronizationWizardViewModel(ISynchronizationLogicFactory syncLogicFactory, ICredentialsService credentialsProvider, ITestRailUrlHistory testRailUrlHistory, ITelemetry telemetry)
        {
            this.testRailUrlHistory = testRailUrlHistory.CheckNotNull(nameof(testRailUrlHistory));
            this.syncLogicFactory = syncLogicFactory.CheckNotNull(nameof(syncLogicFactory));
            this.credentialsProvider = credentialsProvider.CheckNotNull(nameof(credentialsProvider));
            this.telemetry = telemetry.CheckNotNull(nameof(telemetry));
            MoveNextButtonContent = Ranorex.Integrations.TestRail.Controls.Resources.TestRailWizardResources.MoveNextButtonContent;
            // The overlay must exist before any page raises an ErrorViewModel change, because
            // OnPagePropertyChanged writes into it.
            ParentErrorViewModel = new ErrorViewModel(false);

            // Pages are built before CurrentPage is set, because the setter marks the page current
            // and raises Progress, which reads CurrentPage.Step.
            CreatePages();
            CurrentPage = Pages[0];
            MovePreviousCommand = new DelegateCommand(MoveToPreviousPage, () => CanMoveToPreviousPage);
            MoveNextCommand = new AsyncDelegateCommand(MoveToNextPage, () => CanMoveToNextPage);
            // Closing the overlay either closes the wizard or only clears the error, as
            // HandleCloseOverlayCommand decides.
            ParentErrorViewModel.CloseErrorOverlayCommand = new DelegateCommand(HandleCloseOverlayCommand);

        }

        protected SynchronizationWizardViewModel()
        {
        }

        public event EventHandler RequestClose;

        /// <summary>
        /// The cancel command is created on first access and reused after that.
        /// </summary>
        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new DelegateCommand(CancelWizard));

        public DelegateCommand MovePreviousCommand { get; }

        public string MovePreviousButtonContent => Ranorex.Integrations.TestRail.Controls.Resources.TestRailWizardResources.MovePreviousButtonContent;

        public AsyncDelegateCommand MoveNextCommand { get; }

        public string MoveNextButtonContent
        {
            get => moveNextButtonContent;
            set
            {
                moveNextButtonContent = value;
                OnPropertyChanged(nameof(MoveNextButtonContent));
            }
        }

        /// <summary>
        /// Lists every WizardStep value in declaration order, no matter which pages exist at the
        /// moment.
        /// </summary>
        public IEnumerable<WizardStep> Steps => Enum.GetValues(typeof(WizardStep)).OfType<WizardStep>();

        public ObservableCollection<WizardBaseViewModel> Pages { get; protected set; }

        public WizardBaseViewModel CurrentPage
        {
            get => currentPage;
            protected set
            {
                // Assigning the same page again changes nothing and raises no notifications.
                if (value == currentPage)
                {
                    return;
                }

                // The old page is unflagged before the new one is flagged, so after the swap only
                // the new page has IsCurrentPage set.
                if (currentPage != null)
                {
                    currentPage.IsCurrentPage = false;
                }

                currentPage = value;

                if (currentPage != null)
                {
                    currentPage.IsCurrentPage = true;
                }

                SetMoveNextButtonContent(value);

                OnPropertyChanged(nameof(CurrentPage));
                // IsOnLastPage and Progress are computed from CurrentPage, so they are raised
                // together with it.
                OnPropertyChanged(nameof(IsOnLastPage));
                OnPropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// Import, export and result pages each get their own next-button label; every other page
        /// type gets the default label.
        /// </summary>
        private void SetMoveNextButtonContent(WizardBaseViewModel value)
        {
            if (value is WizardImportViewModel)
            {
                MoveNextButtonContent = Ranorex.Integrations.TestRail.Controls.Resources.TestRailWizardResources.MoveNextImportButtonContent;
            }
            else if (value is WizardExportViewModel)
            {
                MoveNextButtonContent = Ranorex.Integrations.TestRail.Controls.Resources.TestRailWizardResources.MoveNextExportButtonContent;
            }
            else if (value is WizardResultViewModel)
            {
                MoveNextButtonContent = Ranorex.Integrations.TestRail.Controls.Resources.TestRailWizardResources.MoveNextResultButtonContent;
            }
            else
            {
                MoveNextButtonContent = Ranorex.Integrations.TestRail.Controls.Resources.TestRailWizardResources.MoveNextButtonContent;
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                if (CurrentPage != null)
                {
                    // Returns -1 when the current page is no longer in Pages, for example after
                    // RemovePages took it out.
                    return Pages.IndexOf(CurrentPage);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// With three pages, index 2 gives true; with an empty Pages, the -1 index also equals
        /// Count - 1.
        /// </summary>
        public bool IsOnLastPage => CurrentPageIndex == Pages.Count - 1;

        public bool ActivityIndicatorIsVisible
        {
            get => activityIndicatorIsVisible;
            set => SetProperty(ref activityIndicatorIsVisible, value);
        }

        public ErrorViewModel ParentErrorViewModel
        {
            get => parentErrorViewModel;
            set => SetProperty(ref parentErrorViewModel, value);
        }

        public int Progress
        {
            get
            {
                // Each step maps to a fixed percentage 20 apart. CurrentPage must be set before
                // this is read, and a step outside the listed values throws
                // InvalidOperationException.
                switch (CurrentPage.Step)
                {
                    case WizardStep.Welcome:
                        return 20;
                    case WizardStep.Connection:
                        return 40;
                    case WizardStep.DataRefernece:
                        return 60;
                    case WizardStep.Synchronization:
                        return 80;
                    case WizardStep.Result:
                        return 100;
                    default:
                        throw new InvalidOperationException(Ranorex.Integrations.TestRail.Core.Resources.ExceptionLocalization.InvalidWizardStep);
                }
            }
        }

        public void CancelWizard()
        {
            OnRequestClose();
        }

        /// <summary>
        /// When the error says the parent should close, dismissing it closes the whole wizard
        /// through RequestClose; otherwise only the error is resolved and the wizard stays on its
        /// page.
        /// </summary>
        public void HandleCloseOverlayCommand()
        {
            if (ParentErrorViewModel.ShouldCloseParent)
            {
                CancelWizard();
            }
            else
            {
                ParentErrorViewModel.ResolveError();
            }
        }


        /// <summary>
        /// Back needs an index above zero, so the first page, and a page missing from Pages (index
        /// -1), can never go back, even when the page itself allows it.
        /// </summary>
        private bool CanMoveToPreviousPage => 0 < CurrentPageIndex && CurrentPage.IsMoveBackValid;

        private bool CanMoveToNextPage => CurrentPage != null && CurrentPage.IsMoveNextValid;

        /// <summary>
        /// New pages are appended after the existing ones, so their position in the navigation
        /// order follows the order in the array.
        /// </summary>
        void IWizardPageSource.AddPages(params WizardBaseViewModel[] pages)
        {
            Pages.AddRange(pages);
            Pages.ForAll(p => p.PropertyChanged += this.OnPagePropertyChanged);
        }

        void IWizardPageSource.RemovePages<TWizardPage>()
        {
            // Handlers are detached before removal, so removed pages no longer trigger command
            // updates. The `is` test also matches subclasses of TWizardPage.
            Pages.Where(p => p is TWizardPage).ForAll(p => p.PropertyChanged -= OnPagePropertyChanged);
            ObservableCollectionHelper.Remove(Pages, p => p is TWizardPage);
        }

        private void CreatePages()
        {
            // Only these three pages exist at start; further pages are added through
            // IWizardPageSource.AddPages. The connection and data reference pages both receive
            // this wizard.
            Pages = new ObservableCollection<WizardBaseViewModel>
            {
                new WizardWelcomeViewModel(),
                new WizardConnectViewModel(syncLogicFactory, credentialsProvider, testRailUrlHistory, isWizard: true){ WizardViewModel = this },
                new WizardDataReferenceViewModel(this, syncLogicFactory, telemetry)
            };

            Pages.ForAll(p => p.PropertyChanged += this.OnPagePropertyChanged);
        }

        private void OnPagePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // nameof yields only the member name, such as "IsMoveNextValid", which matches the
            // names the pages raise. The error case copies CurrentPage's error, not the sender's,
            // into the shared overlay.
            switch (args.PropertyName)
            {
                case nameof(CurrentPage.ErrorViewModel):
                    ParentErrorViewModel.SetError(CurrentPage.ErrorViewModel);
                    return;
                case nameof(CurrentPage.IsMoveNextValid):
                    MoveNextCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(CurrentPage.IsMoveBackValid):
                    MovePreviousCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        private async Task MoveToNextPage()
        {
            if (CanMoveToNextPage)
            {
                // Import and export pages are set to Operating before their work is awaited, and
                // the previous command is re-queried while that work runs.
                SetCanExecuteMovePreviousCommand(currentPage);
                await CurrentPage.OnMoveToNextPage();
                MovePreviousCommand.RaiseCanExecuteChanged();
                // Below the last index, the wizard advances and then awaits OnNavigated on the new
                // page. On the last page, it closes only if the overlay holds no error.
                if (CurrentPageIndex < Pages.Count - 1)
                {
                    CurrentPage = Pages[CurrentPageIndex + 1];
                    await CurrentPage.OnNavigated();
                }
                else if (!ParentErrorViewModel.HasError)
                {
                    OnRequestClose();
                }

                OnPropertyChanged(nameof(CanMoveToPreviousPage));
                OnPropertyChanged(nameof(CanMoveToNextPage));

                // Both commands are re-queried, because the current page, and with it the validity
                // flags, may have changed.
                MovePreviousCommand.RaiseCanExecuteChanged();
                MoveNextCommand.RaiseCanExecuteChanged();
            }
        }

        private void SetCanExecuteMovePreviousCommand(WizardBaseViewModel page)
        {
            if (!(page is WizardImportExportBaseViewModel))
            {
                return;
            }

            // A page can be an import page or an export page, but not both, so at most one of
            // these two blocks runs.
            if (page is WizardImportViewModel importPage)
            {
                importPage.Status = TestRailOperationStatus.Operating;
                OnPropertyChanged(nameof(WizardBaseViewModel.IsMoveBackValid));
                MovePreviousCommand.RaiseCanExecuteChanged();
            }

            if (page is WizardExportViewModel exportPage)
            {
                exportPage.Status = TestRailOperationStatus.Operating;
                OnPropertyChanged(nameof(WizardBaseViewModel.IsMoveBackValid));
                MovePreviousCommand.RaiseCanExecuteChanged();
            }
        }

        private void MoveToPreviousPage()
        {
            if (CanMoveToPreviousPage)
            {
                // The page being left is saved so that its OnMovedToPreviousPage hook runs after
                // CurrentPage already points to the earlier page.
                var prevPage = CurrentPage;
                CurrentPage = Pages[CurrentPageIndex - 1];
                prevPage.OnMovedToPreviousPage();
                OnPropertyChanged(nameof(CanMoveToPreviousPage));
                OnPropertyChanged(nameof(CanMoveToNextPage));
                MovePreviousCommand.RaiseCanExecuteChanged();
                MoveNextCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnRequestClose()
        {
            // When no one is subscribed to RequestClose, this does nothing.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }
    }
}
