/*
 * Wraps a REST client with calls to the tracker's version 2 API. Every call builds a relative URI
 * under rest/api/2/ and sends optional query pairs. The dictionary responses are turned into model
 * objects through their FromResponse factories. Result lists are materialized with ToList, so
 * parse and cast errors surface inside the call rather than during later enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;

namespace Ranorex.Integrations.Jira.Api
{
    /// <summary>
    /// The tracker's REST API (version 2) over a REST client bound to one server and one user.
    /// </summary>
    internal sealed class JiraApi : IJiraApi
    {
        /// <summary>
        /// URIs are built relative to this prefix, so the client must resolve them against the
        /// server's base address.
        /// </summary>
        private const string Rest = "rest/api/2/";

        private readonly IRestClient client;

        public JiraApi(IRestClient client)
        {
            // A null client is rejected at construction, not at the first call.
            this.client = client.CheckNotNull(nameof(client));
        }

        public async Task<IEnumerable<Project>> GetProjectsAsync()
        {
            // Each element must be a dictionary, otherwise Cast throws when ToList enumerates the
            // elements.
            var projects = await client.GetEnumerableAsync(Url("project")).ConfigureAwait(false);
            return projects.Cast<IDictionary<string, object>>().Select(Project.FromResponse).ToList();
        }

        public async Task<Project> GetProjectByKeyAsync(Name key)
        {
            // The key is escaped before it goes into the path; for example, "AB C" becomes
            // "project/AB%20C".
            return Project.FromResponse(await client.GetAsync(Url("project/" + Uri.EscapeDataString(key.Value))).ConfigureAwait(false));
        }

        public async Task<IEnumerable<IssueType>> GetIssueTypesAsync(Project p)
        {
            // The project is fetched again by its Id converted to a key. Issue types come from
            // this fresh response, not from p.Data.
            var project = await GetProjectByKeyAsync(p.Id.AsProjKey()).ConfigureAwait(false);
            return Items(project.Data, "issueTypes").Select(IssueType.FromResponse).ToList();
        }

        public async Task<JiraId> CreateIssueAsync(JiraIssue issue)
        {
            // Returns the id parsed from the POST reply, not the issue that was passed in.
            var created = await client.PostAsync(Url("issue"), issue.Data).ConfigureAwait(false);
            return JiraId.FromResponse(created);
        }

        public Task<Metadata> GetMetadataAsync(Name projectKey)
        {
            // Both public overloads delegate to the private overload, which adds the expand
            // parameter.
            return GetMetadataAsync(Params("projectKeys", projectKey.Value));
        }

        public Task<Metadata> GetMetadataAsync(Name projectKey, Name issueType)
        {
            return GetMetadataAsync(Params("projectKeys", projectKey.Value, "issuetypeNames", issueType.Value));
        }

        public async Task<IEnumerable<JiraStatus>> GetStatusesAsync(Name projectKey, Name issueTypeName)
        {
            // one entry per issue type of the project, each with the statuses of its workflow
            var issueTypes = await client.GetEnumerableAsync(Url($"project/{Uri.EscapeDataString(projectKey.Value)}/statuses")).ConfigureAwait(false);
            // Matching is exact and case-sensitive. The first issue type whose name matches is
            // used, and no match yields an empty result.
            var issueType = issueTypes.Cast<Dictionary<string, object>>()
                .FirstOrDefault(t => t.TryGetValue("name", out var name) && Equals(name, issueTypeName.Value));
            return issueType == null
                ? Enumerable.Empty<JiraStatus>()
                : Items(issueType, "statuses").Select(JiraStatus.FromResponse).ToList();
        }

        public async Task<IEnumerable<JiraTransition>> GetTransitionsAsync(JiraIssue issue)
        {
            var response = await client.GetAsync(IssueUrl(issue.Id, "/transitions")).ConfigureAwait(false);
            return Items(response, "transitions").Select(JiraTransition.FromResponse).ToList();
        }

        public Task TransitionIssueAsync(JiraIssue issue, JiraTransition transition)
        {
            var body = new Dictionary<string, object>
            {
                { "transition", new Dictionary<string, object> { { "id", transition.Data["id"] } } }
            };
            // The task is returned without awaiting, so any error while building the URL is thrown
            // synchronously.
            return client.PostAsync(IssueUrl(issue.Id, "/transitions"), body);
        }

        public async Task<IEnumerable<JiraIssue>> SearchIssuesAsync(string jql, int maxResults = 50)
        {
            // Pairs are sent in order; for example, jql then maxResults=50 when the default is
            // used.
            var response = await client.GetAsync(Url("search"), Params("jql", jql, "maxResults", maxResults.ToString())).ConfigureAwait(false);
            return Items(response, "issues").Select(JiraIssue.FromResponse).ToList();
        }

        public async Task<IEnumerable<FieldAutoCompleteData>> GetAutoCompleteDataAsync()
        {
            var response = await client.GetAsync(Url("jql/autocompletedata")).ConfigureAwait(false);
            return Items(response, "visibleFieldNames").Select(FieldAutoCompleteData.FromResponse).ToList();
        }

        public Task UpdateIssueAsync(JiraId issueId, IDictionary<string, object> data)
        {
            // An empty subPath addresses the issue itself, as "issue/{id}".
            return client.PutAsync(IssueUrl(issueId, string.Empty), data);
        }

        public Task UploadAttachment(JiraId issueId, IList<FilePath> fileNames)
        {
            return client.UploadAsync(IssueUrl(issueId, "/attachments"), fileNames);
        }

        public async Task<IEnumerable<JiraUser>> GetUsers(string username)
        {
            var users = await client.GetEnumerableAsync(Url("user/search"), Params("username", username)).ConfigureAwait(false);
            return users.Cast<IDictionary<string, object>>().Select(JiraUser.FromResponse).ToList();
        }

        /// <summary>
        /// The signed-in user; fails with the server's answer when the sign-in is refused.
        /// </summary>
        public Task<IDictionary<string, object>> GetMyselfAsync()
        {
            // The raw response dictionary is returned without any parsing.
            return client.GetAsync(Url("myself"));
        }

        private async Task<Metadata> GetMetadataAsync(IEnumerable<KeyValuePair<string, string>> query)
        {
            // The expand pair is appended after the caller's pairs; for example, projectKeys=AB,
            // issuetypeNames=Bug, expand=projects.issuetypes.fields.
            var urlParams = query.Concat(Params("expand", "projects.issuetypes.fields"));
            return Metadata.FromResponse(await client.GetAsync(Url("issue/createmeta"), urlParams).ConfigureAwait(false));
        }

        private static Uri Url(string path)
        {
            // The path is not escaped here, so callers must escape any values they insert.
            return new Uri(Rest + path, UriKind.Relative);
        }

        private static Uri IssueUrl(JiraId issueId, string subPath)
        {
            return Url("issue/" + Uri.EscapeDataString(issueId.AsUrlParam()) + subPath);
        }

        private static IEnumerable<Dictionary<string, object>> Items(IDictionary<string, object> response, string key)
        {
            // A missing key or a value that is not an array gives an empty sequence. Array
            // elements must be Dictionary<string, object>, or the cast throws on enumeration.
            return response.TryGetValue(key, out var items) && items is object[] array
                ? array.Cast<Dictionary<string, object>>()
                : Enumerable.Empty<Dictionary<string, object>>();
        }

        private static IEnumerable<KeyValuePair<string, string>> Params(params string[] keysAndValues)
        {
            // Expects an even count (key, value, key, value…). The pairs are produced lazily as
            // the sequence is enumerated.
            for (var i = 0; i < keysAndValues.Length; i += 2)
            {
                yield return new KeyValuePair<string, string>(keysAndValues[i], keysAndValues[i + 1]);
            }
        }
    }
}
