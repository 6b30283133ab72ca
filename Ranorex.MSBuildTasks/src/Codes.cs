/*
 * Holds the warning code that repository id validation logs for each reported problem.
 */
namespace Ranorex.MSBuildTasks
{
	static class Codes
	{
		public const string DuplicateRepoIds = "RX1000";
	}
}
