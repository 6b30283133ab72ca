using System.ComponentModel;
using Ranorex.Libs;

namespace Ranorex.Core.Testing
{
  /// <summary>
  /// Report time options.
  /// Configures the alignment of time information in report (document metadata).
  /// e.g. Relative[to persistence] to TestSuite/Module Persistence, systemtime, relative to execution (relative time), etc.
  /// NOTE: Will always be TestSuite or Module start time, 'Execution' is reserved for future.
  /// </summary>
  /// <remarks>Dont change the values - they are linked with documents.</remarks>
  public enum ReportTimeOption
  {
    /// <summary>NOTE: Will be interpreted as TestSuiteStartTime</summary>
    [Description ( "Relative to test suite start time" ), Localization ( "Ranorex.Core.CoreResources", "ReportTimeOptionRelativeToTestSuiteStartTime" )]
    RelativeToTestSuiteStartTime = 0,
    [Description ( "Relative to test module start time" ), Localization ( "Ranorex.Core.CoreResources", "ReportTimeOptionRelativeToTestModuleStartTime" )]
    RelativeToTestModuleStartTime,
    [Description ( "Wall clock (machine time)" ), Localization ( "Ranorex.Core.CoreResources", "ReportTimeOptionWallClock" )]
    WallClock
  }
}
