/*
 * Holds the category string that repository id validation attaches to its warnings.
 */
namespace Ranorex.MSBuildTasks
{
	static class Categories
	{
		public const string Validation = "Validation";
	}
}
