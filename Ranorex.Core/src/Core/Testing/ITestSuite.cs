using System.Collections.Generic;
using Ranorex.Core.Data;

namespace Ranorex.Core.Testing
{
  public interface ITestSuite
  {
    /// <summary>
    /// The name identifier of the test suite
    /// </summary>
    string Name { get; }

    /// <summary>
    /// List of run configurations
    /// </summary>
    IList<TestSuiteRunConfig> RunConfigurations { get; }

    /// <summary>
    /// The options that are selected for the current run.
    /// </summary>
    TestSuiteRunConfig SelectedRunConfig { get; }

    /// <summary>
    /// Returns a list of data connector providers.
    /// </summary>
    IList<DataCache> DataConnectorCaches { get; }

    /// <summary>
    /// Get name,value pairs from input parameters of testsuite
    /// </summary>
    IDictionary<string, string> Parameters { get; }

    string RunLabel { get; }

    ReportSettings ReportSettings { get; }

    /// <summary>
    /// Get a test container by either its guid or full name
    /// </summary>
    /// <param name="name">The name of the container ([folder::::]name) or guid</param>
    /// <returns>The test container or null</returns>
    ITestContainer GetTestContainer( string name);

    /// <summary>
    /// The currently active test container.
    /// </summary>
    ITestContainer CurrentTestContainer {  get;  }
  }
}
