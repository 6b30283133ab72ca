namespace Ranorex.Core.Testing
{
  /// <summary>
  /// Result of a module
  /// </summary>
  public enum TestResult
  {
    /// <summary>
    /// Module passed
    /// </summary>
    Passed = 0,

    /// <summary>
    /// Module failed
    /// </summary>
    Failed = 1,

    /// <summary>
    /// Module skipped
    /// </summary>
    Skipped = 2,

    /// <summary>
    /// Module failed, should stop (configured: module => testcase => stop)
    /// </summary>
    FailedStopped = 3,

    /// <summary>
    /// Testcase passed if childresult are passed 
    /// </summary>
    PassIfChildrenPassed = 4,

    /// <summary>
    /// Module failed
    /// Test case should be continued
    /// </summary>
    FailedContinue = 5
  }
}
