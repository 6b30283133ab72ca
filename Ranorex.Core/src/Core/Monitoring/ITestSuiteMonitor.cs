/*
 * Declares the contracts for watching a test suite run. ITestSuiteMonitor raises an event when a
 * test case ends and answers with the current execution state. ITestSuiteMonitorSink receives one
 * callback per stage: suite start, setup and teardown, modules and their iterations, test case
 * iterations with retry information, report items and pause changes.
 */
using System;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Monitoring
{
	internal interface ITestSuiteMonitor
	{
		event EventHandler<TestCaseEndedEventArgs> TestCaseEnded;
		TestExeState GetExecutionState();
	}

	internal interface ITestSuiteMonitorSink
	{
		void SingleTestCaseExecuted (TestCaseNode testCaseNode);
		void TestCaseFinished (TestCaseNode node, TestResult result);

		void TestCaseIterationStarted (
            TestCaseNode node,
            RetryInfo retryInfo);

		/// <summary>
		/// Takes the same RetryInfo type as TestCaseIterationStarted, with the TestResult added.
		/// </summary>
		void TestCaseIterationEnded (
            TestCaseNode node,
            TestResult result,
            RetryInfo retryInfo);


		void TestSuiteStarted (TestSuite testSuite);
		void SetupTeardownStarted(TestSuiteEntryContainer container);
		void SetupTeardownEnded(TestSuiteEntryContainer container);
		void ModuleStarted(TestModuleLeaf node);
		void ModuleIterationStarted(TestModuleLeaf node, int iterationIndex);

		void AppendedReportItem (ReportItem reportItem);
		void ExecutionStatusChanged(PauseStatus pauseStatus);
	}

    /// <summary>
    /// Pending is the first member, so it is the value of an unset NodeStatus.
    /// </summary>
    internal enum NodeStatus {
		Pending,
		Success,
		Failed,
		Ignored,
		Running
	}
}
