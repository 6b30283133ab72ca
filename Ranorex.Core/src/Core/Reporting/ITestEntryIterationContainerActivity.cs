using System;

namespace Ranorex.Core.Reporting
{
	/// <summary>Interface that describes a general activity with contains a test container.</summary>
	public interface ITestEntryIterationContainerActivity : IActivity
	{
    /// <summary>Test iteration container name (depends on container activity type, e.g. run- or data iteration).</summary>
    string EntryName { get; }

    /// <summary>Total count of iterations.</summary>
    int IterationCount { get; }

    /// <summary>Type of the test entry activity (test module, test case or smart folder).</summary>
    TestEntryActivityType EntryActivityType { get; }

    /// <summary>Execution type of test module runtime data iterations.</summary>
    IterationExecType IterationExecuteType { get; }
  }
}
