/*
 * Builds a search query string from text, issue type and project key.
 */
using Ranorex.Common.Types;

namespace Ranorex.Integrations.Jira.Tasks
{
internal interface IJqlBuilder
{
	string SearchItemsContainingText(Name text, Name issueType, Name projectKey);
}
}
