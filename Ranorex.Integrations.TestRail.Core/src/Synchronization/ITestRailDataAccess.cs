/*
 * Declares the TestRail operations the synchronization uses, taking and returning the
 * integration's own id and model types. Reads, creation, updates, result posting and attachment
 * uploads all go through it.
 */
namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
  using Ranorex.Common.Threading;
  using Ranorex.Common.Types;
  using Ranorex.Integrations.TestRail.Core.RestApi;
  using Ranorex.Integrations.TestRail.Core.RestApi.Model;
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  /// <summary>
  /// TestRail reads and writes in terms of the integration's own types (see <see cref="TestRailDataAccess"/>).
  /// </summary>
  internal interface ITestRailDataAccess
  {
    Task<IEnumerable<TestRailProjectInfo>> GetProjectInfosAsync();

    Task<TestRailProject> GetProjectAsync(TestRailProjectInfo projectInfo, IntervalProgress<string> progress = null);

    /// <summary>
    /// Loads the same project as the overload above, but starts from a bare id instead of a project
    /// info.
    /// </summary>
    Task<TestRailProject> GetProjectAsync(TestRailProjectId projectId, IntervalProgress<string> progress = null);

    Task<TestRailRun> CreateTestRunAsync(TestRailProject project, TestRailSuite suite, Name runName, List<TestRailCase> trCases);

    /// <summary>
    /// The retry count and optional timeout are handed over with each result, so each caller
    /// chooses them per call.
    /// </summary>
    Task AddResultForCaseAsync(TestRailRunId runId, TestRailCase testCase, ResultRequest result, int retryCount, TimeSpan? retryTimeOut);

    Task<TestRailRun> GetTestRunAsync(TestRailRunId runId);

    Task<TestRailRun> UpdateTestRunAsync(TestRailRunId runId, TestRailRun run);

    /// <summary>
    /// The counterpart of UpdateTestRunAsync for runs that sit inside a plan.
    /// </summary>
    Task<TestRailRun> UpdateTestRunInPlanAsync(TestRailRunId runId, TestRailRun run);

    Task<TestRailProject> CreateTestRailProject(TestRailProject project);

    Task<TestRailSuite> CreateTestRailSuite(TestRailProject project, TestRailSuite suite);

    Task<TestRailSection> CreateTestRailSection(TestRailProject project, TestRailSuite suite, TestRailSection section);

    Task<TestRailCase> CreateTestRailCase(TestRailProject project, TestRailSection section, TestRailCase testCase);

    Task<TestRailCase> UpdateTestRailCase(TestRailCaseId id, TestRailCase updatedTestCase);

    /// <summary>
    /// The project is passed as an Opt, so fields can be asked for while no project is at hand.
    /// </summary>
    Task<IEnumerable<TestRailCustomField>> GetCustomCaseFieldsForProjectAsync(Opt<TestRailProject> projectOpt);

    Task<IEnumerable<TestRailCustomField>> GetCustomResultFieldsForProjectAsync(Opt<TestRailProject> projectOpt);

    Task UploadAttachmentToRunAsync(TestRailRunId runId, string filePath);

    /// <summary>
    /// Takes both the plan and the run, because the upload is addressed through the plan rather
    /// than through the run alone.
    /// </summary>
    Task UploadAttachmentToPlanEntryAsync(TestRailPlanId planId, TestRailRunId runId, string filePath);

    Task<IEnumerable<TestRailCase>> GetTestCasesForSuiteAsync(TestRailProjectInfo projectInfo, TestRailSuiteId suiteId);
  }
}
