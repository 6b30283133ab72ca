namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes a test module group activity node (start or end) within a test suite.</summary>
  public interface ITestModuleGroupActivity : IActivity
  {
    /// <summary>Name of test module group.</summary>
    string ModuleGroupName { get; }
  }
}
