/*
 * Ts_-prefixed members name test suite node kinds and Repo_-prefixed members name repository
 * folder kinds; Unknown is last, so zero is Ts_TestSuite.
 */
namespace Ranorex.Tools.ViewModels.Implementations.Runtime.Utils
{
	public enum ConflictedNodeTypeCategory
	{
		Ts_TestSuite,
		Ts_SmartFolder,
		Ts_TestCase,
		Ts_TestCaseDescription,
		Ts_TestModule,
		Ts_Datasource,
		Ts_SimpleDatasource,
		Ts_Condition,
		Ts_Parameter,
		Ts_ChildHierarchy,
		Ts_TestSuiteHierarchy,
		Repo_AppFolder,
		Repo_RootedFolder,
		Repo_SimpleFolder,
		Unknown
	}
}
