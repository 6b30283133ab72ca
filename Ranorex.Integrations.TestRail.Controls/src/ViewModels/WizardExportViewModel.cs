/*
 * Runs the export page of the sync wizard. Loading reads the open studio solution and the stored
 * sync data, builds a one-root tree of suites, smart folders and test cases flagged by sync state,
 * and fills a project dropdown. Running reads the dropdown and tree choice and narrows what is
 * sent: the whole solution, the chosen suites, or a rebuilt solution holding only the chosen
 * cases. It then checks IsSyncAllowed against the target project's suite mode and hands off to the
 * sync service and a result page. LoadExistingTestRailSuites must run first, because Export and
 * UpdateImportExportDataInformation read the loadedStudioSolution and testRailProjectInfos it
 * sets. Progress events flow through HandleProgressChanged into the current ProgressViewModel.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Ranorex.Common.Extensions;
    using Ranorex.Common.Threading;
    using Ranorex.Common.Types;
    using Ranorex.Contracts.Credential;
    using Ranorex.Contracts.Integrations.Studio;
    using Ranorex.Contracts.Integrations.Studio.Types;
    using Ranorex.Contracts.Core.Telemetry;
    using Ranorex.Integrations.TestRail.Core;
    using Ranorex.Integrations.TestRail.Core.Extensions;
    using Ranorex.Integrations.TestRail.Core.RestApi.Model;
    using Ranorex.Integrations.TestRail.Core.Resources;
    using Ranorex.Integrations.TestRail.Core.Synchronization;
    using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
    using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
    using Ranorex.Integrations.TestRail.Core.Telemetry;
    using Ranorex.Integrations.TestRail.Controls.Helper;
    using Ranorex.Mvvm.Commands;
    using Ranorex.Integrations.TestRail.Controls.Resources;
    using Ranorex.Integrations.TestRail.Controls.Views.Progress;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using ViewModels.DataSelection.Enums;
    using ViewModels.TreeView;

    /// <summary>
    /// The <see cref="WizardExportViewModel"/> class represents the export wizard page.
    /// </summary>
    internal class WizardExportViewModel : WizardImportExportBaseViewModel
    {
        /// <summary>
        /// Backs SelectedProject. Its Id is either NewProjectId or a project id turned into a
        /// string, and Export resolves it through that string.
        /// </summary>
        private TestRailProject selectedProject;

        /// <summary>
        /// Set only by LoadExistingTestRailSuites. Export starts from it, and any narrowing it does
        /// happens on a clone or on new objects, so this instance keeps all projects.
        /// </summary>
        private Contracts.Integrations.Studio.Types.RxSolution loadedStudioSolution;

        //Guid representing 'Select to create a new project'
        private string NewProjectId => "F0AFBCF0-BBB6-4CA5-9B8A-069E876A3F3F";

        /// <summary>
        /// Gets the main header of the wizard page
        /// </summary>
        public override string DisplayName => TestRailWizardResources.Export_MainHeader;

        /// <summary>
        /// Gets the sub header of the wizard page
        /// </summary>
        public override string DisplaySubHeader => TestRailWizardResources.Export_SubHeader;

        /// <summary>
        /// Gets the <see cref="WizardStep"/> of the export page
        /// </summary>
        public override WizardStep Step => WizardStep.Synchronization;

        /// <summary>
        /// Initializes a new instance of <see cref="WizardExportViewModel"/>.
        /// </summary>
        public WizardExportViewModel(ISynchronizationLogicFactory syncLogicFactory, Credentials credentials, WizardDataReferenceViewModel parentViewModel,
            IWizardPageSource pageSource, ITestRailDataAccess testRailDataAccess, ITelemetry telemetry) 
            : base(syncLogicFactory, credentials, pageSource, parentViewModel, testRailDataAccess, telemetry)
        {
            // Executing AllTestSuitesCheckedCommand does nothing but recompute the information
            // text.
            Projects = new ObservableCollection<TestRailProject>();
            AllTestSuitesCheckedCommand = new DelegateCommand(UpdateImportExportDataInformation);
        }

        /// <summary>
        /// Does the same collection and command setup as the public constructor but passes no
        /// dependencies to the base class, so members that use syncSvc, telemetry or pageSource
        /// depend on whatever the base leaves set.
        /// </summary>
        protected WizardExportViewModel()
        {
            Projects = new ObservableCollection<TestRailProject>();
            AllTestSuitesCheckedCommand = new DelegateCommand(UpdateImportExportDataInformation);
        }

        /// <inheritdoc/>
        internal override void UpdateImportExportDataInformation()
        {
            // Counts the studio projects to choose the plural suffix. For example, 3 projects give
            // "s", while 1 and also 0 give an empty suffix, because the test is strictly greater
            // than one.
            int projCount = loadedStudioSolution.RxProjects.Count();
            string plural = projCount > 1 ? "s" : "";
            // The resource format receives the solution name, the project count and the suffix, in
            // that order.
            ImportExportDataInformation = string.Format(TestRailWizardResources.ExportDataAdditionalInformation,
                loadedStudioSolution.Name,
                projCount,
                plural);
        }

        /// <inheritdoc/>
        protected override async Task RunSynchronizationOperation()
        {
            // Export returns null on its early exits, and that null is passed on unchanged to the
            // result page that is appended here.
            SyncResults results = await Export();
            pageSource.AddPages(new WizardResultViewModel(ResultMode.Export, results, telemetry));
        }

        /// <inheritdoc/>
        protected override async Task LoadExistingTestRailSuites()
        {
            // An empty Opt means no solution is open. Throwing stops the load before any field or
            // collection is touched.
            Opt<RxSolution> maybeRxSolution = await syncSvc.GetAvailableStudioSolutionsWithProjectsAsync();

            if (!maybeRxSolution.HasValue)
            {
                throw new InvalidOperationException(ExceptionLocalization.NoOpenSolutionFound);
            }

            loadedStudioSolution = maybeRxSolution.Value;

            // The stored sync data is used twice: for the IsInSync flags in the tree and to decide
            // whether the solution is already linked to a project.
            SyncData syncData = syncDataStore.Load();

            // Materialized once because Any is evaluated on it twice further down.
            var studioProjsInSync = loadedStudioSolution.GetProjectsInSync(syncData).ToList();

            // The tree depends only on the solution and the sync data, so it is built before the
            // project infos are fetched.
            UpdateTreeView(loadedStudioSolution, syncData);

            // sync api doesn't give us the full project information
            // since it's an unexpensive operation, we can just call import service again
            testRailProjectInfos = await syncSvc.GetTestRailProjectInfos();

            // update our collection with the full project information if this (sdk) project is already in sync
            if (studioProjsInSync.Any() && syncData.TestRailProject != null)
            {
                // When the solution is already linked, the list narrows to the linked project
                // only. If that project is not among the infos, the list is empty.
                testRailProjectInfos = testRailProjectInfos.Where(trpi => trpi.Id == syncData.TestRailProject.Id).Take(1).ToList();
            }

            // When any studio project is in sync, passing true leaves out the "new project" entry,
            // so the user can only export to the linked project.
            PopuldateDropDown(testRailProjectInfos, studioProjsInSync.Any());
        }

        /// <summary>
        /// Builds one root node whose Caption and Id are the solution name, with every suite of
        /// every project flattened beneath it. Suite nodes use the suite name as their Id, which is
        /// why Export matches selected suites by name. Case nodes use the studio identifier and
        /// carry the suite's identifier as SuiteId.
        /// </summary>
        private void UpdateTreeView(Contracts.Integrations.Studio.Types.RxSolution solution, SyncData syncData)
        {
            TestRailProject trProject = new TestRailProject
            {
                Caption = solution.Name,
                Id = solution.Name,
                IsInSync = false,
                Children = solution
                    .RxProjects
                    .SelectMany(p =>
                        p.TestSuites.Select(ts =>
                        {
                            TestRailTestSuite suite = new TestRailTestSuite
                            {
                                Caption = ts.Name,
                                Id = ts.Name,
                                IsInSync = syncSvc.IsSynched(ts)
                            };

                            LoadTestSuiteChildren(suite, ts.ChildItems, 
                                ts.StudioIdentifier.ToString(), ts.Name, syncData);

                            // The cast makes the projection yield IHaveChildren items so the list
                            // fits the root's Children.
                            return (IHaveChildren)suite;
                        }))
                        .ToList()
            };

            UpdateTreeView(trProject);
        }

        /// <summary>
        /// Walks suite items depth first. Test cases become leaf nodes, smart folders become
        /// sections that are recursed into, and any other item type is skipped. Every case at any
        /// depth receives the same suiteId and suiteName from the top-level suite.
        /// </summary>
        private void LoadTestSuiteChildren(IHaveChildren parent,
            IEnumerable<RxTestSuiteItem> childItems,
            string suiteId, string suiteName, SyncData syncData)
        {
            foreach (RxTestSuiteItem childSuiteItem in childItems)
            {

                if (childSuiteItem is RxTestCase testcase)
                {
                    TestRailTestCase testRailTestCase = new TestRailTestCase
                    {
                        Id = testcase.StudioIdentifier.ToString(),
                        Caption = testcase.Name,
                        SuiteId = suiteId,
                        SuiteName = suiteName,
                        IsInSync = syncData.Cases.Any(
                            ci => ci.Ranorex != null && ci.Ranorex.StudioIdentifier == testcase.StudioIdentifier)
                    };

                    parent.Children.Add(testRailTestCase);
                }
                else if (childSuiteItem is RxSmartFolder smartFolder)
                {
                    TestRailSection trSection = new TestRailSection
                    {
                        Id = smartFolder.StudioIdentifier.ToString(),
                        Caption = smartFolder.Name,
                        IsInSync = syncData.Sections.Any(
                            si => si.Ranorex != null && si.Ranorex.StudioIdentifier == smartFolder.StudioIdentifier)
                    };

                    // The section is added before recursing, so its children fill a node that is
                    // already in the tree.
                    parent.Children.Add(trSection);

                    LoadTestSuiteChildren(trSection, smartFolder.ChildItems,
                        suiteId, suiteName, syncData);
                }
            }
        }

        /// <summary>
        /// Adds the "new project" entry first when there is no link, then the projects sorted by
        /// caption, and selects the first item. For example, with no link and projects B and A the
        /// list is [new, A, B] and "new" is selected. With a link the list holds only the linked
        /// project, or nothing, which leaves the selection null.
        /// </summary>
        private void PopuldateDropDown(IEnumerable<TestRailProjectInfo> trProjInfos, bool linkToTrExists)
        {
            if (!linkToTrExists)
            {
                Projects.Add(new TestRailProject
                {
                    Caption = TestRailWizardResources.ExportWizardAddNewProject,
                    Id = NewProjectId
                });
            }

            var projects = trProjInfos.Select(trProjInfo => new TestRailProject
            {
                Caption = trProjInfo.Name,
                Id = trProjInfo.Id.ToString()
            });

            Projects.AddRange(projects.OrderBy(uitrp => uitrp.Caption));

            // Setting the property, rather than the field, also refreshes the information text.
            SelectedProject = Projects.FirstOrDefault();
        }

        /// <summary>
        /// The order is telemetry, then loading the required fields for the project, then the
        /// actual sync. A null trProject is passed when the export targets a new project.
        /// </summary>
        private async Task<SyncResults> PerformExportOperations(Core.RestApi.Model.TestRailProject trProject,
            RxSolution studioSolution, IntervalProgress<string> progress, IReadOnlyList<RxTestSuite> suitesToExport)
        {
            telemetry.Track(TestRailTelemetry.ImportExport(isImport: false));

            await syncSvc.LoadRequiredFieldsIntoSyncDataAsync(trProject.ToOpt());

            return await syncSvc.SyncToTestRailAsync(trProject, studioSolution, progress, suitesToExport);
        }

        private async Task<SyncResults> Export()
        {
            // Each export creates a new root progress task and replaces ProgressViewModel, then
            // subscribes HandleProgressChanged so the new view model receives updates.
            IntervalProgress<string> progress =
                IntervalProgress<string>.CreateRootTask(new Name(Core.Resources.ProgressLocalization.RootTaskExport));
            ProgressViewModel = new ProgressViewModel(progress);
            progress.ProgressChanged += HandleProgressChanged;

            // The status is set before any early return below.
            Status = TestRailOperationStatus.Operating;

            var rxSelectedStudioSolution = loadedStudioSolution;
            // The sentinel id maps to null. A real id that is not found among testRailProjectInfos
            // also yields null, and from there it follows the same path as a new project, skipping
            // IsSyncAllowed.
            TestRailProjectInfo trSelectedProject = SelectedProject.Id == NewProjectId ?
            null : testRailProjectInfos
                    .FirstOrDefault(trpi => trpi.Id.ToString() == SelectedProject.Id);

            // When no solution was loaded, nothing is exported and the result is null.
            if (rxSelectedStudioSolution == null)
            {
                return null;
            }

            Core.RestApi.Model.TestRailProject selectedTrProject = null;

            if (trSelectedProject != null)
            {
                // The full project object is fetched because IsSyncAllowed and the error helpers
                // need its ProjectSuiteMode.
                selectedTrProject = await testRailDataAccess.GetProjectAsync(trSelectedProject, null);
            }

            // By default all suites are exported. The tree selection only narrows this when the
            // "all suites" option is off.
            List<RxTestSuite> suiteToExport = rxSelectedStudioSolution.AllSuites.ToList();

            if (!AllTestSuitesIsChecked)
            {
                IEnumerable<TestRailTestSuite> selectedTrSuites = TreeViewModel.GetSelectedSuites();
                IEnumerable<TestRailTestCase> selectedTrCases = TreeViewModel.GetSelectedItems<TestRailTestCase>();

                // Selected cases take precedence: once any case is ticked, suite selections are
                // ignored and a reduced solution is built instead.
                if (selectedTrCases.Any())
                {
                    return await ExportSelectedTestCases(
                        selectedTrCases,
                        selectedTrProject,
                        rxSelectedStudioSolution,
                        progress);
                }
                else if (selectedTrSuites.Any())
                {
                    var selectedIds = selectedTrSuites.Select(x => x.Id);

                    // Suites are matched by name, because tree suite ids are the suite names, so
                    // two suites sharing a name are both exported. This narrows RxProjects on a
                    // copy, so the loaded solution object is left untouched.
                    rxSelectedStudioSolution = (RxSolution)rxSelectedStudioSolution.Clone();
                    rxSelectedStudioSolution.RxProjects = rxSelectedStudioSolution.RxProjects.Where(
                        p => p.TestSuites.Any(ts => selectedIds.Contains(ts.Name)));

                    // The suite list is filtered by name as well, so it matches the narrowed
                    // projects.
                    suiteToExport = suiteToExport.Where(s => selectedIds.Contains(s.Name)).ToList();
                }
                else
                {
                    // no items selected from tree view
                    suiteToExport = new List<RxTestSuite>();
                }
            }

            // With no existing target project there is no suite mode to check, so the export goes
            // ahead directly.
            if (selectedTrProject == null)
            {
                return await PerformExportOperations(null, rxSelectedStudioSolution, progress, suiteToExport);
            }

            SyncAllowed canSyncResult = IsSyncAllowed(selectedTrProject, rxSelectedStudioSolution, false);

            switch (canSyncResult)
            {
                // Shows the error, raises a change notification so the bound view picks up
                // ErrorViewModel, and returns null without exporting.
                case SyncAllowed.NoSingleSuiteError:
                    SynchronizationWizardErrorHelper.ShowSingleSuiteError(ErrorViewModel, ResultMode.Export, selectedTrProject.ProjectSuiteMode);
                    OnPropertyChanged(nameof(ErrorViewModel));
                    return null;

                // Only a warning is shown here; the export still goes ahead.
                case SyncAllowed.YesSingleSuiteWarning:
                    SynchronizationWizardErrorHelper.ShowSingleSuiteInfo(ErrorViewModel, Severity.Warning, ResultMode.Export, selectedTrProject.ProjectSuiteMode);
                    OnPropertyChanged(nameof(ErrorViewModel));
                    return await PerformExportOperations(selectedTrProject, rxSelectedStudioSolution, progress, suiteToExport);

                case SyncAllowed.Yes:
                    return await PerformExportOperations(selectedTrProject, rxSelectedStudioSolution, progress, suiteToExport);

                // Any SyncAllowed value not handled above aborts with an exception.
                default:
                    throw new InvalidOperationException(ExceptionLocalization.UnknownSyncAllowed);
            }
        }

        /// <summary>
        /// Builds a reduced solution from new objects that copy only names and identifiers. It
        /// keeps only suites that contain selected cases, and inside them only the branches that
        /// lead to those cases. Cases are grouped by SuiteId, the suite's StudioIdentifier string.
        /// For example, c1 and c2 in S1 and c3 in S2 give {S1:[c1,c2], S2:[c3]}.
        /// </summary>
        private async Task<SyncResults> ExportSelectedTestCases(IEnumerable<TestRailTestCase> selectedTestCases,
            Core.RestApi.Model.TestRailProject trProject, RxSolution studioSolution, IntervalProgress<string> progress)
        {
            RxSolution solutionForExport = new RxSolution
            {
                Name = studioSolution.Name,
                RxProjects = new List<RxProject>()
            };

            Dictionary<string, List<TestRailTestCase>> groupedByTestSuiteIds = selectedTestCases.GroupBy(tc => tc.SuiteId)
                .ToDictionary(g => g.Key, g => g.ToList());

            foreach (RxProject rxProject in studioSolution.RxProjects)
            {
                RxProject projectForExport = new RxProject()
                {
                    Name = rxProject.Name,
                    StudioIdentifier = rxProject.StudioIdentifier,
                    TestSuites = new List<RxTestSuite>()
                };

                foreach (RxTestSuite rxTestSuite in rxProject.TestSuites)
                {
                    // Suites with no selected case are skipped entirely.
                    if (groupedByTestSuiteIds.ContainsKey(rxTestSuite.StudioIdentifier.ToString()))
                    {
                        HashSet<string> selectedCaseIds = groupedByTestSuiteIds[rxTestSuite.StudioIdentifier.ToString()].Select(tc => tc.Id).ToHashSet();

                        // create a tempSuite in which we pull forward only the test cases
                        // that were selected by users so that we have a tree that's
                        // adhere to the structure of TestRail (excluding test cases that
                        // were not in scope)
                        RxTestSuite tempSuite = new RxTestSuite
                        {
                            Name = rxTestSuite.Name,
                            StudioIdentifier = rxTestSuite.StudioIdentifier,
                            ParentIdentifier = rxTestSuite.ParentIdentifier
                        };

                        List<RxTestSuiteItem> filterResult = FilterChildItemsRecursively(rxTestSuite.ChildItems, selectedCaseIds);

                        // A suite whose filtering leaves nothing is dropped, so no empty suite is
                        // exported.
                        if (filterResult.Any())
                        {
                            tempSuite.ChildItems = filterResult;
                            projectForExport.TestSuites.Add(tempSuite);
                        }
                    }
                }

                if (projectForExport.TestSuites.Any())
                {
                    // RxProjects can hold any sequence (Export assigns a Where query to it), so
                    // the list is copied, extended and assigned back instead of being added to in
                    // place.
                    List<RxProject> existingProjects = solutionForExport.RxProjects.ToList();
                    existingProjects.Add(projectForExport);
                    solutionForExport.RxProjects = existingProjects;
                }
            }

            // The suite list is taken from the reduced solution, so only the rebuilt suites are
            // sent.
            var suites = solutionForExport.AllSuites.ToList();

            if (trProject == null)
            {
                return await PerformExportOperations(null, solutionForExport, progress, suites);
            }

            // Applies the same permission branching as Export, but to the reduced solution.
            var canSyncResult = IsSyncAllowed(trProject, solutionForExport, false);

            switch (canSyncResult)
            {
                case SyncAllowed.NoSingleSuiteError:
                    SynchronizationWizardErrorHelper.ShowSingleSuiteError(ErrorViewModel, ResultMode.Export, trProject.ProjectSuiteMode);
                    OnPropertyChanged(nameof(ErrorViewModel));
                    return null;

                case SyncAllowed.YesSingleSuiteWarning:
                    SynchronizationWizardErrorHelper.ShowSingleSuiteInfo(ErrorViewModel, Severity.Warning, ResultMode.Export, trProject.ProjectSuiteMode);
                    OnPropertyChanged(nameof(ErrorViewModel));
                    return await PerformExportOperations(trProject, solutionForExport, progress, suites);

                case SyncAllowed.Yes:
                    return await PerformExportOperations(trProject, solutionForExport, progress, suites);

                default:
                    throw new InvalidOperationException(ExceptionLocalization.UnknownSyncAllowed);
            }
        }

        /// <summary>
        /// Used to recursively create the new tree for the export
        /// that contains only the selected test cases by users
        /// </summary>
        private List<RxTestSuiteItem> FilterChildItemsRecursively(IEnumerable<RxTestSuiteItem> childItems, HashSet<string> selectedCaseIds)
        {
            // Returns a new list. Selected cases are kept as the same objects, while smart folders
            // are rebuilt with only their surviving children, and folders left empty are omitted.
            // For example, F{c1, G{c2}} with only c2 selected becomes F'{G'{c2}}.
            List<RxTestSuiteItem> filteredChildItems = new List<RxTestSuiteItem>();

            foreach (RxTestSuiteItem childSuiteItem in childItems)
            {
                if (childSuiteItem is RxTestCase testCase)
                {
                    if (selectedCaseIds.Contains(testCase.StudioIdentifier.ToString()))
                    {
                        filteredChildItems.Add(testCase);
                    }
                }
                else if (childSuiteItem is RxSmartFolder smartFolder)
                {
                    List<RxTestSuiteItem> filterResult = FilterChildItemsRecursively(smartFolder.ChildItems, selectedCaseIds);

                    if (filterResult.Any())
                    {
                        RxSmartFolder tempSmartFolder = new RxSmartFolder()
                        {
                            Name = smartFolder.Name,
                            StudioIdentifier = smartFolder.StudioIdentifier,
                            ParentIdentifier = smartFolder.ParentIdentifier,
                            ChildItems = filterResult
                        };
                        filteredChildItems.Add(tempSmartFolder);
                    }
                }
            }

            return filteredChildItems;
        }

        private void HandleProgressChanged(object sender,
            IntervalProgressChangedEventArgs<string> intervalProgressChangedEventArgs)
        {
            // Scales the fraction to a whole percent by truncation, so 0.456 becomes 45.
            ProgressViewModel.Value = (int)(intervalProgressChangedEventArgs.Value * 100d);
            ProgressViewModel.Status = intervalProgressChangedEventArgs.TaskName.Value;
        }

        /// <summary>
        /// The selected project that items should be exported to.
        /// </summary>
        public TestRailProject SelectedProject
        {
            get => selectedProject;
            set
            {
                // Every assignment also recomputes the information text, which reads
                // loadedStudioSolution.
                SetProperty(ref selectedProject, value);
                UpdateImportExportDataInformation();
            }
        }

        /// <inheritdoc />
        public override void OnMovedToPreviousPage()
        {
            // Drops the pages of this type before the base class handles going back.
            pageSource.RemovePages<WizardExportViewModel>();
            base.OnMovedToPreviousPage();
        }

        private void UpdateTreeView(TestRailProject testRailProject)
        {
            TestRailProject[] projectArray = { testRailProject };

            // Replaces the previous tree view model with a new one that holds a single root.
            TreeViewModel = new TreeViewModel<TestRailProject, TestRailTestSuite>(this, projectArray);
        }
    }
}
