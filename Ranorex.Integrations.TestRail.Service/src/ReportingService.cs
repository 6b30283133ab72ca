/*
 * Posts aggregated Ranorex test results to one TestRail run. QueueResults groups results by test
 * id and drops pending ones. It maps each group to an automated TestRail case through the sync
 * data and starts one asynchronous post per case. Each task is kept with its result in a
 * concurrent dictionary until it succeeds. End blocks on every task still tracked and wraps each
 * failure with case details. When report upload is requested and the suite builds a single PDF, it
 * hooks TestSuiteCompleted so the newest PDF is attached to the run or its plan entry. Results
 * queued after End are not awaited by that call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core.Testing;
using Ranorex.Core.Reporting;
using Ranorex.Integrations.TestRail.Core.Extensions;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Controls.Utils;

namespace Ranorex.Integrations.TestRail.Service
{
    internal sealed class ReportingService : Contracts.Integrations.IReportingService
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Fallbacks for callers that pass nothing: ten retries and a one-minute timeout per result
        /// post.
        /// </summary>
        public const int DefaultPostResultRetryCount = 10;
        public static readonly TimeSpan DefaultPostResultTimeOut = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Maps each in-flight post task to the aggregated result it sends; successful tasks remove
        /// themselves, so failed or unfinished ones remain for End to wait on and report.
        /// </summary>
        private readonly ConcurrentDictionary<Task, IResult> postResultTasks = new ConcurrentDictionary<Task, IResult>();
        private readonly TestRailRunId runId;
        private readonly ITestRailDataAccess trDataAccess;
        private readonly IDataStore<SyncData> syncDataStore;
        private readonly TimeSpan postResultTimeOut;
        private readonly int postResultRetryCount;
        private readonly string testSuiteName;
        private readonly bool uploadScreenshots;
        private readonly bool uploadReports;

        private readonly bool isAutoSync;
        private readonly string autoSyncSuiteName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingService"/> class.
        /// </summary>
        /// <param name="api">The test rail API instance.</param>
        /// <param name="syncDataStore">The synchronization data store instance.</param>
        /// <param name="runId">The run id to report to.</param>
        /// <param name="postResultRetryCount">The retry count in case of lost connection.</param>
        /// <param name="postResultTimeOut">Timeout value for posting test results in case of connection issues.</param>
        /// <param name="testSuiteName">Name of the test suite for filtering reports (optional).</param>
        /// <param name="uploadScreenshots">Whether to upload screenshots to TestRail (optional).</param>
        /// <param name="uploadReports">Whether to generate and upload test reports to TestRail (optional).</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="syncDataStore"/> is <see langword="null"/>.
        /// </exception>
        internal ReportingService(
            ITestRailDataAccess api,
            IDataStore<SyncData> syncDataStore,
            TestRailRunId runId,
            int postResultRetryCount = DefaultPostResultRetryCount,
            TimeSpan? postResultTimeOut = null,
            string testSuiteName = null,
            bool uploadScreenshots = false,
            bool uploadReports = false)
        {
            this.runId = runId;
            this.syncDataStore = syncDataStore.CheckNotNull(nameof(syncDataStore));
            this.postResultRetryCount = postResultRetryCount;
            // A null timeout falls back to one minute.
            this.postResultTimeOut = postResultTimeOut ?? DefaultPostResultTimeOut;
            this.testSuiteName = testSuiteName;
            this.uploadScreenshots = uploadScreenshots;
            this.uploadReports = uploadReports;
            this.trDataAccess = api;
            this.isAutoSync = false;
            this.autoSyncSuiteName = null;
        }

        private static bool TryGetAssociatedAutomatedCase(SyncData syncData, IResult result, out TestRailCase trCase)
        {
            trCase = null;
            // SingleOrDefault throws if two sync records share the Studio identifier; no match, no
            // TestRail side or a case not marked automated all return false, so such results are
            // skipped without a post.
            var testCase = syncData.Cases
                .SingleOrDefault(c => c.Ranorex != null && c.Ranorex.StudioIdentifier == result.Id);
            if (testCase?.TestRail == null || !testCase.TestRail.IsAutomated)
            {
                return false;
            }
            trCase = testCase.TestRail;
            return true;
        }

        public string IntegrationName { get { return "TestRail"; } }

        public IReportingResult End()
        {
            var exceptions = new List<Exception>();

            foreach (var task in postResultTasks)
            {
                try
                {
                    // Wait returns at once for tasks already finished and rethrows a faulted or
                    // canceled task's failure, which is caught per task so the remaining tasks are
                    // still awaited.
                    task.Key.Wait();
                }
                catch (Exception ex)
                {
                    // Rebuilds the case description from freshly loaded sync data; if the mapping
                    // is gone or duplicated, Single throws and that exception leaves End.
                    var infoMessage = ComposeInfoMessage(task.Value);
                    // The case description becomes a prefix, e.g. "Failed to post result for:"
                    // followed by the TestRail case id and Ranorex test case name, passed with the
                    // exception to ToClientOrDefault.
                    var resultEx = ex.ToClientOrDefault("Failed to post result for:\r\n" + infoMessage + "\r\n\r\n");
                    exceptions.Add(resultEx);
                }
            }
            
            if (isAutoSync)
            {
                try
                {
                    UpdateRunWithAutoSyncTitle().Wait();
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Failed to update run title during auto-sync for run {RunId}", runId);
                    var resultEx = ex.ToClientOrDefault("Failed to update run title during auto-sync:\r\n");
                    exceptions.Add(resultEx);
                }
            }
            
            // The PDF exists only once the suite finishes, so End merely subscribes here and the
            // upload happens later in OnTestSuiteCompleted.
            if (uploadReports)
            {
                var currentSuite = TestSuite.Current;
                if (currentSuite != null && currentSuite.ReportSettings.CreateSingleReportPDF)
                {
                    TestSuite.TestSuiteCompleted += OnTestSuiteCompleted;
                }
            }
            
            // Success is true only when every tracked post and the optional title update completed
            // without error.
            return new ReportingResult("Runtime connection", exceptions);
        }

        public void QueueResults(IEnumerable<IResult> results)
        {
            // Results with ids A, A and B form two groups, each collapsed into one result by
            // CreateAggregate, so each test case is posted at most once per call; groups whose
            // aggregate is Pending are dropped.
            var resultGroups = results
                .GroupBy(r => r.Id)
                .Select(ResultFactory.CreateAggregate)
                .Where(r => r.Status != TestStatus.Pending);

            // Loaded once per call, so every group in this batch is matched against the same
            // snapshot.
            var syncData = syncDataStore.Load();

            foreach (var aggregatedResult in resultGroups)
            {
                if (TryGetAssociatedAutomatedCase(syncData, aggregatedResult, out TestRailCase testCase))
                {
                    var resultTask = trDataAccess.AddResultForCaseAsync(
                        runId,
                        testCase,
                        ResultFactory.Create(aggregatedResult, testCase.Id),
                        postResultRetryCount,
                        postResultTimeOut);
                    // Keyed by the task instance itself, so distinct posts never collide.
                    postResultTasks.TryAdd(resultTask, aggregatedResult);
                    
                    // Runs only on successful completion, so faulted or canceled tasks stay in the
                    // dictionary and End reports them.
                    resultTask.ContinueWith(t =>
                    {
                        postResultTasks.TryRemove(t, out _);
                    }, TaskContinuationOptions.OnlyOnRanToCompletion);
                }
            }
        }

        private static TestRailCase FindTestRailCaseInSyncData(SyncData syncData, IResult testCaseResult)
        {
            // Single throws when no sync record or more than one matches the result's id.
            return syncData.Cases.Single(c => c.Ranorex != null && c.Ranorex.StudioIdentifier == testCaseResult.Id).TestRail;
        }

        private string ComposeInfoMessage(IResult testCaseResult)
        {
            var testCase = FindTestRailCaseInSyncData(syncDataStore.Load(), testCaseResult);
            return $"TestRail TestCase Id: '{testCase.Id}', Ranorex TestCase: '{testCaseResult.TestCaseName}'";
        }

        private void OnTestSuiteCompleted(object sender, EventArgs e)
        {
            // Unsubscribes first so one End call leads to at most one upload, even if the event
            // fires again.
            TestSuite.TestSuiteCompleted -= OnTestSuiteCompleted;

            try
            {
                // The upload runs on the thread pool and the event thread blocks until it
                // finishes; any error, including the one rethrown by UploadTestReportAsync, is
                // logged and not passed on.
                Task.Run(async () =>
                {
                    await UploadTestReportAsync();
                }).Wait();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to upload PDF report in TestSuiteCompleted");
            }
        }

        private async Task UpdateRunWithAutoSyncTitle()
        {
            // Fetches the current run, replaces only its name with the generated title and writes
            // the whole run back.
            var run = await trDataAccess.GetTestRunAsync(runId);
            var finalTitle = TestRunTitleGenerator.GenerateStandardizedRunTitle(
                autoSyncSuiteName, null); 
                
            run.Name = finalTitle;
            
            // A run whose parent is a plan is updated through the plan-specific call; any other
            // run through the plain run update.
            if (run.ParentId is TestRailPlanId)
            {
                await trDataAccess.UpdateTestRunInPlanAsync(runId, run);
            }
            else
            {
                await trDataAccess.UpdateTestRunAsync(runId, run);
            }
        }

        private async Task UploadTestReportAsync()
        {
            try
            {
                string reportPath = FindTestReportFile();
                // No report file found is not an error: the method returns without contacting
                // TestRail.
                if (string.IsNullOrEmpty(reportPath) || !System.IO.File.Exists(reportPath))
                {
                    return;
                }
                
                var runInfo = await trDataAccess.GetTestRunAsync(runId);

                // Attachments follow the same split: runs inside a plan go to the plan entry,
                // standalone runs to the run itself.
                if (runInfo.ParentId is TestRailPlanId planId)
                {
                    await trDataAccess.UploadAttachmentToPlanEntryAsync(planId, runId, reportPath);
                }
                else
                {
                    await trDataAccess.UploadAttachmentToRunAsync(runId, reportPath);
                }
            }
            catch (Exception ex)
            {
                var errorMsg = ex.Message;
                if (ex is ClientException clientEx)
                {
                    var _ = $"TestRail API returned error {clientEx.StatusCode}: {clientEx.Response}";
                }
                // Rethrows unchanged, so OnTestSuiteCompleted's catch logs the failure.
                throw;
            }
        }
        
        private string FindTestReportFile()
        {
            try
            {
                // Candidate directories in priority order: the report directory first, then the
                // suite's PDF subdirectory.
                var possiblePaths = new List<string>();

                string reportDirectory = TestReport.ReportEnvironment.ReportFileDirectory;
                if (!string.IsNullOrEmpty(reportDirectory) && System.IO.Directory.Exists(reportDirectory))
                {
                    possiblePaths.Add(reportDirectory);
                }

                var currentSuite = TestSuite.Current;
                if (currentSuite?.ReportSettings != null)
                {
                    string pdfDir = currentSuite.ReportSettings.SingleReportPDFDirectory;
                    // The suite name given at construction overrides the running suite's name; a
                    // PDF directory "out" and suite "Smoke" give "out\Smoke".
                    string suiteName = testSuiteName ?? currentSuite.Name;
                    
                    if (!string.IsNullOrEmpty(pdfDir) && !string.IsNullOrEmpty(suiteName))
                    {
                        string specificPath = System.IO.Path.Combine(pdfDir, suiteName);
                        if (System.IO.Directory.Exists(specificPath))
                        {
                            possiblePaths.Add(specificPath);
                        }
                    }
                }

                // The first candidate containing any PDF wins, and within it the most recently
                // written file; a PDF in the report directory is chosen even when the suite folder
                // holds a newer one.
                foreach (var path in possiblePaths)
                {
                    if (System.IO.Directory.Exists(path))
                    {
                        var files = System.IO.Directory.GetFiles(path, "*.pdf", System.IO.SearchOption.TopDirectoryOnly)
                            .OrderByDescending(f => System.IO.File.GetLastWriteTime(f))
                            .ToList();
                            
                        if (files.Any())
                        {
                            return files.First();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            
            // Reached when nothing matched or any IO error was swallowed above; the caller treats
            // null as no report.
            return null;
        }
    }
}
