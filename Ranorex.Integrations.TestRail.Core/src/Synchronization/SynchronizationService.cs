/*
 * Synchronizes the open Studio solution with a TestRail project and keeps the links between the
 * two sides in a stored SyncData object. SyncToRanorexAsync and SyncToTestRailAsync share one
 * order: load SyncData, narrow the solution to the suites in scope, compute changes, reject
 * duplicate test suites in the open solution, apply the changes on the target side, rewrite stored
 * identifiers from the returned ID mappings, then save while keeping the stored
 * AutomaticSyncConfiguration flag. SyncBothDirectionsAsync runs an import and then an export,
 * fetching live data again in between. SyncTestCasesToRanorexAsync builds projects, suites, smart
 * folders and test cases itself and applies them in up to three passes, since each pass needs
 * identifiers the previous one returned.
 */
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.Extensions;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
using Ranorex.Libs.LightInject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    ///     Implements all TestRail synchronization related operations
    /// </summary>
    sealed class SynchronizationService : ISynchronizationService
    {
        /// <summary>
        /// Written to only by GetTestRunsAsync and SyncTestCasesToRanorexAsync.
        /// </summary>
        readonly static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        readonly RestApi.ITestRailApiWrapper apiWrapper;
        readonly IIntegrationStudioService studioService;
        readonly ITestRailDataAccess testRailDataAccess;
        /// <summary>
        /// Shared persisted sync state; methods reload it with Load() at each step instead of
        /// caching it, and callers guard against a null result with ?. and ??.
        /// </summary>
        readonly IDataStore<global::Ranorex.Integrations.TestRail.Core.Synchronization.Metadata.SyncData> store;
        /// <summary>
        /// Applies export changes to TestRail; it is built over the same data access object this
        /// service uses.
        /// </summary>
        readonly TestRailService trService;

        public SynchronizationService(RestApi.ITestRailApiWrapper apiWrapper, IIntegrationStudioService studioService, ITestRailDataAccess testRailDataAccess)
        {
            this.apiWrapper = apiWrapper;
            this.studioService = studioService;
            this.testRailDataAccess = testRailDataAccess;

            // The store is resolved from the service locator once, so every method of this
            // instance works against the same store.
            store = Libs.Services.Locator.GetInstance<IDataStore<global::Ranorex.Integrations.TestRail.Core.Synchronization.Metadata.SyncData>>();

            trService = new TestRailService(this.testRailDataAccess);
        }

        /// <inheritdoc cref="ISynchronizationService.ValidatePrerequisites"/>
        public async Task<ValidationResult> ValidatePrerequisites()
        {
            return await Prerequisites.Default.Validate(apiWrapper, store);
        }

        /// <inheritdoc cref="ISynchronizationService.GetTestRailProjectInfos"/>
        public Task<IEnumerable<TestRailProjectInfo>> GetTestRailProjectInfos()
        {
            return testRailDataAccess.GetProjectInfosAsync();
        }

        /// <inheritdoc cref="ISynchronizationService.GetAvailableStudioSolutionsWithProjectsAsync" />
        public Task<Opt<RxSolution>> GetAvailableStudioSolutionsWithProjectsAsync()
        {
            // GetCurrentlyOpenRxSolution is synchronous; Task.Run moves it off the caller's
            // thread, and the Opt it yields has no value when no solution is open.
            return Task.Run(() =>
            {
                return studioService.GetCurrentlyOpenRxSolution();
            });
        }

        /// <inheritdoc cref="ISynchronizationService.SyncBothDirectionsAsync"/>
        public async Task<SyncResults> SyncBothDirectionsAsync(IntervalProgress<string> progress)
        {
            // The second arguments grow 0.25, 0.5, 0.75, 1, so each reads as the end point of its
            // sub-task within the parent range: fetch, import, fetch again, export.
            var subTaskFetch1 = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskFetchData), 0.25);
            var importProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskLoadData), 0.5);
            var subTaskFetch2 = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskFetchData), 0.75);
            var exportProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskLoadData), 1);

            var fetchResult = await FetchLiveDataAsync(subTaskFetch1);
            // Item2 is the TestRail project and Item1 the solution, the reverse of the tuple
            // order, to match the parameter order of SyncToRanorexAsync.
            var importResults = await SyncToRanorexAsync(fetchResult.Item2, fetchResult.Item1, importProgress);
            importProgress.Report(1.0);

            // Live data is fetched again because the import has just changed the Studio solution
            // and saved new SyncData; the first fetch would give the export an outdated view.
            var fetchResult2 = await FetchLiveDataAsync(subTaskFetch2);
            var syncData = store.Load();
            // The export is limited to RanorexSuites from the SyncData the import just saved.
            // FetchLiveDataAsync has already thrown if no SyncData exists, so Load is not null
            // here.
            var exportResults = await SyncToTestRailAsync(fetchResult2.Item2, fetchResult2.Item1, exportProgress, syncData.RanorexSuites.ToList());
            exportProgress.Report(1.0);

            return SyncResults.Combine(importResults, exportResults);
        }

        /// <inheritdoc cref="ISynchronizationService.SyncToRanorexAsync"/>
        public async Task<SyncResults> SyncToRanorexAsync(TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress)
        {
            // End points 0.1, 0.9 and 1.0 give a short load phase, a long apply phase and a short
            // save phase.
            var loadProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskLoadData), 0.1);
            var applyProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskUploadData), 0.9);
            var saveProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskSaveData), 1.0);

            studioSolution.CheckNotNull(nameof(studioSolution));
            testRailProject.CheckNotNull(nameof(testRailProject));

            // With nothing stored yet, an empty SyncData is used, so a first import starts with no
            // links.
            var syncData = store.Load() ?? new SyncData();
            loadProgress.Report(0.5);

            // Suites not listed in the stored RanorexSuites are removed from the passed solution
            // before diffing, so they are kept out of the comparison.
            studioSolution.RemoveTestSuitesNotIn(syncData.RanorexSuites);

            // The result carries the Studio changes to apply and a new SyncData, which is then
            // corrected with the identifiers the Studio assigns.
            var syncResult = SyncToRanorexLogic.SyncToRanorex(testRailProject, studioSolution, syncData);
            loadProgress.Report(1.0);

            // Prior to applying changes, check for duplicate suites and throw exception if found
            var openSolution = studioService.GetCurrentlyOpenRxSolution();
            // The check uses the currently open solution, not the narrowed studioSolution
            // argument, and it runs before any change is applied or saved, so a duplicate stops
            // the sync with nothing written.
            if (openSolution.HasValue)
            {
                SynchronizationValidator.ValidateDuplicateTestSuites(openSolution.Value);
            }

            // The returned mapping goes from identifiers used in the changes to the identifiers
            // the Studio actually assigned. UpdateRanorexIds writes these into SyncData so later
            // syncs can find the created items.
            var idMappings = await studioService.ApplyChangesAsync(syncResult.StudioChanges, applyProgress);
            syncResult.SyncData.UpdateRanorexIds(idMappings);
            applyProgress.Report(1.0);

            // The store is loaded again just before saving, so the AutomaticSyncConfiguration flag
            // keeps its latest saved value rather than the one read at the start; with nothing
            // stored it becomes false.
            var currentStore = store.Load();
            syncResult.SyncData.AutomaticSyncConfiguration = currentStore?.AutomaticSyncConfiguration ?? false;
            store.Save(syncResult.SyncData);
            saveProgress.Report(1.0);
            // The view is refreshed only after the new SyncData has been saved.
            studioService.UpdateView();

            return syncResult;
        }

        /// <inheritdoc cref="ISynchronizationService.SyncToTestRailAsync"/>
        public async Task<SyncResults> SyncToTestRailAsync(TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress, IReadOnlyList<RxTestSuite> suitesToExport)
        {
            var loadProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskLoadData), 0.1);
            var applyProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskUploadData), 0.9);
            var saveProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskSaveData), 1.0);

            studioSolution.CheckNotNull(nameof(studioSolution));

            var syncData = store.Load();
            loadProgress.Report(1.0);

            // The solution is narrowed to the suites the caller chose. From
            // SyncBothDirectionsAsync these are the suites already recorded in SyncData.
            studioSolution.RemoveTestSuitesNotIn(suitesToExport);

            // The logic takes the project wrapped in an Opt, while TestRailService.ApplyChanges
            // below takes it directly.
            var syncResult = SyncToTestRailLogic.SyncToTestRail(testRailProject.ToOpt(), studioSolution, syncData);

            // Prior to applying changes, check for duplicate suites and throw exception if found
            var openSolution = studioService.GetCurrentlyOpenRxSolution();
            if (openSolution.HasValue)
            {
                SynchronizationValidator.ValidateDuplicateTestSuites(openSolution.Value);
            }

            // TestRailService returns the identifiers TestRail assigned to created items, and
            // UpdateTestRailIds stores them so the next sync can match those items.
            var idMappings = await trService.ApplyChanges(syncResult.TestRailChanges, testRailProject, applyProgress);
            syncResult.SyncData.UpdateTestRailIds(idMappings);
            applyProgress.Report(1.0);

            var currentStore = store.Load();
            syncResult.SyncData.AutomaticSyncConfiguration = currentStore?.AutomaticSyncConfiguration ?? false;
            store.Save(syncResult.SyncData);
            saveProgress.Report(1.0);
            studioService.UpdateView();

            return syncResult;
        }

        /// <inheritdoc cref="ISynchronizationService.GetTestRunsAsync"/>
        public async Task<IDictionary<TestRailRunId, string>> GetTestRunsAsync(TestRailProject project, TestRailSuiteId suiteId)
        {
            // Runs of the suite are keyed by run ID; runs that belong to plans are added to the
            // same dictionary below.
            var testRuns = await apiWrapper.GetRunsAsync(project.Id, suiteId);
            var result = testRuns.ToDictionary(run => new TestRailRunId(run.Id.Value), run => run.Name);

            // Also get plan runs
            var plans = (await apiWrapper.GetPlansAsync(project.Id))
                .SelectMany(p => p.Where(kvp => kvp.Key == "id" && int.TryParse(kvp.Value.ToString(), out _)))
                .Select(kvp => new TestRailPlanId(int.Parse(kvp.Value.ToString())));
            // Each plan arrives as key/value pairs. Only an "id" entry whose value parses as an
            // integer becomes a plan ID, so plans without one are skipped. Each plan is then
            // fetched on its own.
            foreach (var plan in plans)
            {
                try
                {
                    // A plan keeps its runs under its entries; each run's "id" value is parsed as
                    // an integer and its "name" value is read as a string.
                    var planDetail = await apiWrapper.GetPlanAsync(plan);
                    var runPairs = planDetail.Entries
                        .SelectMany(e => e.Runs.ToDictionary(r => new TestRailRunId(int.Parse(r["id"].ToString())), r => r["name"].ToString()));
                    foreach (var kv in runPairs)
                        result.Add(kv.Key, kv.Value);
                }
                catch (ClientException ex)
                {
                    // Only ClientException is logged and swallowed, so an unreadable plan is
                    // skipped and the loop goes on; any other exception ends the whole call.
                    logger.Error("Client exception caught in GetTestRunAsync: " + ex.ToString());
                    // ignore exceptions when retrieving a single plan, some plans can't be retrieved because for instance they are in a future milestone or for other reasons
                }
            }
            return result;
        }

        /// <inheritdoc cref="ISynchronizationService.LoadRequiredFieldsIntoSyncData" />
        public async Task LoadRequiredFieldsIntoSyncDataAsync(Opt<TestRailProject> projectOpt)
        {
            // SyncData is read once, before the API calls, and the saved copy is rebuilt from this
            // loaded instance.
            var syncData = store.Load();
            // TemplateInfo is set on the same project object the two field loads receive next, so
            // it is in place before they run.
            await TrySetTemplateInfoToProjectAsync(projectOpt);
            var caseFields = await LoadRequiredCaseFieldsAsync(projectOpt);
            var resultFields = await LoadRequiredResultFieldsAsync(projectOpt);
            var updatedSyncData = syncData.RecreateWithUpdatedFields(caseFields, resultFields);
            // The flag comes from the data loaded at the start of this method, or false when none
            // was stored.
            updatedSyncData.AutomaticSyncConfiguration = syncData?.AutomaticSyncConfiguration ?? false;
            store.Save(updatedSyncData);
        }

        /// <inheritdoc cref="ISynchronizationService.IsSynched"/>
        public bool IsSynched(RxTestSuite suite)
        {
            // A suite counts as synchronized when a stored suite record has a Studio side with the
            // same StudioIdentifier. Records without a Studio side never match, and with nothing
            // stored the answer is false.
            return store.Load()?.TestSuites.Any(si => si.Ranorex?.StudioIdentifier == suite.StudioIdentifier) ?? false;
        }

        /// <inheritdoc cref="ISynchronizationService.GetTestCasesForExportAsync"/>
        public async Task<IEnumerable<TestRailCase>> GetTestCasesForExportAsync(TestRailProjectId projectId, TestRailSuiteId suiteId)
        {
            // Each API case is copied field by field. IsAutomated is true only when
            // Custom_automation_type equals 1; a missing type becomes 0 and counts as not
            // automated.
            var cases = await apiWrapper.GetCasesForSuiteAsync(projectId, suiteId);
            var result = new List<TestRailCase>();
            foreach (var c in cases)
            {
                var testCase = new TestRailCase
                {
                    Id = new TestRailCaseId(c.Id.Value),
                    Name = c.Title,
                    Content = c.Custom_steps,
                    IsAutomated = c.Custom_automation_type.GetValueOrDefault() == 1,
                    ParentId = new TestRailSuiteId(c.Suite_id.Value)
                };
                result.Add(testCase);
            }
            return result;
        }

        /// <inheritdoc cref="ISynchronizationService.SyncTestCasesToRanorexAsync"/>
        public async Task<SyncResults> SyncTestCasesToRanorexAsync(TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress,
            IEnumerable<TestCaseSuiteMapping> testCaseMappings,
            IEnumerable<TestRailSuite> selectedSuites = null)
        {
            // Here the load phase covers the per-suite section and case requests, so it ends at
            // 0.3.
            var loadProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskLoadData), 0.3);
            var applyProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskUploadData), 0.8);
            var saveProgress = progress.CreateSubTask(new Name(ProgressLocalization.SubTaskSaveData), 1.0);

            testRailProject.CheckNotNull(nameof(testRailProject));
            studioSolution.CheckNotNull(nameof(studioSolution));

            // Only enabled mappings are used, and a null list counts as empty. If there are no
            // enabled mappings and no selected suites, the call throws before it reads the store
            // or changes the Studio.
            var mappingsList = testCaseMappings?.Where(m => m.IsEnabled).ToList() ?? new List<TestCaseSuiteMapping>();
            var additionalSuites = selectedSuites?.ToList() ?? new List<TestRailSuite>();
            
            if (!mappingsList.Any() && !additionalSuites.Any())
            {
                throw new InvalidOperationException(ExceptionLocalization.NoEnabledTestCaseMappings);
            }

            // The project already linked in SyncData is preferred, so an existing link is kept; on
            // a first import the passed project is used.
            var syncData = store.Load() ?? new SyncData();
            var projectForSyncData = syncData.TestRailProject ?? testRailProject;
            if (projectForSyncData == null)
            {
                var projectInfo = (await testRailDataAccess.GetProjectInfosAsync())
                    .FirstOrDefault(p => p.Id == testRailProject.Id);
                if (projectInfo != null)
                {
                    projectForSyncData = await testRailDataAccess.GetProjectAsync(projectInfo, null);
                }
                else
                {
                    throw new InvalidOperationException($"Cannot resolve TestRail project with ID {testRailProject.Id}");
                }
            }

            // Both lists are filled with provisional identifiers from SuperId.NewId, which are
            // replaced once the Studio returns the identifiers it actually assigned.
            var studioChangesList = new List<StudioChange>();
            var newSyncInfos = new List<SyncInfo>();
            
            logger.Info($"Importing test cases into test suite '{studioSolution.Name}' in project '{studioSolution.Name}'");
            // Suites are collected in first-seen order, with no duplicate TestRail suite IDs:
            // first from mappings, then from the selected suites, and the name comes from
            // whichever source listed the suite first. Example: mappings for suite 5 plus selected
            // suites 5 and 7 give [5, 7].
            var suitesToImport = new List<Tuple<TestRailSuiteId, string>>();
            
            foreach (var mapping in mappingsList)
            {
                if (!suitesToImport.Any(s => s.Item1 == mapping.TestRailSuiteId))
                {
                    suitesToImport.Add(Tuple.Create(mapping.TestRailSuiteId, mapping.TestRailSuiteName));
                }
            }
            
            foreach (var suite in additionalSuites)
            {
                if (!suitesToImport.Any(s => s.Item1 == suite.Id))
                {
                    suitesToImport.Add(Tuple.Create(suite.Id, suite.Name));
                }
            }
            
            // These map TestRail suites to their Studio test suite and project, and TestRail
            // sections to smart folders. They hold both identifiers reused from SyncData and new
            // provisional ones.
            var createdSuiteIds = new Dictionary<TestRailSuiteId, SuperId>();
            var createdProjectIds = new Dictionary<TestRailSuiteId, SuperId>();
            var createdSectionIds = new Dictionary<TestRailSectionId, SuperId>();
            var testCasesToImport = new List<TestRailCase>();

            // Lookups of links already stored, keyed by TestRail ID. Records missing either side
            // are left out, and when a TestRail ID repeats, the first record wins.
            var existingSuiteIds = syncData.TestSuites
                .Where(si => si.TestRail != null && si.Ranorex != null)
                .GroupBy(si => si.TestRail.Id)
                .ToDictionary(g => g.Key, g => g.First().Ranorex.StudioIdentifier);
            // The parent of a stored Studio suite is treated as the project to reuse for that
            // TestRail suite.
            var existingProjectIdBySuiteId = syncData.TestSuites
                .Where(si => si.TestRail != null && si.Ranorex != null)
                .GroupBy(si => si.TestRail.Id)
                .ToDictionary(g => g.Key, g => g.First().Ranorex.ParentIdentifier);
            var existingSectionIds = syncData.Sections
                .Where(si => si.TestRail != null && si.Ranorex != null)
                .GroupBy(si => si.TestRail.Id)
                .ToDictionary(g => g.Key, g => g.First().Ranorex.StudioIdentifier);
            var existingCaseIds = syncData.Cases
                .Where(ci => ci.TestRail != null && ci.Ranorex != null)
                .GroupBy(ci => ci.TestRail.Id)
                .ToDictionary(g => g.Key, g => g.First().Ranorex.StudioIdentifier);

            foreach (var suiteInfo in suitesToImport)
            {
                var suiteId = suiteInfo.Item1;
                var suiteName = suiteInfo.Item2;
                
                // A suite is reused only when both its Studio suite and that suite's parent are
                // known. Otherwise a new project and a new test suite are created, both named
                // after the TestRail suite.
                if (existingSuiteIds.TryGetValue(suiteId, out var existingSuiteRxId)
                    && existingProjectIdBySuiteId.TryGetValue(suiteId, out var existingProjectId))
                {
                    createdSuiteIds[suiteId] = existingSuiteRxId;
                    createdProjectIds[suiteId] = existingProjectId;
                }
                else
                {
                    // Each newly imported TestRail suite gets its own Studio project under the
                    // solution, and the new test suite goes inside that project.
                    var rxProject = new RxProject
                    {
                        Name = suiteName,
                        StudioIdentifier = SuperId.NewId(),
                        ParentIdentifier = studioSolution.StudioIdentifier,
                        TestSuites = new List<RxTestSuite>()
                    };

                    logger.Info($"[RNX-8763] Creating project '{rxProject.Name}' for TestRail suite {suiteId}");
                    studioChangesList.Add(StudioChange.Create(rxProject));
                    newSyncInfos.Add(new ProjectSyncInfo(rxProject));
                    createdProjectIds[suiteId] = rxProject.StudioIdentifier;

                    var rxTestSuite = new RxTestSuite
                    {
                        Name = suiteName,
                        StudioIdentifier = SuperId.NewId(),
                        ParentIdentifier = rxProject.StudioIdentifier
                    };

                    // The TestRail side of the new link is built locally from the known ID and
                    // name, with no API call, and is marked automated.
                    var trSuite = new TestRailSuite
                    {
                        Id = suiteId,
                        Name = suiteName,
                        ParentId = testRailProject.Id,
                        IsAutomated = true
                    };

                    logger.Info($"Creating test suite '{rxTestSuite.Name}' for TestRail suite {suiteId}");
                    studioChangesList.Add(StudioChange.Create(rxTestSuite));
                    newSyncInfos.Add(new TestSuiteSyncInfo(rxTestSuite, trSuite));
                    createdSuiteIds[suiteId] = rxTestSuite.StudioIdentifier;
                }

                // Sections are fetched per suite. sectionParentMap holds each section's parent
                // section ID, which is null for top-level sections.
                var allSectionsInSuite = await apiWrapper.GetSectionsAsync(testRailProject.Id, suiteId);
                var sectionParentMap = allSectionsInSuite
                    .Where(s => s.Id.HasValue)
                    .ToDictionary(s => new TestRailSectionId(s.Id.Value), s => s.Parent_id);
                
                // Sections are handled in the order the API lists them. A section finds its
                // parent's smart folder only if the parent is already stored or came earlier in
                // this loop; otherwise its folder goes directly under the test suite. Example: a
                // new section 12 listed before its new parent 10 is placed under the suite.
                foreach (var section in allSectionsInSuite)
                {
                    var sectionId = new TestRailSectionId(section.Id.Value);
                    
                    // A section that is already linked is not created again, and its stored folder
                    // still serves as the parent for sections that follow.
                    if (existingSectionIds.TryGetValue(sectionId, out var existingSectionRxId))
                    {
                        createdSectionIds[sectionId] = existingSectionRxId;
                        continue;
                    }
                    
                    // The default parent is the suite's Studio identifier, whether reused or newly
                    // created.
                    var parentId = createdSuiteIds[suiteId];
                    if (sectionParentMap.TryGetValue(sectionId, out var parentSectionId) && parentSectionId.HasValue)
                    {
                        var parentSectionTrId = new TestRailSectionId(parentSectionId.Value);
                        if (createdSectionIds.TryGetValue(parentSectionTrId, out var parentRxSectionId))
                        {
                            parentId = parentRxSectionId;
                        }
                    }

                    var rxSmartFolder = new RxSmartFolder
                    {
                        Name = section.Name,
                        StudioIdentifier = SuperId.NewId(),
                        ParentIdentifier = parentId
                    };

                    // On the TestRail side, the parent is the parent section, or the suite itself
                    // for a top-level section; that is why both are cast to the common TestRailId
                    // type.
                    var trSection = new TestRailSection
                    {
                        Id = sectionId,
                        Name = section.Name,
                        ParentId = parentSectionId.HasValue ? (TestRailId)new TestRailSectionId(parentSectionId.Value) : suiteId
                    };
                    
                    logger.Info($"Creating SmartFolder '{rxSmartFolder.Name}' for TestRail section {section.Id}");
                    studioChangesList.Add(StudioChange.Create(rxSmartFolder));
                    newSyncInfos.Add(new SectionSyncInfo(rxSmartFolder, trSection));
                    createdSectionIds[trSection.Id] = rxSmartFolder.StudioIdentifier;
                }

                // Cases are fetched only for suites with enabled mappings. A suite added only
                // through selectedSuites gets its project, suite and folders but no test cases.
                var suiteMappings = mappingsList.Where(m => m.TestRailSuiteId.Equals(suiteId)).ToList();
                if (suiteMappings.Any())
                {
                    var allCasesInSuite = await apiWrapper.GetCasesForSuiteAsync(testRailProject.Id, suiteId);
                    
                    foreach (var caseMapping in suiteMappings)
                    {
                        // A mapping dropped here, because its case is not in the suite or is not
                        // automated, is reported again as not found in the case loop below.
                        var trCase = allCasesInSuite.FirstOrDefault(c => c.Id.Value == caseMapping.TestRailCaseId.Value);
                        
                        if (trCase != null)
                        {
                            // Only automation type 1 is imported. A case with no automation type
                            // (null) also fails this test and is skipped.
                            if (trCase.Custom_automation_type != 1)
                            {
                                logger.Info($"Skipping TestRail test case '{trCase.Title}' ({caseMapping.TestRailCaseId}) because Automation type is not Ranorex.");
                                continue;
                            }

                            // The parent is stored as a section ID even for a case without a
                            // section; that case gets -1, which matches no created section, so the
                            // case loop falls back to the suite.
                            var testCase = new TestRailCase
                            {
                                Id = caseMapping.TestRailCaseId,
                                Name = trCase.Title,
                                Content = trCase.Custom_steps,
                                IsAutomated = true,
                                ParentId = new TestRailSectionId(trCase.Section_id.GetValueOrDefault(-1))
                            };

                            testCasesToImport.Add(testCase);
                        }
                    }
                }
            }

            loadProgress.Report(1.0);

            // Changes are applied in passes: projects and suites first, then smart folders, then
            // test cases. Each later pass can then point at parents the Studio has already created
            // under their actual identifiers.
            var orderedStudioChanges = studioChangesList.Where(c => c.Item is RxProject || c.Item is RxTestSuite).ToList();
            var smartFolderChanges = studioChangesList.Where(c => c.Item is RxSmartFolder).ToList();

            var studioChanges = new StudioChangeCollection(orderedStudioChanges);
            
            // Runs once, before the first pass, while no Studio change has been applied.
            var openSolution = studioService.GetCurrentlyOpenRxSolution();
            if (openSolution.HasValue)
            {
                SynchronizationValidator.ValidateDuplicateTestSuites(openSolution.Value);
            }
            
            var idMappings = await studioService.ApplyChangesAsync(studioChanges, applyProgress);
            // allIdMappings gathers the provisional-to-actual identifiers from every pass, so
            // later passes and the stored records can be rewritten.
            var allIdMappings = idMappings.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            if (smartFolderChanges.Any())
            {
                // A folder whose parent was created in the first pass is given that parent's
                // actual identifier. A parent that is an existing item, or another new folder in
                // this same batch, is not in the map and stays as it is.
                foreach (var change in smartFolderChanges)
                {
                    var sf = (RxSmartFolder)change.Item;
                    if (allIdMappings.TryGetValue(sf.ParentIdentifier, out var newParentId))
                    {
                        sf.ParentIdentifier = newParentId;
                    }
                }
                
                var sfChanges = new StudioChangeCollection(smartFolderChanges);
                var sfIdMappings = await studioService.ApplyChangesAsync(sfChanges, applyProgress);
                
                foreach (var mapping in sfIdMappings)
                {
                    allIdMappings[mapping.Key] = mapping.Value;
                }
            }

            // The three lookups are rewritten to actual identifiers. ToList snapshots the entries
            // so each dictionary can be assigned to while looping over it.
            foreach (var kvp in createdProjectIds.ToList())
            {
                if (allIdMappings.TryGetValue(kvp.Value, out var actualId))
                {
                    createdProjectIds[kvp.Key] = actualId;
                }
            }

            foreach (var kvp in createdSuiteIds.ToList())
            {
                if (allIdMappings.TryGetValue(kvp.Value, out var actualId))
                {
                    createdSuiteIds[kvp.Key] = actualId;
                }
            }

            foreach (var kvp in createdSectionIds.ToList())
            {
                if (allIdMappings.TryGetValue(kvp.Value, out var actualId))
                {
                    createdSectionIds[kvp.Key] = actualId;
                }
            }
            
            // Records created so far get their actual Studio identifiers; the assignment changes
            // the Studio-side object each record holds.
            foreach (var info in newSyncInfos)
            {
                if (info.Ranorex != null && allIdMappings.TryGetValue(info.Ranorex.StudioIdentifier, out var newId))
                {
                    info.Ranorex.StudioIdentifier = newId;
                }
            }

            var testCasesList = new List<StudioChange>();
            var testCaseSyncInfos = new List<CaseSyncInfo>();
            
            // Each enabled mapping whose case was collected and is not yet linked becomes one new
            // test case. It goes under its section's folder, or under the suite's test suite when
            // the section has no folder.
            foreach (var mapping in mappingsList)
            {
                var trCase = testCasesToImport.FirstOrDefault(tc => tc.Id.Equals(mapping.TestRailCaseId));
                if (trCase == null)
                {
                    logger.Warn($"TestRail test case {mapping.TestRailCaseId} not found, skipping.");
                    continue;
                }

                // Cases already linked in SyncData are skipped, so running the import again does
                // not create duplicate test cases.
                if (existingCaseIds.ContainsKey(mapping.TestRailCaseId))
                {
                    continue;
                }

                // The cast holds because every collected case had its ParentId built as a
                // TestRailSectionId.
                var parentId = (TestRailSectionId)trCase.ParentId;
                SuperId actualParentId;
                
                if (createdSectionIds.TryGetValue(parentId, out var mappedParentId))
                {
                    actualParentId = mappedParentId;
                    logger.Info($"Creating test case '{trCase.Name}' under SmartFolder (section): {mappedParentId}");
                }
                else if (createdSuiteIds.TryGetValue(mapping.TestRailSuiteId, out var suiteParentId))
                {
                    actualParentId = suiteParentId;
                    logger.Info($"Creating test case '{trCase.Name}' under test suite (no section): {suiteParentId}");
                }
                else
                {
                    logger.Warn($"Parent section or suite ID not found for test case {trCase.Name}, skipping.");
                    continue;
                }

                var rxTestCase = new RxTestCase
                {
                    Name = trCase.Name,
                    StudioIdentifier = SuperId.NewId(),
                    ParentIdentifier = actualParentId
                };

                testCasesList.Add(StudioChange.Create(rxTestCase));
                testCaseSyncInfos.Add(new CaseSyncInfo(rxTestCase, trCase));
            }
            
            // The third pass runs only when there are new test cases; their records then get
            // actual identifiers and join newSyncInfos.
            if (testCasesList.Any())
            {
                var tcChanges = new StudioChangeCollection(testCasesList);
                var tcIdMappings = await studioService.ApplyChangesAsync(tcChanges, applyProgress);
                
                foreach (var info in testCaseSyncInfos)
                {
                    if (info.Ranorex != null && tcIdMappings.TryGetValue(info.Ranorex.StudioIdentifier, out var actualId))
                    {
                        info.Ranorex.StudioIdentifier = actualId;
                    }
                }
                
                newSyncInfos.AddRange(testCaseSyncInfos);
            }
            
            applyProgress.Report(1.0);

            // New records are merged into the stored ones. A record with both sides is added only
            // if no stored record has the same TestRail ID, and a record with only a Studio side
            // only if its StudioIdentifier is new. Records with no Studio side are dropped.
            var allSyncInfos = new List<SyncInfo>(syncData.All);
            foreach (var info in newSyncInfos)
            {
                if (info.TestRail != null && info.Ranorex != null)
                {
                    if (!allSyncInfos.Any(i => i.TestRail != null && i.TestRail.Id == info.TestRail.Id))
                    {
                        allSyncInfos.Add(info);
                    }
                }
                else if (info.Ranorex != null && !allSyncInfos.Any(i => i.Ranorex != null && i.Ranorex.StudioIdentifier == info.Ranorex.StudioIdentifier))
                {
                    allSyncInfos.Add(info);
                }
            }

            // For each enabled mapping from this call, stored mappings with the same TestRail case
            // ID are replaced; mappings for other cases stay. The caller's mapping objects are
            // changed in place when their RanorexSuiteId is set.
            var caseMappings = new List<TestCaseSuiteMapping>(syncData.TestCaseToSuiteMappings);
            foreach (var mapping in mappingsList)
            {
                caseMappings.RemoveAll(m => m.TestRailCaseId.Equals(mapping.TestRailCaseId));
                
                if (createdSuiteIds.TryGetValue(mapping.TestRailSuiteId, out var rxSuiteId))
                {
                    mapping.RanorexSuiteId = rxSuiteId;
                }
                
                caseMappings.Add(mapping);
            }

            // A new SyncData is built rather than changing the loaded one. Field definitions and
            // the automatic sync flag carry over, and the project comes from projectForSyncData.
            var updatedSyncData = new SyncData(
                allSyncInfos,
                projectForSyncData,
                syncData.CaseFields,
                syncData.ResultFields,
                caseMappings
            );
            updatedSyncData.AutomaticSyncConfiguration = syncData.AutomaticSyncConfiguration;
            store.Save(updatedSyncData);
            saveProgress.Report(1.0);

            studioService.UpdateView();

            // The result lists the Studio changes from all passes, no TestRail changes, and the
            // SyncData that was just saved.
            var combinedChanges = new List<StudioChange>(studioChangesList);
            combinedChanges.AddRange(testCasesList);

            return new SyncResults(
                new StudioChangeCollection(combinedChanges),
                new TestRailChangeCollection(Enumerable.Empty<TestRailChange>()),
                updatedSyncData
            );
        }

        /// <inheritdoc cref="ISynchronizationService.MapTestCaseToRanorexSuite"/>
        public TestCaseSuiteMapping MapTestCaseToRanorexSuite(TestRailCaseId testRailCaseId, TestRailSuiteId testRailSuiteId,
                                                              string testRailCaseName, string testRailSuiteName,
                                                              SuperId ranorexSuiteId, string ranorexSuiteName)
        {
            // Only builds the mapping object; nothing is stored here. SyncTestCasesToRanorexAsync
            // is where mappings are written to SyncData.
            return new TestCaseSuiteMapping(
                testRailCaseId, testRailSuiteId,
                testRailCaseName, testRailSuiteName,
                ranorexSuiteId, ranorexSuiteName
            );
        }

        /// <summary>
        /// Keeps fields that are both required and active, leaving out any whose system name
        /// appears in FieldConfig.TestRailCaseFieldNamesInUse, compared case-insensitively in
        /// invariant culture. Result fields are filtered against this same case-field list.
        /// </summary>
        static IEnumerable<TestRailCustomField> FilterOutNotRequiredFields(IEnumerable<TestRailCustomField> fields)
        {
            var fieldsToIgnore = FieldConfig.TestRailCaseFieldNamesInUse.ToList();
            return fields.Where(f => f.IsRequired &&
                                     f.IsActive &&
                                     !fieldsToIgnore.Any(n => StringComparer.InvariantCultureIgnoreCase.Equals(f.SystemName, n)));
        }

        /// <summary>
        ///     Tries to get the template info and adds it to the project object.
        /// </summary>
        /// <param name="project">The project.</param>
        async Task TrySetTemplateInfoToProjectAsync(Opt<TestRailProject> project)
        {
            // Without a project, nothing is fetched and no template info is set.
            if (!project.HasValue)
            {
                return;
            }

            var projectValue = project.Value;
            // The template info is written onto the caller's project object instead of being
            // returned.
            projectValue.TemplateInfo = await TemplateInfoManager.TryUpdateTemplateInfoAsync(apiWrapper, store, projectValue.Id);
        }

        /// <summary>
        /// Custom case fields for the project are narrowed to the required ones before conversion;
        /// the result-field loader below does the same for result fields.
        /// </summary>
        async Task<FieldInfoCollection> LoadRequiredCaseFieldsAsync(Opt<TestRailProject> projectOpt)
        {
            var fields = await testRailDataAccess.GetCustomCaseFieldsForProjectAsync(projectOpt);
            return FilterOutNotRequiredFields(fields).ToFieldInfoCollection(projectOpt);
        }

        async Task<FieldInfoCollection> LoadRequiredResultFieldsAsync(Opt<TestRailProject> projectOpt)
        {
            var fields = await testRailDataAccess.GetCustomResultFieldsForProjectAsync(projectOpt);
            return FilterOutNotRequiredFields(fields).ToFieldInfoCollection(projectOpt);
        }

        /// <summary>
        /// Requires an open solution and stored SyncData that names a TestRail project; if either
        /// is missing, it throws InvalidOperationException before any API call. It then narrows the
        /// solution and the project to the items linked in SyncData.
        /// </summary>
        async Task<Tuple<RxSolution, TestRailProject>> FetchLiveDataAsync(IntervalProgress<string> progress)
        {
            var rxStudioSolution = studioService.GetCurrentlyOpenRxSolution();
            if (!rxStudioSolution.HasValue)
            {
                throw new InvalidOperationException(ExceptionLocalization.NoOpenSolutionFound);
            }

            var syncData = store.Load();
            if (syncData?.TestRailProject == null)
            {
                throw new InvalidOperationException(ExceptionLocalization.NoSyncDataFound);
            }

            // The project is fetched again by its stored ID, so the data reflects TestRail's
            // current state rather than the stored copy.
            var testRailProject = await testRailDataAccess.GetProjectAsync(syncData.TestRailProject.Id, progress);

            // get projects + subprojects
            rxStudioSolution.Value.RxProjects = rxStudioSolution.Value.GetProjectsInSync(syncData);

            // get suites
            testRailProject.TestSuites = testRailProject.GetSuitesInSync(syncData);

            // RxProjects has been replaced on the solution object the Studio service returned, and
            // that same object is returned.
            return Tuple.Create(rxStudioSolution.Value, testRailProject);
        }
    }
}
