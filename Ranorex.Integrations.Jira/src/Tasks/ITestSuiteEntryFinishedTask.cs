/*
 * Task run when a test suite entry ends: CanExecute decides whether it applies; Execute gets the
 * entry's status and activity.
 */
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;

namespace Ranorex.Integrations.Jira.Tasks
{
internal interface ITestSuiteEntryFinishedTask
{
	bool CanExecute(TestSuiteEntry entry, TestContainerActivity activity);

	void Execute(TestSuiteEntry entry, NodeStatus result, TestContainerActivity activity);
}
}
