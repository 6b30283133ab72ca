namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes a test module activity node (start or end) within a test model.</summary>
  public interface ITestModuleActivity : IActivity
	{
    /// <summary>Name of test module.</summary>
    string TestModuleName { get; }
	}
}
