using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Libs.LightInject;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.Jira.Services
{
    /// <summary>
    /// Looks up the server's numeric ids of a project and of one of its issue types.
    /// </summary>
    internal class JiraIdResolver : IJiraIdResolver
    {
        private readonly IJiraApi jiraApi;

        public JiraIdResolver() : this(Locator.GetInstance<IJiraApi>())
        {
        }

        internal JiraIdResolver(IJiraApi jiraApi)
        {
            this.jiraApi = jiraApi;
        }

        public string GetProjectId(Name projectKey)
        {
            var project = jiraApi.GetProjectByKeyAsync(projectKey).Result;
            return project.Data.TryGetValue("id", out var id) ? id as string : null;
        }

        /// <summary>
        /// Null when the project has no issue type of that name.
        /// </summary>
        public string GetIssueTypeId(Name projectKey, Name issueType)
        {
            var project = jiraApi.GetProjectByKeyAsync(projectKey).Result;
            var type = jiraApi.GetIssueTypesAsync(project).Result.FirstOrDefault(t => t.Name.Equals(issueType));
            return type != null && type.Data.TryGetValue("id", out var id) ? id as string : null;
        }
    }
}
