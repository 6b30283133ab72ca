using System;

using System.Windows.Forms;
using Ranorex.Common;

namespace Ranorex.Dex.Common.Types.Progress
{
  /// <summary>
  /// Class that holds the current state of a executing testexecution
  /// </summary>
  public class TestExeState
  {
    /// <summary>
    /// Id of the module that is currently executed
    /// </summary>
    public string ModuleId { get; set; } = string.Empty;

    /// <summary>
    /// Testexecution element that is currently executed
    /// </summary>
    public string ItemText { get; set; } = string.Empty;

    /// <summary>
    /// Module name of the module that gets executed
    /// </summary>
    public string ModuleName { get; set; } = string.Empty;

    /// <summary>
    /// Name of the runconfiguration that is used for testexecution data
    /// </summary>
    public string RunConfigName { get; set; } = string.Empty;

    /// <summary>
    /// Abort key
    /// </summary>
    public Keys AbortKey { get; set; }

    /// <summary>
    /// Pause key
    /// </summary>
    public Keys PauseKey { get; set; }

    /// <summary>
    /// Timeout
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.Zero;

    /// <summary>
    /// Each state starts with its own TestSuiteProgress at zero counts and, like the string
    /// properties, is not null on a new instance. Assigning one shared instance to several states
    /// makes their counts change together.
    /// </summary>
    public TestSuiteProgress Progress { get; set; } = new TestSuiteProgress();

    /// <summary>
    /// Total passed validation count (not test cases)
    /// </summary>
    public int TotalSuccessCount { get; set; }

    /// <summary>
    /// Total failed validation count (not test cases)
    /// </summary>
    public int TotalFailCount { get; set; }

    /// <summary>
    /// Total ignored validation count (not test cases)
    /// </summary>
    public int TotalIgnoreCount { get; set; }

    /// <summary>
    /// Name of parent module (test suite)
    /// only relevant for testcases executed via a test suite (functional/distributed execution)
    /// </summary>
    public string ParentTestCaseName { get; set; } = string.Empty;

    /// <summary>
    /// Name of parent test suite NOT test case
    /// only relevant for testcases executed via a test suite (functional/distributed execution)
    /// </summary>
    public string TestSuiteName { get; set; } = string.Empty;

    /// <summary>
    /// Indicates that the testexecution is currently paused. 
    /// 
    /// <para>
    /// <see cref="Ranorex.Common.PauseStatus"/>
    /// </para>
    /// </summary>
    public PauseStatus PauseStatus { get; set; }
  }

  /// <summary>
  /// Class that holds the progress counts
  /// </summary>
  public class TestSuiteProgress
  {
    /// <summary>
    /// Number of test cases processed
    /// None, Pending, Disabled and InvalidIteration count as "processed" too
    /// </summary>
    public int ProcessedTestCaseCount { get; set; }

    /// <summary>
    /// Total number of test cases to process
    /// </summary>
    public int TotalTestCaseCount { get; set; }
  }
}
