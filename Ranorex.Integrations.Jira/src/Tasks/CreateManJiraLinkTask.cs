/*
 * Builds a prefilled Jira create-issue URL for a failed test case and attaches it to the test
 * container activity as a custom property. Execute first asks the base class whether the task may
 * run, and acts only when the result is Failed. It then calls CreateJiraLink, which resolves the
 * project and issue-type ids and appends each configured URL parameter. Reporter and assignee
 * values are turned into user ids along the way.
 */
using System.Net;
using System.Text;

using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Core;
using static Ranorex.Core.BaseServices;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Integrations.Jira.Api;
using Ranorex.Integrations.Jira.Services;
using Ranorex.Integrations.Jira.Settings;

namespace Ranorex.Integrations.Jira.Tasks
{
internal sealed class CreateManJiraLinkTask : EndTestCaseActivityTask
{
	#region Fields

	private readonly IJiraIdResolver idResolver;
	private readonly IJiraUserIdResolver jiraUserIdResolver;
	#endregion

	#region Constructor & Destructor

	public CreateManJiraLinkTask(
		IDataStore<JiraSettingsDto> settings,
		IJiraIdResolver idResolver,
		RunJiraParams jiraParams,
		IJiraUserIdResolver jiraUserIdResolver) : base(
			new CIName("createlink"),
			settings,
			jiraParams)
	{
		this.idResolver = idResolver.CheckNotNull(nameof(idResolver));
		this.jiraUserIdResolver = jiraUserIdResolver.CheckNotNull(nameof(jiraUserIdResolver));
	}
	#endregion

	#region Methods

	public override void Execute(
		TestSuiteEntry entry,
		NodeStatus result,
		TestContainerActivity activity)
	{
		if (!this.CanExecute(entry, activity))
		{
			return;
		}

		if (result == NodeStatus.Failed)
		{
			// Settings reloads from the store on each access, so the link is built from the
			// settings as stored at this moment.
			activity.CustomProperties.Add("JiraManControlLink", this.CreateJiraLink(this.Settings));
		}
	}

	protected override JiraSettings.CommonTaskSettings GetTaskSettings(JiraSettings settings)
	{
		return settings.CreateLinkSettings;
	}

	private string CreateJiraLink(JiraSettings settings)
	{
		var id = this.idResolver.GetProjectId(settings.ProjectKey);
		var typeId = this.idResolver.GetIssueTypeId(settings.ProjectKey, settings.CreateLinkSettings.IssueType);

		var serverUrl = settings.ServerUrl.ToString().EnsureEndsWith('/');
		// The trailing slash ensured above keeps the page name from running into the last path
		// segment of the server URL.
		var link = $"{serverUrl}CreateIssueDetails!init.jspa?pid={id}&issuetype={typeId}";

		var builder = new StringBuilder();
		foreach (var kvp in settings.CreateLinkSettings.UrlSettings)
		{
			string value = null;

			switch (kvp.Key)
			{
				case "reporter":
				case "assignee":
					// Blocks until the user id lookup finishes; a null id becomes an empty value
					// below.
					value = this.jiraUserIdResolver.GetUserIdAsync(kvp.Value).Result;
					break;
				default:
					value = kvp.Value;
					break;
			}

			// Only the value is encoded, and it is encoded twice: a space becomes + and then %2B.
			// The key is appended as given.
			builder.Append("&" + kvp.Key + "=" + WebUtility.UrlEncode(WebUtility.UrlEncode(value ?? "")));
		}

		return $"{link}{builder?.ToString()}";
	}
	#endregion
}
}
