/*
 * Tries to build TestRail run parameters for a test suite; the YAML path defaults to null.
 */
using System;

namespace Ranorex.Core.Testing
{
  public interface ITestRailParamProvider
  {
    RunTestRailsParams TryCreateFromAutoSync ( TestSuite testSuite, String yamlFilePath = null );
  }
}
