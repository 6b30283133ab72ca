/*
 * A base view model for a wizard page that first fills a project and suite tree from TestRail and
 * then runs an import or export on it. Navigating to the page calls Load, which shows the wizard's
 * activity indicator while the subclass's LoadExistingTestRailSuites runs. Moving to the next page
 * calls Synchronize, which sets Status to Operating, runs the subclass's
 * RunSynchronizationOperation and then sets it to Done. Both paths send REST, HTTP and unexpected
 * failures to ErrorViewModel through SynchronizationWizardErrorHelper. The "all suites" and
 * "selected suites" flags clear each other, and together with the tree's checked nodes they decide
 * whether Next is enabled.
 */
using JetBrains.Annotations;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.Services;
using Ranorex.Integrations.TestRail.Controls.Helper;
using Ranorex.Integrations.TestRail.Controls.ViewModels.DataSelection.Enums;
using Ranorex.Integrations.TestRail.Controls.ViewModels.Interface;
using Ranorex.Integrations.TestRail.Controls.ViewModels.TreeView;
using Ranorex.Integrations.TestRail.Controls.Views.Progress;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Libs.LightInject;
using Ranorex.Mvvm.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal abstract class WizardImportExportBaseViewModel : WizardBaseViewModel, IWizardImportExportViewModel, ITreeViewHost
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        protected readonly IWizardPageSource pageSource;
        protected readonly ISynchronizationService syncSvc;
        protected readonly ITestRailDataAccess testRailDataAccess;
        protected readonly IDataStore<SyncData> syncDataStore;
        protected readonly ITelemetry telemetry;
        /// <summary>
        /// This is the enclosing wizard view model. SetActivityIndicator goes through it to reach
        /// the wizard-level indicator.
        /// </summary>
        protected readonly WizardDataReferenceViewModel parentViewModel;

        protected ISynchronizationLogicFactory syncLogicFactory;


        protected IEnumerable<TestRailProjectInfo> testRailProjectInfos;
        private ObservableCollection<TestRailProject> projects;
        private Credentials credentials;
        private string importExportDataInformation;
        private TestRailOperationStatus status;
        private bool selectedTestSuitesIsChecked;
        private bool allTestSuitesIsChecked;
        private TreeViewModel<TestRailProject, TestRailTestSuite> treeViewModel;
        private DelegateCommand allTestSuitesCheckedCommand;
        private ProgressViewModel progressViewModel;

        /// <summary>
        /// The credentials passed here are used only to build the synchronization service. The
        /// Credentials property and syncLogicFactory are not set here, so they stay null until they
        /// are assigned through their properties.
        /// </summary>
        protected WizardImportExportBaseViewModel(
            ISynchronizationLogicFactory syncFactory,
            Credentials credentials,
            IWizardPageSource pageSource,
            WizardDataReferenceViewModel parentViewModel,
            ITestRailDataAccess testRailDataAccess,
            ITelemetry telemetry)
        {
            this.testRailDataAccess = testRailDataAccess;
            this.telemetry = telemetry;

            this.parentViewModel = parentViewModel;
            this.pageSource = pageSource;
            syncSvc = syncFactory.CreateSynchronization(credentials);

            // This order leaves the page in "selected suites" mode. The second assignment only
            // turns off the "all" flag and raises IsMoveNextValid, which is false here because no
            // tree has been assigned yet.
            SelectedTestSuitesIsChecked = true;
            AllTestSuitesIsChecked = false;
            Status = TestRailOperationStatus.Ready;

            InvertSelectionCommand = new DelegateCommand(InvertSelection);
            SelectAllCommand = new DelegateCommand(SelectAll);


            // The data store comes from the global service locator rather than from the
            // constructor, so it has to be registered there before this page is built.
            syncDataStore = Ranorex.Libs.Services.Locator.GetInstance<IDataStore<SyncData>>();
        }

        /// <summary>
        /// This constructor leaves every injected field and both commands null, so members that use
        /// them must not be called on an instance built this way.
        /// </summary>
        protected WizardImportExportBaseViewModel()
        {
        }



        /// <summary>
        /// Calls to this method are compiled only where the DummyTestMode symbol is defined.
        /// Everywhere else they are removed together with their argument expressions.
        /// </summary>
        [Conditional("DummyTestMode")]
        protected static void FillDummyProjects(ObservableCollection<TestRailProject> projects,
            Action<TestRailProject> setSelectedProject)
        {
            // When the argument is null, a new local collection is created. The caller's reference
            // is not updated, and only setSelectedProject sees the first item.
            if (projects == null)
            {
                projects = new ObservableCollection<TestRailProject>();
            }

            projects.Add(new TestRailProject { Caption = "Project TR1" });
            projects.Add(new TestRailProject { Caption = "Project TR2" });
            projects.Add(new TestRailProject { Caption = "Project TR2" });
            setSelectedProject(projects[0]);
        }

        protected void SetActivityIndicator(bool isActive)
        {
            parentViewModel.parentViewModel.ActivityIndicatorIsVisible = isActive;
        }


        /// <summary>
        /// Only the two single-suite project modes are restricted. With one Studio project the
        /// result is YesSingleSuiteWarning. With, for example, three projects the result is
        /// NoSingleSuiteError for an export but Yes for an import. With zero projects, or in any
        /// other mode, the result is Yes.
        /// </summary>
        protected SyncAllowed IsSyncAllowed(Ranorex.Integrations.TestRail.Core.RestApi.Model.TestRailProject trProject, RxSolution studioSolution, bool isImport = false)
        {
            if (trProject.ProjectSuiteMode == TestRailProjectSuiteMode.SingleSuiteBaseline
                || trProject.ProjectSuiteMode ==
                TestRailProjectSuiteMode.SingleSuiteWithMultipleBaselines)
            {
                // One testsuite in studio is valid
                var projectCount = studioSolution.RxProjects.Count();
                if (projectCount == 1)
                {
                    return SyncAllowed.YesSingleSuiteWarning;
                }

                // More testsuites in studio is invalid
                if (!isImport && projectCount > 1)
                {
                    return SyncAllowed.NoSingleSuiteError;
                }
            }

            return SyncAllowed.Yes;
        }


        public TestRailOperationStatus Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public bool AllTestSuitesIsChecked
        {
            get => allTestSuitesIsChecked;
            // Turning this on first clears the "selected" flag. Turning it off leaves the
            // "selected" flag untouched, so both flags can be false. The recursion ends after one
            // step, because the "selected" setter only ever sets this flag to false.
            set
            {
                if (value)
                {
                    SelectedTestSuitesIsChecked = false;
                }

                SetProperty(ref allTestSuitesIsChecked, value);
                // Next depends on this flag, because IsAnyProjectSelected accepts "all" without
                // looking at the tree.
                OnPropertyChanged(nameof(IsMoveNextValid));
            }
        }

        public bool SelectedTestSuitesIsChecked
        {
            get => selectedTestSuitesIsChecked;
            set
            {
                if (value)
                {
                    AllTestSuitesIsChecked = false;
                }

                SetProperty(ref selectedTestSuitesIsChecked, value);
            }
        }

        public DelegateCommand SelectAllCommand { get; set; }

        public DelegateCommand InvertSelectionCommand { get; set; }

        public DelegateCommand AllTestSuitesCheckedCommand
        {
            get => allTestSuitesCheckedCommand;
            // When a command is assigned while "all" mode is on, the information text is rebuilt
            // at once. In "selected" mode the text is left as it is.
            set
            {
                SetProperty(ref allTestSuitesCheckedCommand, value);
                if (AllTestSuitesIsChecked)
                {
                    UpdateImportExportDataInformation();
                }
            }
        }

        [UsedImplicitly]
        public override async Task OnMoveToNextPage()
        {
            // ConfigureAwait(true) resumes on the captured context, so the Status and
            // property-change updates after the await run on the UI thread.
            await Synchronize().ConfigureAwait(true);
        }

        [UsedImplicitly]
        public override async Task OnNavigated()
        {
            await Load().ConfigureAwait(true);
        }

        internal abstract void UpdateImportExportDataInformation();

        protected abstract Task LoadExistingTestRailSuites();

        protected abstract Task RunSynchronizationOperation();

        private async Task Synchronize()
        {
            try
            {
                // While Status is Operating, both IsMoveNextValid and IsMoveBackValid are false,
                // which blocks navigation until the operation ends or fails.
                Status = TestRailOperationStatus.Operating;
                await RunSynchronizationOperation().ConfigureAwait(true);
                Status = TestRailOperationStatus.Done;
            }
            catch (ClientException<Error> ex)
            {
                // The helper is given the existing ErrorViewModel rather than returning a new one,
                // so a change notification is raised by hand to make the binding re-read it.
                SynchronizationWizardErrorHelper.ShowRestClientError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));
                Status = TestRailOperationStatus.Ready;
            }
            catch (ClientException ex)
            {
                SynchronizationWizardErrorHelper.ShowRestClientError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));
                Status = TestRailOperationStatus.Ready;
            }
            catch (HttpRequestException ex)
            {
                // HTTP and unknown errors also reset Status to Ready so the user can retry or
                // navigate.
                SynchronizationWizardErrorHelper.ShowHttpError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));
                Status = TestRailOperationStatus.Ready;
            }
            catch (Exception ex)
            {
                SynchronizationWizardErrorHelper.ShowUnknownError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));

                logger.Error("Exception caught during Import/Export: " + ex);
                Status = TestRailOperationStatus.Ready;
            }
        }

        private async Task Load()
        {
            try
            {
                // The indicator is turned off in the finally block, so it is cleared on any
                // exception.
                SetActivityIndicator(true);
                await LoadExistingTestRailSuites().ConfigureAwait(true);
            }
            catch (ClientException<Error> ex)
            {
                SynchronizationWizardErrorHelper.ShowRestClientError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));
                Status = TestRailOperationStatus.Ready;
            }
            catch (ClientException ex)
            {
                SynchronizationWizardErrorHelper.ShowRestClientError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));
                Status = TestRailOperationStatus.Ready;
            }
            catch (HttpRequestException ex)
            {
                // Unlike the REST error cases above, HTTP and unexpected load failures leave
                // Status unchanged.
                SynchronizationWizardErrorHelper.ShowHttpError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));
            }
            catch (Exception ex)
            {
                SynchronizationWizardErrorHelper.ShowUnknownError(ErrorViewModel, ex);
                OnPropertyChanged(nameof(ErrorViewModel));

                logger.Error("Exception caught during fetching: " + ex);
            }
            finally
            {
                SetActivityIndicator(false);
            }
        }

        /// <summary>
        /// Next needs both an idle status and some selection. For example, Status Done with one
        /// checked suite enables Next, while Status Operating disables it whatever is checked.
        /// </summary>
        internal override bool IsMoveNextValid => Status != TestRailOperationStatus.Operating && IsAnyProjectSelected();
        internal override bool IsMoveBackValid => Status != TestRailOperationStatus.Operating;

        /// <summary>
        /// Only the second level of the tree, the children of each root node, is flipped, and the
        /// project nodes themselves are never changed. A null (partial) IsChecked counts as
        /// unchecked, so true becomes false, false becomes true and null becomes true.
        /// </summary>
        private void InvertSelection()
        {
            foreach (var projectNode in TreeViewModel.Root)
            foreach (var testSuite in projectNode.Children)
            {
                var isChecked = testSuite.IsChecked.HasValue && testSuite.IsChecked.Value;
                testSuite.IsChecked = !isChecked;
            }
        }

        private void SelectAll()
        {
            foreach (var projectNode in TreeViewModel.Root)
            foreach (var testSuite in projectNode.Children)
            {
                testSuite.IsChecked = true;
            }
        }

        public TreeViewModel<TestRailProject, TestRailTestSuite> TreeViewModel
        {
            get => treeViewModel;
            set => SetProperty(ref treeViewModel, value);
        }

        public Credentials Credentials
        {
            get => credentials;
            set => SetProperty(ref credentials, value);
        }

        public ISynchronizationLogicFactory SyncLogicFactory
        {
            get => syncLogicFactory;
            set => SetProperty(ref syncLogicFactory, value);
        }

        public ObservableCollection<TestRailProject> Projects
        {
            get => projects;
            set => SetProperty(ref projects, value);
        }

        public ProgressViewModel ProgressViewModel
        {
            get => progressViewModel;
            set => SetProperty(ref progressViewModel, value);
        }

        public string ImportExportDataInformation
        {
            get => importExportDataInformation;
            set => SetProperty(ref importExportDataInformation, value);
        }

        /// <summary>
        /// The tree calls this through ITreeViewHost whenever checks change, so the Next button is
        /// re-evaluated against the new selection.
        /// </summary>
        public void TreeViewHasChanged()
        {
            OnPropertyChanged(nameof(IsMoveNextValid));
        }

        /// <summary>
        /// A missing tree always means no selection, even in "all" mode. After that, "all" mode,
        /// any selected suite or any selected test case is enough to count as a selection.
        /// </summary>
        private bool IsAnyProjectSelected()
        {
            if (TreeViewModel == null)
            {
                return false;
            }

            if (AllTestSuitesIsChecked)
            {
                return true;
            }

            if (TreeViewModel.GetSelectedSuites().Any())
            {
                return true;
            }

            return TreeViewModel.GetSelectedItems<TestRailTestCase>().Any();
        }
    }
}
