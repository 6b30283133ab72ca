using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Contracts.Core;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Synchronization.Results;
using TestSuiteSyncInfo = Ranorex.Integrations.TestRail.Core.Synchronization.Metadata.TestSuiteSyncInfo;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    /// Contract for syncing a local solution with a service project. Many members depend on state
    /// cached by earlier calls, so callers must follow the order given in each summary.
    /// </summary>
    internal interface ISynchronizationService
    {
        /// <summary>
        /// Checks that preconditions for synchronization are met and reports the outcome as a
        /// ValidationResult instead of throwing.
        /// </summary>
        Task<ValidationResult> ValidatePrerequisites();

        /// <summary>
        /// Retrieves all project infos from TestRail. Also initializes all the synchronization data from the local metadata.
        /// Those synchronization data structures have to be initialized in order to use their counterpart functions. 
        /// This would be <see cref="GetAvailableStudioSolutionsWithProjectsAsync"/> and <see cref="SyncBothDirectionsAsync"/>.
        /// </summary>
        Task<IEnumerable<TestRailProjectInfo>> GetTestRailProjectInfos();

        /// <summary>
        /// Retrieves all the studio solutions with their projects which can be synchronized with TestRail.
        /// <remarks>
        /// NOTE: Studio must be opened!
        /// In order to call this method <see cref="GetTestRailProjectInfos"/> must be called first.
        /// </remarks>
        /// </summary>
        Task<Opt<RxSolution>> GetAvailableStudioSolutionsWithProjectsAsync();

        /// <summary>
        /// Synchronizes the last version of a TestRail project and a Studio solution with each other.
        /// Update and creation are performed in both directions. Deletion is not supported.
        /// <remarks>
        /// NOTE: Studio must be opened!
        /// In order to call this method <see cref="GetTestRailProjectInfos"/> and <see cref="GetAvailableStudioSolutionsWithProjectsAsync"/> must be called first.
        /// </remarks>
        /// </summary>
        Task<SyncResults> SyncBothDirectionsAsync(IntervalProgress<string> progress);

        /// <summary>
        /// Synchronizes the Studio solution to the specified TestRail project.
        /// Synchronization source is Studio, destination is TestRail. Update and creation is performed. Deletion is not supported.
        /// </summary>
        Task<SyncResults> SyncToTestRailAsync(TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress, IReadOnlyList<RxTestSuite> suitesToExport);

        /// <summary>
        /// Synchronizes TestRail project to the specified Studio solution.
        /// Synchronization source is TestRail, destination is Studio.
        /// Update and creation are performed. Deletion is not supported.
        /// </summary>
        Task<SyncResults> SyncToRanorexAsync(TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress);

        /// <summary>
        /// Retrieves a list of test runs of a TestRail test suite. Test runs are required for test case synchronization.
        /// <remarks>
        /// Mandatory! <see cref="LoadRequiredFieldsIntoSyncDataAsync"/> must be called first.
        /// </remarks>
        /// </summary>
        /// <param name="project">The TestRail project in which the test suite is located.</param>
        /// <param name="suiteId">The id of the test suite in which to look for test runs.</param>
        /// <returns>A dictionary of the test run ids and names.</returns>
        Task<IDictionary<TestRailRunId, string>> GetTestRunsAsync(TestRailProject project, TestRailSuiteId suiteId);

        /// <summary>
        /// Loads those fields into the cached synchronization data that are required for test case synchronization with logic "LoadRequiredFieldsIntoSyncDataAsync".
        /// If "syncData" has already been initialized, this method is idempotent.
        /// </summary>
        Task LoadRequiredFieldsIntoSyncDataAsync(Opt<TestRailProject> projectOpt);

        /// <summary>
        /// Returns <see cref="TestSuiteSyncInfo.SynchronizationState"/> value and not the actual computation made with <see cref="TestSuiteSyncInfo.Origin"/> and <see cref="TestSuiteSyncInfo.Target"/>.
        /// </summary>
        bool IsSynched(RxTestSuite suite);

        /// <summary>
        /// Synchronizes the test cases of the specified suites between their respective TestRail and Studio counterparts.
        /// Deletion is not supported.
        /// Suites can be specified with the argument <see cref="SyncResults.AlreadyMatchingSelectedRxSyncInfoSuites"/> which is the result of different sync processes.
        /// <remarks>
        /// Mandatory! <see cref="GetTestRailProjectInfos"/> and <see cref="GetAvailableStudioSolutionsWithProjectsAsync"/> must be called first.
        /// </remarks>
        /// </summary>
        /// <param name="testCaseMappings">A collection containing the id of the source test case, the id of the target test suite and the direction of synchronization.</param>
        /// <param name="selectedSuites">TestRail suites to load fields and suite IDs of when missing. <para>WARNING: only suites that are part of <see cref="SyncData"/> will be taken into consideration.</para></param>
        Task<SyncResults> SyncTestCasesToRanorexAsync(TestRailProject testRailProject, RxSolution studioSolution, IntervalProgress<string> progress, IEnumerable<TestCaseSuiteMapping> testCaseMappings, IEnumerable<TestRailSuite> selectedSuites = null);
    }
}
