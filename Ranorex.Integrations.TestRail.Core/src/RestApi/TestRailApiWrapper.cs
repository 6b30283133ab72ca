/*
 * Adapts the generated TestRail REST client to ITestRailApiWrapper, so callers pass typed ids that
 * are unwrapped to ints before each request. Create is the entry point: it builds an HttpClient
 * with Basic authentication and an identifying header, then the REST client on the API path of the
 * given server. Result uploads go through WithBusyRetry with the caller's retry count and timeout.
 * Results with attachments are posted first, and then each file is sent to the new result in turn.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using System.Security;
	using System.Text;
	using System.Threading.Tasks;

	using Ranorex.Common.Types;
	using Ranorex.Integrations.TestRail.Core.Extensions;
	using Ranorex.Integrations.TestRail.Core.RestApi.Model;

	using TaskExtensions = Ranorex.Integrations.TestRail.Core.Extensions.TaskExtensions;

	/// <summary>
	/// An wrapper class around the native TestRail REST API class.
	/// </summary>
	internal sealed class TestRailApiWrapper : ITestRailApiWrapper
	{
		#region private constant fields 

		/// <summary>
		/// Joined to baseUri as plain text in Create, so the base is used exactly as passed,
		/// including any trailing slash.
		/// </summary>
		private const string ApiPath = @"/index.php?/api/v2/";

		#endregion

		#region private fields

		/// <summary>
		/// Shared by every call. The run and plan-entry attachment methods also need it to be the
		/// concrete Client.
		/// </summary>
		private readonly IClient rxRestClient;

		#endregion

		#region constructors

		public TestRailApiWrapper(IClient rxRestClient)
		{
			this.rxRestClient = rxRestClient;
		}

		#endregion      

		#region code from <see cref="ITestRailApiWrapper"/>

		/// <summary>
		/// Creates an instance of <see cref="TestRailApiWrapper"/>.
		/// </summary>
		/// <param name="baseUri">Base URI of the REST client.</param>
		/// <param name="username">Username to log in the TestRail Web services via REST.</param>
		/// <param name="password">Password for the username.</param>
		/// <returns></returns>
		public static ITestRailApiWrapper Create(string baseUri, string username, SecureString password)
		{
			// NetworkCredential turns the SecureString into the plain string that the header
			// needs.
			var pwValue = new NetworkCredential(string.Empty, password).Password;

			// Basic scheme: base64 of the UTF-8 bytes of "username:password".
			var authenticationHeader
				= new AuthenticationHeaderValue(
					@"Basic",
					Convert.ToBase64String(Encoding.UTF8.GetBytes(username + @":" + pwValue)));

			var httpClient = CreateHttpClientWithProxy();
			httpClient.DefaultRequestHeaders.Authorization = authenticationHeader;

			// Added only when absent, through TryAddWithoutValidation, so the header is not
			// checked against the known header rules.
			if (!httpClient.DefaultRequestHeaders.Contains(@"x-api-ident"))
			{
				httpClient.DefaultRequestHeaders.TryAddWithoutValidation(@"x-api-ident", @"rx");
			}

			return new TestRailApiWrapper(new Client(baseUri + ApiPath, httpClient));
		}

		public async Task<IEnumerable<FieldDefinition>> GetCaseFieldsAsync()
		{
			return await rxRestClient.Get_case_fieldsAsync();
		}

		public async Task<IEnumerable<FieldDefinition>> GetResultFieldsAsync()
		{
			return await rxRestClient.Get_result_fieldsAsync();
		}

		public async Task<Project> AddProjectAsync(Project project)
		{
			return await rxRestClient.Add_projectAsync(project);
		}

		public Task<Project> GetProjectAsync(TestRailProjectId projectId)
		{
			return rxRestClient.Get_projectAsync(projectId.Value);
		}

		public async Task<IEnumerable<Project>> GetProjectsAsync()
		{
			// Passes the default value for the client's single argument.
			return await rxRestClient.Get_projectsAsync(default);
		}

		public async Task<IEnumerable<Template>> GetTemplatesAsync(TestRailProjectId projectId)
		{
			return await rxRestClient.Get_templatesAsync(projectId.Value);
		}

		public async Task<Suite> AddSuiteAsync(
			TestRailProjectId projectId, Suite suite)
		{
			return await rxRestClient.Add_suiteAsync(projectId.Value, suite);
		}

		public async Task<IEnumerable<Suite>> GetSuitesAsync(TestRailProjectId projectId)
		{
			// The suites endpoint returns a wrapper object; only its Suites1 list is handed on.
			return (await rxRestClient.Get_suitesAsync(projectId.Value)).Suites1;
		}

		public async Task<Section> AddSectionAsync(TestRailProjectId projectId, Section section)
		{
			return await rxRestClient.Add_sectionAsync(projectId.Value, section);
		}

		public async Task<IEnumerable<Section>> GetSectionsAsync(
			TestRailProjectId projectId, TestRailSuiteId suiteId)
		{
			return await rxRestClient.Get_sectionsAsync(projectId.Value, suiteId.Value);
		}

		public async Task<Case> AddCaseAsync(TestRailSectionId sectionId, Case testCase)
		{
			return await rxRestClient.Add_caseAsync(sectionId.Value, testCase);
		}

		public async Task<Case> UpdateCaseAsync(TestRailCaseId id, Case testCase)
		{
			return await rxRestClient.Update_caseAsync(id.Value, testCase);
		}

		public async Task<IEnumerable<Case>> GetCasesForSuiteAsync(
			TestRailProjectId projectId, TestRailSuiteId suiteId)
		{
			return await rxRestClient.Get_casesAsync(projectId.Value, suiteId.Value);
		}

		public async Task<IEnumerable<CaseType>> GetCaseTypesAsync()
		{
			return await rxRestClient.Get_case_typesAsync();
		}

		public async Task<IEnumerable<TestRun>> GetRunsAsync(TestRailProjectId projectId, TestRailSuiteId suiteId)
		{
			return await rxRestClient.Get_runsAsync(projectId.Value, suiteId.Value);
		}

		public async Task<IEnumerable<IDictionary<string, object>>> GetPlansAsync(TestRailProjectId projectId)
		{
			return await rxRestClient.Get_plansAsync(projectId.Value);
		}

		public async Task<TestplanDetailInfo> GetPlanAsync(TestRailPlanId planId)
		{
			return await rxRestClient.Get_planAsync(planId.Value);
		}

		public async Task<ResultResponse> AddResultForCaseAsync(
			TestRailRunId runId,
			TestRailCaseId caseId,
			ResultRequest result,
			int retryCount = 0,
			TimeSpan? retryTimeOut = null)
		{
			// Any attachment sends the call down the two-stage path. An empty or null list posts
			// the result alone.
			if (result.Attachments?.Count > 0)
			{
				return
					await AddResultForCaseWithAttachemntAsync(
						runId,
						caseId,
						result,
						retryCount,
						retryTimeOut);
			}

			// Retries are delegated to WithBusyRetry with the caller's count and timeout.
			return
				await TaskExtensions.WithBusyRetry<int, int, ResultRequest, ResultResponse>(
					rxRestClient.Add_result_for_caseAsync,
					runId.Value,
					caseId.Value,
					result,
					retryCount,
					retryTimeOut);
		}

		public async Task<TestRun> AddRunAsync(TestRailProjectId projectId, TestRun run)
		{
			return await rxRestClient.Add_runAsync(projectId.Value, run);
		}

		public async Task<TestRun> UpdateRunAsync(TestRailRunId runId, TestRun run)
		{
			return await rxRestClient.Update_runAsync(runId.Value, run);
		}

		public async Task<TestRun> UpdateRunInPlanAsync(TestRailRunId runId, TestRun run)
		{
			return await rxRestClient.Update_run_in_planAsync(runId.Value, run);
		}

		public Task<IEnumerable<User>> GetUsersAsync()
		{
			return rxRestClient.Get_usersAsync();
		}

		public Task<IEnumerable<Milestone>> GetMilestonesAsync(TestRailProjectId projectId)
		{
			return rxRestClient.Get_milestonesAsync(projectId.Value);
		}

		public async Task<TestRun> GetRunAsync(TestRailRunId runId)
		{
			return await rxRestClient.Get_runAsync(runId.Value);
		}

		public async Task<object> AddAttachmentToResultAsync(
			int resultId,
			string filePath,
			int retryCount = 0,
			TimeSpan? retryTimeOut = null)
		{
			return await rxRestClient.Add_attachment_to_resultAsync(resultId, filePath);
		}

		public async Task AddAttachmentToRunAsync(
			TestRailRunId runId,
			string filePath,
			int retryCount = 0,
			TimeSpan? retryTimeOut = null)
		{
			// Run attachments need the concrete Client; with another IClient the task completes
			// without a request.
			if (rxRestClient is Client client)
			{
				await client.Add_attachment_to_runAsync(runId.Value, filePath);
			}
		}

		public async Task<object> AddAttachmentToPlanEntryAsync(
			TestRailPlanId planId,
			string entryId,
			string filePath,
			int retryCount = 0,
			TimeSpan? retryTimeOut = null)
		{
			if (rxRestClient is Client client)
			{
				// The entry id is checked only once the client is known to be the concrete Client.
				if (string.IsNullOrEmpty(entryId))
				{
					throw new ArgumentException(@"Entry ID cannot be null or empty", nameof(entryId));
				}

				return await client.Add_attachment_to_plan_entryAsync(planId.Value, entryId, filePath);
			}

			// Reached for any IClient that is not the concrete Client.
			throw new InvalidOperationException(@"Unable to upload attachment: REST client is not available");
		}

		#endregion     

		#region private static methods

		/// <summary>
		/// Returns a fresh HttpClient; Create then sets the authorization and ident headers on it.
		/// </summary>
		private static HttpClient CreateHttpClientWithProxy()
		{
			var httpClient = new HttpClient();

			return httpClient;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Posts the result, then uploads each attachment to the new result id. Uploads continue
		/// after a failure. All failures are thrown together as RxAggregateException once the loop
		/// ends, after the result itself has already been posted.
		/// </summary>
		private async Task<ResultResponse> AddResultForCaseWithAttachemntAsync(
			TestRailRunId runId,
			TestRailCaseId caseId,
			ResultRequest result,
			int retryCount = 0,
			TimeSpan? retryTimeOut = null)
		{
			ResultResponse resultResponse = await TaskExtensions.WithBusyRetry<int, int, ResultRequest, ResultResponse>(
					rxRestClient.Add_result_for_caseAsync,
					runId.Value,
					caseId.Value,
					result,
					retryCount,
					retryTimeOut);

			// Without an id from the server there is nothing to attach to, so the response is
			// returned as it is.
			if (resultResponse.Id.HasValue)
			{
				if (result.Attachments?.Count > 0)
				{
					var exceptions = new System.Collections.Generic.List<Exception>();

					foreach (FilePath attachment in result.Attachments)
					{
						try
						{
							// Each file gets its own retry loop, with the same count and timeout
							// as the result.
							await TaskExtensions.WithBusyRetry<int, string, AddAttachmentResult>(
									rxRestClient.Add_attachment_to_resultAsync,
									resultResponse.Id.Value,
									attachment.Value,
									retryCount,
									retryTimeOut);
						}
						catch (Exception e)
						{
							// Wraps the failure with the file path and moves on to the next
							// attachment.
							exceptions.Add(
								new RanorexException(
									$"Exception occurred while uploading video file {attachment.Value}. See inner exception for details.",
									e));
						}
					}

					if (exceptions.Count > 0)
					{
						throw new RxAggregateException(exceptions);
					}
				}
			}

			return resultResponse;
		}

		#endregion
	}
}
