/*
 * Maps a project key, and an issue type within it, to ids.
 */
using Ranorex.Common.Types;

namespace Ranorex.Integrations.Jira.Services
{
    internal interface IJiraIdResolver
    {
        string GetProjectId(Name projectKey);

        string GetIssueTypeId(Name projectKey, Name issueType);
    }
}
