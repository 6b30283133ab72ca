/*
 * Drives the import page of the TestRail synchronization wizard. On load it lists TestRail
 * projects, narrowed to the already linked project when sync data names one, and selects the
 * first. Each selection fetches that project's suites, sections and automated cases in the
 * background and builds a tree that marks what is already in sync. When the wizard runs, Import
 * requires a fetched project and an open Studio solution. It then imports either the cases and
 * suites ticked in the tree or the whole project, and adds the result as a new wizard page.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Ranorex.Common.Extensions;
    using Ranorex.Common.Types;
    using Ranorex.Contracts.Credential;
    using Ranorex.Contracts.Integrations.Studio;
    using Ranorex.Contracts.Integrations.Studio.Types;
    using Ranorex.Contracts.Core.Telemetry;
    using Ranorex.Integrations.TestRail.Controls.Helper;
    using Ranorex.Integrations.TestRail.Controls.Resources;
    using Ranorex.Integrations.TestRail.Controls.ViewModels.DataSelection.Enums;
    using Ranorex.Integrations.TestRail.Controls.ViewModels.TreeView;
    using Ranorex.Integrations.TestRail.Controls.Views.Progress;
    using Ranorex.Integrations.TestRail.Core.RestApi.Model;
    using Ranorex.Integrations.TestRail.Core.Resources;
    using Ranorex.Integrations.TestRail.Core.Extensions;
    using Ranorex.Integrations.TestRail.Core.Synchronization;
    using Ranorex.Integrations.TestRail.Core.Telemetry;
    using System;
    using System.Threading.Tasks;
    using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
    using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
    using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
    using System.Collections.Generic;
    using System.Linq;
    using Ranorex.Common.Threading;
    using Ranorex.Libs.LightInject;
    using Ranorex.Mvvm.Commands;
    using Ranorex.Integrations.TestRail.Core;
    using System.Collections.ObjectModel;

    internal class WizardImportViewModel : WizardImportExportBaseViewModel
    {
        #region Private fields
        private readonly IIntegrationStudioService studioSvc;
        private TestRailProject selectedProject;
        private Core.RestApi.Model.TestRailProject selectedTestRailProjectFromBackend;
        private IEnumerable<TestRailProjectInfo> loadedTestRailProjInfos;
        private StudioProjectTypeViewModel selectedLanguage;
        #endregion

        #region Life-cycle

        /// <summary>
        /// FillLanguageSelectionBox runs after studioSvc is resolved, so selecting the default
        /// language already pushes the C# project type to the studio service.
        /// </summary>
        public WizardImportViewModel(ISynchronizationLogicFactory syncLogicFactory, Credentials credentials, WizardDataReferenceViewModel parentViewModel, IWizardPageSource pageSource, ITestRailDataAccess testRailDataAccess, ITelemetry telemetry) : base(syncLogicFactory, credentials, pageSource, parentViewModel, testRailDataAccess, telemetry)
        {
            Projects = new ObservableCollection<TestRailProject>();

            AllTestSuitesCheckedCommand = new DelegateCommand(UpdateImportExportDataInformation);
            studioSvc = Ranorex.Libs.Services.Locator.GetInstance<IIntegrationStudioService>();
            FillLanguageSelectionBox();
        }
        private void FillLanguageSelectionBox()
        {
            // C# is listed first and therefore becomes the initial selection.
            Languages = new List<StudioProjectTypeViewModel>
            {
                new StudioProjectTypeViewModel(Core.Synchronization.StudioProjectType.CSharp),
                new StudioProjectTypeViewModel(Core.Synchronization.StudioProjectType.VB)
            };

            SelectedLanguage = Languages.FirstOrDefault();
        }

        /// <summary>
        /// Leaves every field unset, including studioSvc and Projects.
        /// </summary>
        protected WizardImportViewModel()
        {
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Needs a selected project. Its child count is the number of suites loaded by
        /// FetchSelectedProjectData, and the suffix makes the noun plural above one: 1 gives "", 3
        /// gives "s", and 0 also gives "".
        /// </summary>
        internal override void UpdateImportExportDataInformation()
        {
            var count = SelectedProject.Children.Count;
            var s = count > 1 ? "s" : "";
            ImportExportDataInformation = String.Format(TestRailWizardResources.ImportDataAdditionalInformation, SelectedProject.Caption, count, s);
        }

        protected override async Task LoadExistingTestRailSuites()
        {
            var syncData = syncDataStore.Load();
            // Where is lazy, so the filtered sequence stored here is re-evaluated each time
            // GetSelectedTestRailProjInfo enumerates it.
            loadedTestRailProjInfos = await syncSvc.GetTestRailProjectInfos();

            // With a project already linked in sync data, only that project can be chosen, which
            // keeps an import from mixing projects.
            if (syncData.TestRailProject != null)
            {
                loadedTestRailProjInfos = loadedTestRailProjInfos.Where(trpi => trpi.Id == syncData.TestRailProject.Id);
            }

            var nestedProjs = loadedTestRailProjInfos.Select(trProjInfo => new TestRailProject
            {
                Caption = trProjInfo.Name,
                Id = trProjInfo.Id.ToString(),
                IsInSync = false,
                Children = new List<IHaveChildren>() // will be filled later
            });

            // Assigning the first project runs the SelectedProject setter and so starts the fetch
            // of its suites.
            Projects.AddRange(nestedProjs.OrderBy(uitrp => uitrp.Caption));
            SelectedProject = Projects.FirstOrDefault();
        }

        protected async override Task RunSynchronizationOperation()
        {
            SyncResults syncResult = await Import();
            pageSource.AddPages(new WizardResultViewModel(ResultMode.Import, syncResult, telemetry));
        }

        public override string DisplayName => TestRailWizardResources.Import_MainHeader;

        public override string DisplaySubHeader => TestRailWizardResources.Import_SubHeader;

        public TestRailProject SelectedProject
        {
            get { return selectedProject; }
            set
            {
                // The value is stored before the fetch begins, so FetchSelectedProjectData reads
                // the new selection.
                SetProperty(ref selectedProject, value);

                if (value == null)
                {
                    return;
                }

                // The fetch runs on the thread pool. The activity indicator is cleared in finally,
                // so it goes off even when the fetch throws.
                Task.Run(async () =>
                {
                    SetActivityIndicator(true);
                    try
                    {
                        await FetchSelectedProjectData();
                        UpdateImportExportDataInformation();
                    }
                    finally
                    {
                        SetActivityIndicator(false);
                    }
                }).ContinueWith(task =>
                {
                    // task.Exception is an AggregateException. Its inner exception is the one
                    // thrown by the fetch, and REST client failures get their own message.
                    if (task.Exception?.InnerException is Core.RestApi.ClientException clientException)
                    {
                        SynchronizationWizardErrorHelper.ShowRestClientError(ErrorViewModel, clientException);
                        // The helper fills the existing ErrorViewModel instance, so the reference
                        // does not change and the view has to be notified explicitly.
                        OnPropertyChanged(nameof(ErrorViewModel));
                    }
                    else if (task.Exception != null)
                    {
                        SynchronizationWizardErrorHelper.ShowUnknownError(ErrorViewModel, task.Exception.InnerException);
                        OnPropertyChanged(nameof(ErrorViewModel));
                    }
                    // Raised after success and failure alike, because whether the wizard can move
                    // on depends on the fetch outcome.
                    OnPropertyChanged(nameof(IsMoveNextValid));
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private async Task FetchSelectedProjectData()
        {
            // The selection is captured before the await. If the user picks another project while
            // the request runs, the result is dropped so that a slow, older response cannot
            // overwrite the newer one.
            var project = selectedProject;
            var syncData = syncDataStore.Load();
            var selectedTestRailProjInfo = GetSelectedTestRailProjInfo();
            var testRailProject = await testRailDataAccess.GetProjectAsync(selectedTestRailProjInfo);
            if (!ReferenceEquals(project, selectedProject))
            {
                return;
            }
            selectedTestRailProjectFromBackend = testRailProject;
            // A suite counts as in sync when GetSuitesInSync, based on the stored sync data,
            // contains it.
            var syncedSuites = testRailProject.GetSuitesInSync(syncData);
            var children = new List<IHaveChildren>();

            foreach (var suite in testRailProject.TestSuites)
            {
                var suiteInSync = new TestRailTestSuite
                {
                    Id = suite.Id.ToString(),
                    Caption = suite.Name,
                    IsInSync = syncedSuites.Contains(suite)
                };

                AddSuiteChildrenRecursive(suiteInSync, suite.ChildItems, suite, syncData);
                children.Add(suiteInSync);
            }

            // The children list is built in full and only then assigned, so the project never
            // shows a half-filled tree. The tree view is rebuilt afterwards.
            project.Children = children;
            UpdateTreeView();
        }

        /// <summary>
        /// Walks the TestRail item hierarchy depth first and mirrors it under parent. The suite is
        /// passed down unchanged so that a case at any depth records the suite it belongs to.
        /// </summary>
        private void AddSuiteChildrenRecursive(IHaveChildren parent, IEnumerable<TestRailTestSuiteItem> children, TestRailSuite suite, SyncData syncData)
        {
            foreach (var child in children)
            {
                if (child is Core.RestApi.Model.TestRailSection section)
                {
                    // Sections are always added, even when none of their cases are automated, so a
                    // section may appear empty.
                    var foundSection = new TestRailSection
                    {
                        Id = section.Id.ToString(),
                        Caption = section.Name,
                        IsInSync = syncData.Sections.Any(si => si.TestRail != null && si.TestRail.Id == section.Id)
                    };

                    parent.Children.Add(foundSection);
                    AddSuiteChildrenRecursive(foundSection, section.ChildItems, suite, syncData);
                }
                else if (child is TestRailCase testCase && testCase.IsAutomated)
                {
                    var testCaseViewModel = new TestRailTestCase()
                    {
                        Id = testCase.Id.ToString(),
                        Caption = testCase.Name,
                        SuiteId = suite.Id.ToString(),
                        SuiteName = suite.Name,
                        IsInSync = syncData.Cases.Any(ci => ci.TestRail != null && ci.TestRail.Id == testCase.Id),
                    };

                    parent.Children.Add(testCaseViewModel);
                }
            }
        }

        public IEnumerable<StudioProjectTypeViewModel> Languages { get; set; }

        public StudioProjectTypeViewModel SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                SetProperty(ref selectedLanguage, value);
                if (studioSvc != null)
                {
                    // Any type other than CSharp maps to VB. The null check covers the
                    // parameterless constructor, where no service is resolved.
                    studioSvc.DefaultProjectType = selectedLanguage.Type == Core.Synchronization.StudioProjectType.CSharp
                        ? ProjectType.CSharp
                        : ProjectType.VB;
                }
            }
        }

        public override void OnMovedToPreviousPage()
        {
            // Removes pages of this type from the page source before the base class handles the
            // move back.
            pageSource.RemovePages<WizardImportViewModel>();
            base.OnMovedToPreviousPage();
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Compares ids as strings, since the tree holds them as text: a project with Id 5 matches
        /// "5". Single throws if no entry matches or more than one does.
        /// </summary>
        private TestRailProjectInfo GetSelectedTestRailProjInfo()
        {
            return loadedTestRailProjInfos.Single(lrs => lrs.Id.ToString() == SelectedProject.Id);
        }

        private void UpdateTreeView()
        {
            // The tree has a single root: the selected project.
            var projects = new TestRailProject[]
            {
                SelectedProject
            };

            TreeViewModel = new TreeViewModel<TestRailProject, TestRailTestSuite>(this, projects);
        }

        public override WizardStep Step => WizardStep.Synchronization;

        protected async Task<SyncResults> PerformImport(Core.RestApi.Model.TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress)
        {
            // The required fields are loaded into sync data before syncing, because
            // SyncToRanorexAsync runs after them in this order.
            telemetry.Track(TestRailTelemetry.ImportExport(true));
            await syncSvc.LoadRequiredFieldsIntoSyncDataAsync(testRailProject.ToOpt());
            return await syncSvc.SyncToRanorexAsync(testRailProject, studioSolution, progress);
        }

        private async Task<SyncResults> Import()
        {
            // The progress object is created and wired to HandleProgressChanged before any work
            // starts, so the progress view receives every report.
            var progress = IntervalProgress<string>.CreateRootTask(new Name(ProgressLocalization.RootTaskExport));
            ProgressViewModel = new ProgressViewModel(progress);
            progress.ProgressChanged += HandleProgressChanged;

            Status = TestRailOperationStatus.Operating;
            // This is the project returned by the last fetch that finished for the current
            // selection. It stays null if no fetch has completed, and importing is refused in that
            // case.
            var selectedTestRailProject = selectedTestRailProjectFromBackend;

            if (selectedTestRailProject == null)
            {
                throw new InvalidOperationException(ExceptionLocalization.NoProjectsSelected);
            }

            var opSolution = await syncSvc.GetAvailableStudioSolutionsWithProjectsAsync();

            if (!opSolution.HasValue)
            {
                throw new InvalidOperationException(ExceptionLocalization.NoOpenSolutionFound);
            }

            // Single-suite projects only get an informational message; the import still goes on.
            if (selectedTestRailProject.ProjectSuiteMode == TestRailProjectSuiteMode.SingleSuite ||
                selectedTestRailProject.ProjectSuiteMode == TestRailProjectSuiteMode.SingleSuiteAndBaselines)
            {
                SynchronizationWizardErrorHelper.ShowSingleSuiteInfo(ErrorViewModel, Severity.Info, ResultMode.Import, selectedTestRailProject.ProjectSuiteMode);
                OnPropertyChanged(nameof(ErrorViewModel));
            }
            
            if (!AllTestSuitesIsChecked)
            {
                IEnumerable<TestRailTestSuite> selectedUiSuites = TreeViewModel.GetSelectedSuites();
                IEnumerable<TestRailTestCase> selectedTestCases = TreeViewModel.GetSelectedItems<TestRailTestCase>();
                // If anything is ticked, only that selection is imported and the full-project path
                // below is skipped.
                if (selectedTestCases.Any() || selectedUiSuites.Any())
                {
                    return await ImportSelectedTestCases(selectedTestCases, selectedUiSuites, selectedTestRailProject, opSolution.Value, progress);
                }
                else
                {
                    // With nothing ticked, the fetched project's suite list is emptied, so the
                    // full import below carries no suites.
                    selectedTestRailProject.TestSuites = new List<TestRailSuite>();
                }
            }

            // Both allowed outcomes import the same way. Any other value ends the import with an
            // exception.
            switch (IsSyncAllowed(selectedTestRailProject, opSolution.Value, true))
            {
                case SyncAllowed.Yes:
                    return await PerformImport(selectedTestRailProject, opSolution.Value, progress);
                case SyncAllowed.YesSingleSuiteWarning:
                    return await PerformImport(selectedTestRailProject, opSolution.Value, progress);
                default:
                    throw new InvalidOperationException(ExceptionLocalization.UnknownSyncAllowed);
            }
        }

        private async Task<SyncResults> ImportSelectedTestCases(IEnumerable<TestRailTestCase> selectedTestCases,
            IEnumerable<TestRailTestSuite> selectedUiSuites,
            Core.RestApi.Model.TestRailProject testRailProject,
            RxSolution studioSolution,
            IntervalProgress<string> progress)
        {
            // Builds one mapping per selected case whose ids parse. Failures are collected by
            // reason rather than thrown, so one bad entry does not stop the others.
            var testCaseMappings = new List<TestCaseSuiteMapping>();
            var testCasesList = selectedTestCases.ToList();
            var suitesList = (selectedUiSuites?.ToList() ?? new List<TestRailTestSuite>());

            if (!testCasesList.Any() && !suitesList.Any())
            {
                throw new InvalidOperationException(ExceptionLocalization.NoTestCasesSelected);
            }

            var caseIdParsingErrors = new List<string>();
            var mappingCreationErrors = new List<string>();

            foreach (var selectedCase in testCasesList)
            {
                // Ids may carry a letter prefix: "C123" becomes "123" and then 123, and "S7"
                // becomes 7. An id such as "abc" fails to parse, and the case lands in
                // caseIdParsingErrors.
                var caseIdString = selectedCase.Id?.StartsWith("C") == true ? selectedCase.Id.Substring(1) : selectedCase.Id;
                var suiteIdString = selectedCase.SuiteId?.StartsWith("S") == true ? selectedCase.SuiteId.Substring(1) : selectedCase.SuiteId;
                
                if (int.TryParse(caseIdString, out int caseIdInt) && int.TryParse(suiteIdString, out int suiteIdInt))
                {
                    try
                    {
                        var testCaseMapping = new TestCaseSuiteMapping(
                            new TestRailCaseId(caseIdInt),
                            new TestRailSuiteId(suiteIdInt),
                            selectedCase.Caption,
                            selectedCase.SuiteName,
                            Ranorex.Contracts.Integrations.Studio.Types.SuperId.Empty,
                            selectedCase.SuiteName
                        );
                        testCaseMappings.Add(testCaseMapping);
                    }
                    catch (Exception ex)
                    {
                        mappingCreationErrors.Add($"'{selectedCase.Caption}' (mapping creation failed: {ex.Message})");
                    }
                }
                else
                {
                    caseIdParsingErrors.Add($"'{selectedCase.Caption}' (TestCase ID: '{selectedCase.Id}', Suite ID: '{selectedCase.SuiteId}')");
                }
            }

            // The method fails only when neither a mapping nor a suite is left. Cases that failed
            // are otherwise left out without an error.
            if (!testCaseMappings.Any() && !suitesList.Any())
            {
                var errorMessage = $"{ExceptionLocalization.NoValidTestCaseMappingsCreated} ";
                if (caseIdParsingErrors.Any())
                {
                    // At most three failures are named. With 5 failures, three names are listed,
                    // followed by " and 2 more".
                    errorMessage += $"ID parsing failed for {caseIdParsingErrors.Count} test case(s): {string.Join(", ", caseIdParsingErrors.Take(3))}";
                    if (caseIdParsingErrors.Count > 3) errorMessage += $" and {caseIdParsingErrors.Count - 3} more";
                    errorMessage += ". ";
                }
                if (mappingCreationErrors.Any())
                {
                    errorMessage += $"Mapping creation failed for {mappingCreationErrors.Count} test case(s): {string.Join(", ", mappingCreationErrors.Take(3))}";
                    if (mappingCreationErrors.Count > 3) errorMessage += $" and {mappingCreationErrors.Count - 3} more";
                    errorMessage += ". ";
                }
                errorMessage += ExceptionLocalization.EnsureValidTestCaseSelectionsAndSuites;
                
                throw new InvalidOperationException(errorMessage);
            }
            
            var reportedSuites = new List<TestRailSuite>();
            foreach (var uiSuite in suitesList)
            {
                // Suites are parsed the same way, with an optional "S" prefix. A suite whose id
                // does not parse is skipped without being reported.
                if (int.TryParse(uiSuite.Id?.StartsWith("S") == true ? uiSuite.Id.Substring(1) : uiSuite.Id, out int suiteId))
                {
                    reportedSuites.Add(new TestRailSuite
                    {
                        Id = new TestRailSuiteId(suiteId),
                        Name = uiSuite.Caption,
                        ParentId = testRailProject.Id,
                        IsAutomated = true
                    });
                }
            }
            
            return await syncSvc.SyncTestCasesToRanorexAsync(testRailProject, studioSolution, progress, testCaseMappings, reportedSuites);
        }

        #endregion
        
        /// <summary>
        /// Turns the reported fraction into a whole percentage by truncating: 0.456 becomes 45.6
        /// and then 45. The task name becomes the status text.
        /// </summary>
        private void HandleProgressChanged(object    sender, 
                                           IntervalProgressChangedEventArgs<string> intervalProgressChangedEventArgs)
        {
            this.ProgressViewModel.Value = (int)(intervalProgressChangedEventArgs.Value * 100);
            this.ProgressViewModel.Status = intervalProgressChangedEventArgs.TaskName.Value;
        }
    }
}
