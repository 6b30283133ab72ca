namespace Ranorex.Core.Reporting
{
	/// <summary>Interface that describes a test suite activity node (start or end).</summary>
	public interface ITestSuiteActivity : IActivity
	{
		/// <summary>Name of test suite.</summary>
		string TestSuiteName {get;}
	}
}
