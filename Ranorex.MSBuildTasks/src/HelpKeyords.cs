/*
 * Holds the help keyword passed with each repository id validation warning.
 */
namespace Ranorex.MSBuildTasks
{
	static class HelpKeyords
	{
		public const string DuplicateRepoIds = "RepoIds";
	}
}
