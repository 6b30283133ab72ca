using System;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Holds information about retries.
    /// Properties:
    ///  - RetryCount: i-th retry
    ///  - ShowWarning: Make the user set this retry as success but with warning
    /// </summary>
    internal struct RetryInfo {
        public int RetryCount { get; private set; }
        public bool ShowWarning { get; private set; }
        public RetryInfo(int count, bool showWarning) {
            this.RetryCount = count;
            this.ShowWarning = showWarning;
        }
        #region static fields
        public static readonly RetryInfo Empty = new RetryInfo() { RetryCount = 0, ShowWarning = false };
        #endregion
    }

    internal class Retry {
        #region static fields
        public static readonly int RetryOffValue = -1;
        public static readonly string RetryOffDisplayString = "Off";
        #endregion

        private readonly int maxRetry;
        private readonly bool enabled;
        private readonly bool showWarning;

        /// <summary>
        /// Instantiate a new Retry instance based on the values on the TestCaseNode param and the current configuration.
        /// </summary>
        public static Retry For(TestCaseNode testCase) {
            int cfgRetryCount = Configuration.Current.TestCase.RetryCount;
            bool cfgRetrySmartFolder = Configuration.Current.TestCase.RetrySmartFolder;
            bool cfgRetryTestCase = Configuration.Current.TestCase.RetryTestCase;
            bool cfgRetryShowWarning = Configuration.Current.TestCase.RetryShowWarning;

            bool enabled = (testCase.IsSmartFolder && cfgRetrySmartFolder)
                || (testCase.IsTestCase && cfgRetryTestCase);
            return new Retry(
                maxRetry:
                testCase.RunRetryCount == 0 ? cfgRetryCount :
                testCase.RunRetryCount == Retry.RetryOffValue ? 0 :
                testCase.RunRetryCount,
                enabled: enabled,
                showWarning: cfgRetryShowWarning
                );
        }

        public Retry(int maxRetry, bool enabled, bool showWarning) {
            this.maxRetry = maxRetry;
            this.enabled = enabled;
            this.showWarning = showWarning;
        }

        /// <summary>
        /// Perform retry of the operation.
        /// </summary>
        /// <param name="operationToRetry">The operation which should be repeated</param>
        /// <returns>The test results</returns>
        public TestResult Do(Func<RetryInfo, TestResult> operationToRetry) {
            if(!enabled) {
                return NoRetry(operationToRetry);
            }

            return DoRetry(operationToRetry);
        }

        private static bool IsFailed(TestResult r) {
            return r == TestResult.Failed;
        }

        /// <summary>
        /// No retries, only execute the operation once
        /// </summary>
        private TestResult NoRetry(Func<RetryInfo, TestResult> operationToRetry) {
            return operationToRetry(RetryInfo.Empty);
        }

        /// <summary>
        /// Do <see cref="maxRetry"/> retries until the result is not 'failed' anymore, or until the last retry.
        /// </summary>
        private TestResult DoRetry(Func<RetryInfo, TestResult> operationToRetry) {
            TestResult result = TestResult.Failed;

            for(int i = 0; i <= maxRetry; i++) {
                result = operationToRetry(new RetryInfo(count: i, showWarning: showWarning));
                if(IsFailed(result)) {
                    if(i < maxRetry) {
                        // Cleanup on failure
                        ActivityStack.Instance.CurrentActivity.PopActivity();
                    }
                } else {
                    return result;
                }
            }

            return result;
        }
    }
}
