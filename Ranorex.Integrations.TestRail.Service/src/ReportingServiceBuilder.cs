/*
 * Builds ReportingService instances bound to one TestRail run, either an existing run given by id
 * or a new run created from a Ranorex suite and a case selection. Every service shares one data
 * access object built over the API wrapper and sync store and inherits the builder's upload flags.
 * CreateNew reads the sync data to find the selected automated cases and the linked TestRail
 * suite. It then creates the run synchronously before reporting into it.
 */
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using System;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using System.Collections.Generic;
using Ranorex.Contracts.Integrations.Studio.Types;
using Action = System.Action;
using Ranorex.Core.Testing;

namespace Ranorex.Integrations.TestRail.Service
{
    internal class ReportingServiceBuilder : IReportingServiceBuilder
    {
        /// <summary>
        /// One instance is shared by every service this builder creates.
        /// </summary>
        private readonly TestRailDataAccess trDataAccess;
        private readonly IDataStore<SyncData> syncDataStore;
        private readonly bool uploadScreenshots;
        private readonly bool uploadReports;

        internal ReportingServiceBuilder(ITestRailApiWrapper apiWrapper, IDataStore<SyncData> syncDataStore, bool uploadScreenshots = false, bool uploadReports = false)
        {
            this.trDataAccess = new TestRailDataAccess(apiWrapper, syncDataStore);
            this.syncDataStore = syncDataStore.CheckNotNull(nameof(syncDataStore));
            this.uploadScreenshots = uploadScreenshots;
            this.uploadReports = uploadReports;
        }

        public IReportingService UseExisting(string runId)
        {
            // int.Parse throws FormatException for non-numeric text and OverflowException for
            // values outside int; "42" reports into run 42 with the default retry count.
            return new ReportingService(
                trDataAccess,
                syncDataStore,
                new TestRailRunId(int.Parse(runId)),
                postResultTimeOut: ReportingService.DefaultPostResultTimeOut,
                uploadScreenshots: uploadScreenshots,
                uploadReports: uploadReports);
        }

        /// <summary>
        /// The uploadScreenshots argument shadows the field, so the per-call value wins here;
        /// uploadReports still comes from the builder.
        /// </summary>
        public IReportingService UseExisting(string runId, string testSuiteName, bool uploadScreenshots)
        {
            return new ReportingService(
                trDataAccess,
                syncDataStore,
                new TestRailRunId(int.Parse(runId)),
                postResultTimeOut: ReportingService.DefaultPostResultTimeOut,
                testSuiteName: testSuiteName,
                uploadScreenshots: uploadScreenshots,
                uploadReports: uploadReports);
        }

        public IReportingService CreateNew(RxTestSuite rxSuite, IEnumerable<RxTestCase> selectedCases, string runName)
        {
            var syncData = syncDataStore.Load();

            // The None marker means no stored integration and is reported as a missing file with a
            // localized message.
            if (syncData == SyncData.None)
            {
                throw new System.IO.FileNotFoundException(Core.Resources.ExceptionLocalization.LoadingSyncDataFail);
            }

            // Keeps only sync records that are selected, linked on both sides and automated; order
            // follows the sync data, not the selection. Selecting A (automated) and B (manual)
            // yields just A's TestRail case.
            var listOfSubCases = syncData.Cases
                .Where(sdc => selectedCases.Any(c => sdc.Ranorex != null && sdc.TestRail != null &&
                    sdc.Ranorex.StudioIdentifier == c.StudioIdentifier && sdc.TestRail.IsAutomated))
                .Select(sdc => sdc.TestRail)
                .ToList();

            // If several sync records link the same Studio suite, the first one is used.
            var trSyncContainer = syncData.TestSuites.FirstOrDefault(sdts => sdts.Ranorex != null && sdts.Ranorex.StudioIdentifier == rxSuite.StudioIdentifier);
            
            if (trSyncContainer == null || trSyncContainer.TestRail == null)
            {
                throw new System.InvalidOperationException(
                    $"TestSuite '{rxSuite.Name}' (ID: {rxSuite.StudioIdentifier}) is not linked to TestRail. " +
                    "Please ensure the test suite has been exported to TestRail and synchronized before running with TestRail integration enabled.");
            }
            
            var trTestSuite = trSyncContainer.TestRail;

            // A null or empty run name falls back to the suite's name.
            var runNameValue = string.IsNullOrEmpty(runName) ? new Name(rxSuite.Name) : new Name(runName);

            var newRunTask = trDataAccess.CreateTestRunAsync(
                syncData.TestRailProject,
                trTestSuite,
                runNameValue,
                listOfSubCases);

            // Blocks until the run exists; a failed creation surfaces here as an
            // AggregateException and no service is built.
            newRunTask.Wait();

            // The suite name is passed on so the service can find the suite's PDF subdirectory
            // when uploading reports.
            return new ReportingService(
                trDataAccess,
                syncDataStore,
                newRunTask.Result.Id,
                postResultTimeOut: ReportingService.DefaultPostResultTimeOut,
                testSuiteName: rxSuite.Name,
                uploadScreenshots: uploadScreenshots,
                uploadReports: uploadReports);
        }
    }
}
