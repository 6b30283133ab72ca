using Ranorex.Core.Testing;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Interface for reporting activity of test cases.
    /// </summary>
    /// <seealso cref="IActivity" />
    public interface ITestCaseActivity : IActivity
    {
        /// <summary>
        /// Count of test iterations.
        /// </summary>
        int IterationCount { get; }

        /// <summary>
        /// The name of the test case.
        /// </summary>
        string TestCaseName { get; }

    }
}
