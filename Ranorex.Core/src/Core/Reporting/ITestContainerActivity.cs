using System;

namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes a general activity with contains a test container.</summary>
  public interface ITestContainerActivity : IActivity
	{
    /// <summary>Test container name (depends on container activity type, e.g. module name).</summary>
    string ContainerName { get; }

    /// <summary>Corresponding test container object (can be <code>TestModule</code> or <code>TestSuite</code>.</summary>
    Testing.ITestContainer TestContainer { get; }

    /// <summary>Based on ExecType, it will either return the RunIterationCount or the DataIterationCount.</summary>
    int TotalIterationCount { get; }

    /// <summary>Total count of module run iterations, equal to DataSourceIteration activities (when ExecType == ExecType.Execute).</summary>
    int RunIterationCount { get; }

    /// <summary>Total count of module data iterations, equal to RunIteration activities (when ExecType == DataSourceIteration).</summary>
    int DataIterationCount { get; }

    /// <summary>Execution type of test module runtime data iterations.</summary>
    ActivityExecType ExecuteType { get; }

    /// <summary>Type of module.</summary>
    TestContainerActivityType ContainerActivityType { get; }

    /// <summary>Needed for setting elapsed time in parent nodes (<c>null</c> if no parent module exists).</summary>
    ITestContainerActivity ParentContainer { get; }

    /// <summary>The absolute display name of the activity (includes full path, e.g. Test Suite Name / Folder Name / ... / Module Name).</summary>
    string FullDisplayName { get; }

    /// <summary>The relative display name of the activity (excludes current test suite name, e.g. Folder Name / ... / Module Name).</summary>
    string AbsoluteDisplayName { get; }

    /// <summary>The result summary of the activity.</summary>
    string ResultSummary { get; }

  }
}
