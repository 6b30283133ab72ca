/*
 * Higher-level TestRail API surface used by synchronization. It takes typed ids such as
 * TestRailProjectId instead of IClient's raw ints and has no CancellationToken overloads. Project
 * listing has no completion filter.
 */
using System;
using System.Collections.Generic;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using System.Threading.Tasks;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    internal interface ITestRailApiWrapper
    {
        Task<IEnumerable<FieldDefinition>> GetCaseFieldsAsync();
        Task<IEnumerable<FieldDefinition>> GetResultFieldsAsync();

        Task<Project> AddProjectAsync(Project project);

        Task<Project> GetProjectAsync(TestRailProjectId projectId);

        Task<IEnumerable<Project>> GetProjectsAsync();

        Task<IEnumerable<Template>> GetTemplatesAsync(TestRailProjectId projectId);

        Task<Suite> AddSuiteAsync(TestRailProjectId projectId, Suite suite);

        Task<IEnumerable<Suite>> GetSuitesAsync(TestRailProjectId projectId);

        Task<Section> AddSectionAsync(TestRailProjectId projectId, Section section);
        Task<IEnumerable<Section>> GetSectionsAsync(TestRailProjectId projectId, TestRailSuiteId suiteId);

        Task<Case> AddCaseAsync(TestRailSectionId sectionId, Case testCase);

        Task<Case> UpdateCaseAsync(TestRailCaseId id, Case testCase);

        Task<IEnumerable<Case>> GetCasesForSuiteAsync(TestRailProjectId projectId, TestRailSuiteId suiteId);

        Task<IEnumerable<CaseType>> GetCaseTypesAsync();

        Task<IEnumerable<TestRun>> GetRunsAsync(TestRailProjectId projectId, TestRailSuiteId suiteId);
        /// <summary>
        /// Plans come back as key/value maps rather than a model type, mirroring
        /// IClient.Get_plansAsync.
        /// </summary>
        Task<IEnumerable<IDictionary<string, object>>> GetPlansAsync(TestRailProjectId projectId);

        Task<TestplanDetailInfo> GetPlanAsync(TestRailPlanId planId);

        /// <summary>
        /// Only result posting and attachment uploads accept retryCount and retryTimeOut, which
        /// match WithBusyRetry's parameters, where a retryCount of 0 means one attempt.
        /// </summary>
        Task<ResultResponse> AddResultForCaseAsync(TestRailRunId runId, TestRailCaseId caseId, ResultRequest result, int retryCount = 0, TimeSpan? retryTimeOut = null);
        Task<TestRun> AddRunAsync(TestRailProjectId projectId, TestRun run);
        Task<TestRun> UpdateRunAsync(TestRailRunId runId, TestRun run);

        Task<TestRun> UpdateRunInPlanAsync(TestRailRunId runId, TestRun run);

        Task<IEnumerable<User>> GetUsersAsync();

        Task<IEnumerable<Milestone>> GetMilestonesAsync(TestRailProjectId projectId);

        Task<TestRun> GetRunAsync(TestRailRunId runId);
        /// <summary>
        /// Takes a raw int result id and a file path string, unlike the typed ids elsewhere, as
        /// IClient's counterpart does.
        /// </summary>
        Task<object> AddAttachmentToResultAsync(int resultId, string filePath, int retryCount = 0, TimeSpan? retryTimeOut = null);
        /// <summary>
        /// Returns a plain Task, whereas the result and plan-entry uploads return an object.
        /// </summary>
        Task AddAttachmentToRunAsync(TestRailRunId runId, string filePath, int retryCount = 0, TimeSpan? retryTimeOut = null);
        Task<object> AddAttachmentToPlanEntryAsync(TestRailPlanId planId, string entryId, string filePath, int retryCount = 0, TimeSpan? retryTimeOut = null);
    }
}
