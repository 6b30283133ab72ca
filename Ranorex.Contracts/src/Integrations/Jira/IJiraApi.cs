/*
 * Declares asynchronous calls to a Jira server for reading projects, issue types, metadata,
 * statuses and users, and for creating, searching, transitioning and updating issues and uploading
 * attachments to them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Jira.JiraModel;

namespace Ranorex.Contracts.Integrations.Jira
{
	interface IJiraApi
	{
		Task<IEnumerable<Project>> GetProjectsAsync();
		Task<Project> GetProjectByKeyAsync(Name key);
		Task<IEnumerable<IssueType>> GetIssueTypesAsync(Project p);
		Task<JiraId> CreateIssueAsync(JiraIssue issue);
		Task<Metadata> GetMetadataAsync(Name projectKey);
		/// <summary>
		/// This overload narrows the metadata lookup by issue type name as well as by project key.
		/// </summary>
		Task<Metadata> GetMetadataAsync(Name projectKey, Name issueType);
		Task<IEnumerable<JiraStatus>> GetStatusesAsync(Name projectKey, Name issueTypeName);
		Task<IEnumerable<JiraTransition>> GetTransitionsAsync(JiraIssue issue);
		Task TransitionIssueAsync(JiraIssue issue, JiraTransition transition);
		/// <summary>
		/// Takes a JQL query string, and maxResults defaults to 50 when the caller omits it.
		/// </summary>
		Task<IEnumerable<JiraIssue>> SearchIssuesAsync(string jql, int maxResults = 50);
		Task<IEnumerable<FieldAutoCompleteData>> GetAutoCompleteDataAsync();
		Task UpdateIssueAsync(JiraId issueId, IDictionary<string, object> data);
		Task UploadAttachment(JiraId issueId, IList<FilePath> fileNames);
		Task<IEnumerable<JiraUser>> GetUsers(string username);
	}
}
