/*
 * Starts the Jira wizard or login view over a WPF owner window and exposes the Jira module's
 * assembly, name and store file path.
 */
using Ranorex.Common.Types;
using System.Reflection;
using System.Windows;

namespace Ranorex.Contracts.Integrations.Jira
{
	interface IJiraCommand
	{
		bool StartWizard(Window owner);
		void StartLogInView(Window owner);
		Assembly GetJiraModuleAssembly();
		string GetJiraModuleName();
		AbsoluteFilePath GetStoreFilePath();
	}
}
