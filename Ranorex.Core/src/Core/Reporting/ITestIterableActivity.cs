using System.Collections.Generic;

namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes an activity that can be iterated (DataSource or Run iteration).</summary>
  public interface ITestIterableActivity : IActivity
	{
    /// <summary>Nameable data (name + value as strings).</summary>
    IDictionary<string, string> Data { get; }

    /// <summary>Index of iteration.</summary>
    int Index { get; }

    /// <summary>Type of the test entry activity (test module, test case or smart folder).</summary>
    TestEntryActivityType EntryActivityType { get; }

    /// <summary>Execution type of test activity (depends on activity type, <c>RootActivity</c> will retrieve this differently based on other run settings).</summary>
    ActivityExecType ExecuteType { get; }

    /// <summary>Full (absolute) display name for iterable activity (depends on parent <c>TestSuite</c> or <c>TestModule</c> settings).</summary>
    string FullDisplayName { get; }
  }
}
