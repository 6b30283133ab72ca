/*
 * Base for tasks that run when a test suite entry finishes. It holds the task name, run parameters
 * and settings store, and its CanExecute gates a subclass's Execute on them. Each subclass picks
 * its own section of the settings through GetTaskSettings.
 */
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using static Ranorex.Core.BaseServices;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Integrations.Jira.Settings;

namespace Ranorex.Integrations.Jira.Tasks
{
internal abstract class EndTestCaseActivityTask : ITestSuiteEntryFinishedTask
{
	#region Fields

	private readonly RunJiraParams jiraParams;
	private readonly IDataStore<JiraSettingsDto> settingsStore;
	private readonly CIName taskName;
	#endregion

	#region Constructor & Destructor

	protected EndTestCaseActivityTask(
		CIName taskName,
		IDataStore<JiraSettingsDto> settings,
		RunJiraParams jiraParams)
	{
		this.taskName = taskName.CheckNotNull(nameof(taskName));
		this.jiraParams = jiraParams.CheckNotNull(nameof(jiraParams));
		this.settingsStore = settings.CheckNotNull(nameof(settings));
	}
	#endregion

	#region Methods

	public abstract void Execute(
		TestSuiteEntry entry,
		NodeStatus result,
		TestContainerActivity activity);

	public bool CanExecute(
		TestSuiteEntry entry,
		TestContainerActivity activity)
	{
		return CanExecJiraTask(entry, GetTaskSettings(this.Settings), activity);
	}

	private bool CanExecJiraTask(
		TestSuiteEntry entry,
		JiraSettings.CommonTaskSettings taskSettings,
		TestContainerActivity activity)
	{
		// A value for this task name in the run parameters overrides the Enabled flag stored in
		// the task's settings.
		bool IsEnabled() => jiraParams.IsTaskEnabled(this.taskName).UnwrapOr(taskSettings.Enabled);

		if (!IsEnabled())
		{
			return false;
		}

		if (MaintenanceMode.IsEnabled)
		{
			return false;
		}

		// This is an exact type check, so entries of types derived from TestCaseNode are rejected
		// too.
		if (entry.GetType() != typeof(TestCaseNode))
		{
			return false;
		}

		// A user abort is detected by the abort message in the result summary, and the task is
		// skipped.
		if (activity.ResultSummary.Contains(TestReport.UserAbortMessage))
		{
			return false;
		}

		return true;
	}

	protected abstract JiraSettings.CommonTaskSettings GetTaskSettings(JiraSettings settings);
	#endregion

	#region Properties & Indexers

	/// <summary>
	/// Loads and converts the DTO on every read, so callers see the current stored settings but pay
	/// for a load each time.
	/// </summary>
	protected JiraSettings Settings { get => JiraSettings.FromDto(this.settingsStore.Load()); }
	#endregion
}
}
