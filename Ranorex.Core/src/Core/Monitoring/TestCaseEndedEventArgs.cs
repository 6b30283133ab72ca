/*
 * Carries a finished test case to TestCaseEnded subscribers. It holds the status mapped from its
 * result, the test case node, and the last test-case activity known when the event was raised.
 */
using System;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Monitoring
{
    internal class TestCaseEndedEventArgs : EventArgs
    {
        internal TestContainerActivity Activity { get; }
        internal NodeStatus Result { get; }
        internal TestCaseNode TestCase { get; }

        internal TestCaseEndedEventArgs(NodeStatus result, TestCaseNode testCase, TestContainerActivity activity)
        {
            Activity = activity;
            Result = result;
            TestCase = testCase;
        }
    }
}
