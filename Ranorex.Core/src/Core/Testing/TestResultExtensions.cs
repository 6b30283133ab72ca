namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Helpers for <see cref="TestResult"/>.
    /// </summary>
    public static class TestResultExtensions
    {
        /// <summary>Whether the result is one of the failed results (failed, failed and stopped, failed and continued).</summary>
        public static bool IsFailed(this TestResult result)
        {
            return result == TestResult.Failed
                || result == TestResult.FailedStopped
                || result == TestResult.FailedContinue;
        }
    }
}
