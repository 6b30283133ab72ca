using System.Collections.Generic;

namespace Ranorex.Core.Telemetry
{
  internal interface ITestSequenceDataStore
  {
    /// <summary>
    /// Number of test suites executed that contribute to this test sequence.
    /// 
    /// In *most* cases this is 1.
    /// </summary>
    int TestSuitesExecutedInSequence { get; }

    /// <summary>
    /// Total number of test suites contributing to the sequence
    /// </summary>
    int TestSuitesAvailable { get; }

    IList<ITestSuiteRuntimeDataStore> Runs { get; }
    ITestSuiteRuntimeDataStore Current { get; }

    void AddNewTestSuiteRun();
  }
}
