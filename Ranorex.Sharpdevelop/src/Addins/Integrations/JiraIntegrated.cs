/*
 * Treats the Jira integration as active when the service locator yields an IJiraCommand and the
 * store file path it reports exists on disk.
 */
using ICSharpCode.Core;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Libs;

namespace Ranorex.Addins.Integrations
{
	/// <summary>
	/// Proxy to detect if jira integration is active
	/// </summary>
	public sealed class JiraIntegrated : IConditionEvaluator
	{
		#region IConditionEvaluator implementation
		public bool IsValid(
			object owner,
			Condition condition)
		{
			// The as-cast turns any result that isn't an IJiraCommand into null, which the next
			// line checks.
			var jira = Services.Locator.GetInstance(typeof(IJiraCommand)) as IJiraCommand;
			return jira != null && System.IO.File.Exists(jira.GetStoreFilePath().Value );
		}
		#endregion
	}
}
