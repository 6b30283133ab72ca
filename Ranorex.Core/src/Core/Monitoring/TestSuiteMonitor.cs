/*
 * Turns test-runner callbacks into a live TestExeState that GetExecutionState returns. Suite start
 * resets the pass, ignore and fail counters and computes the expected test-case total. Each
 * non-retry iteration start raises the processed count and sets the parent name with an iteration
 * suffix. Module and report-item callbacks fill in module name, module id, item text and timeout.
 * An EndActivity subscription remembers the latest test-case activity, which TestCaseFinished
 * passes to TestCaseEnded subscribers. SetupTeardownStarted must run before ModuleStarted for the
 * container name to appear in the parent name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Monitoring
{
    internal sealed class TestSuiteMonitor : ITestSuiteMonitor, ITestSuiteMonitorSink
    {
        #region Private fields

        /// <summary>
        /// Upper bound for ItemText built from a plain report message; longer messages are cut to
        /// this many characters.
        /// </summary>
        private const int maxMessageLength = 10000;

        private TestExeState ExecutionState { get; } = new TestExeState();
        private IterationMonitor IterMonitor { get; } = new IterationMonitor();
        /// <summary>
        /// Holds a leading space plus the setup/teardown container name while such a container
        /// runs, and is empty otherwise. ModuleStarted appends it to the parent name.
        /// </summary>
        private string setupTeardownString = string.Empty;
        /// <summary>
        /// Counter shared by ModuleStarted, which appends its full value to the module GUID, and
        /// AppendedReportItem, which raises it once per report item whenever ModuleId is non-empty.
        /// </summary>
        private int moduleUpdateSuffix;
        /// <summary>
        /// Set by HandleEndActivity; it stays null until a test-case activity has ended.
        /// </summary>
        private TestContainerActivity lastTestCaseActivity;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Events

        public event EventHandler<TestCaseEndedEventArgs> TestCaseEnded;

        #endregion

        #region Constructor

        public TestSuiteMonitor()
        {
            // The subscription is made here so that the last ended test-case activity is already
            // recorded by the time TestCaseFinished raises TestCaseEnded.
            ActivityStack.Instance.EndActivity += HandleEndActivity;
        }

        #endregion

        #region Methods

        public TestExeState GetExecutionState()
        {
            return ExecutionState;
        }

        #endregion

        #region ITestSuiteMonitorSink interface implementation

        public void SingleTestCaseExecuted(TestCaseNode testCaseNode)
        {
            // Restricts progress to one test case: the processed count restarts at zero and the
            // total covers only that node's descendant iterations.
            ExecutionState.Progress.ProcessedTestCaseCount = 0;
            ExecutionState.Progress.TotalTestCaseCount = TestCaseNodesCounter.CalculateTestCasesExecCount(testCaseNode);
        }

        public void TestCaseFinished(TestCaseNode node, TestResult result)
        {
            // Any exception from a TestCaseEnded subscriber is logged as a warning, so it never
            // reaches the runner that called this sink method.
            try
            {
                //injected foreach loops must not be reported as testcases
                if (node is SmartFolderNode)
                {
                    return;
                }

                var args = new TestCaseEndedEventArgs(TestResultToNodeStatus(result), node, lastTestCaseActivity);
                TestCaseEnded?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Exception in TestCaseEnded handler.");
            }
        }

        public void TestCaseIterationStarted(TestCaseNode node, RetryInfo retryInfo)
        {
            //injected foreach loops must not be reported as testcases
            if (node is SmartFolderNode)
            {
                return;
            }

            //test case is retried, nothing changes to the last node
            if (retryInfo.RetryCount > 0)
            {
                return;
            }

            // If the same Id was registered last, RegisterTestCase advances the iteration; a new
            // Id restarts the count at 1.
            IterMonitor.RegisterTestCase(node);
            ExecutionState.Progress.ProcessedTestCaseCount++;
            // Example: a test case with 3 data rows and RunIterationCount 2 has 6 iterations, so
            // its second registration yields "Name (2/6)".
            ExecutionState.ParentTestCaseName = node.DisplayName + IterMonitor.CreateTCSuffix();
        }

        public void TestCaseIterationEnded(TestCaseNode node, TestResult result, RetryInfo retryInfo)
        {
            //injected foreach loops must not be reported as testcases
            if (node is SmartFolderNode)
            {
                return;
            }

            switch (result)
            {
                case TestResult.Passed:
                case TestResult.PassIfChildrenPassed:
                    ExecutionState.TotalSuccessCount++;
                    break;
                case TestResult.Skipped:
                    ExecutionState.TotalIgnoreCount++;
                    break;
                case TestResult.Failed:
                case TestResult.FailedStopped:
                case TestResult.FailedContinue:
                    // A failure counts only on the last allowed attempt. With RunRetryCount 2,
                    // failures at RetryCount 0 and 1 are not counted, but a failure at RetryCount
                    // 2 is. Passes count on any attempt.
                    if (retryInfo.RetryCount >= node.RunRetryCount)
                    {
                        ExecutionState.TotalFailCount++;
                    }
                    break;
                default:
                    // Any other result throws; this method has no catch around it.
                    throw new InvalidOperationException("Unknown test result detected.");
            }
        }

        public void TestSuiteStarted(TestSuite testSuite)
        {
            ExecutionState.TestSuiteName = testSuite.Name;
            ExecutionState.RunConfigName = testSuite.SelectedRunConfig.Name;
            ExecutionState.TotalSuccessCount = 0;
            ExecutionState.TotalIgnoreCount = 0;
            ExecutionState.TotalFailCount = 0;
            ExecutionState.Progress.ProcessedTestCaseCount = 0;
            // The total is computed from the suite's selected run configuration (see
            // TestCaseNodesCounter).
            ExecutionState.Progress.TotalTestCaseCount = TestCaseNodesCounter.CalculateTestCasesExecCount(testSuite);
        }

        public void SetupTeardownStarted(TestSuiteEntryContainer container)
        {
            // The leading space lets ModuleStarted concatenate the name directly after the parent
            // test case name.
            setupTeardownString = " " + container.DisplayName;
        }

        public void SetupTeardownEnded(TestSuiteEntryContainer container)
        {
            setupTeardownString = string.Empty;
        }

        public void ModuleStarted(TestModuleLeaf node)
        {
            // The current counter value is appended, so the id later gets its last character
            // rewritten by AppendedReportItem.
            ExecutionState.ModuleId = node.ModuleGuid + moduleUpdateSuffix.ToString();
            // Only ancestor test case nodes count here, and the root test case is excluded.
            var collection = TestSuiteEntryHierarchy.GetAncestors(node).OfType<TestCaseNode>()
                .Where(c => !c.IsRootTestCase);
            // With no such ancestor, the parent name is cleared and the setup/teardown text is not
            // appended either.
            if (!collection.Any())
            {
                ExecutionState.ParentTestCaseName = string.Empty;
                return;
            }

            var fullParentTestCaseName = collection.First().DisplayName;
            if (node.TestSuite != null && node.TestSuite.ShowTestModuleFullPath)
            {
                // In full-path mode the ancestor sequence is reversed and leading entries whose
                // IsTestCase is false are dropped. Reversed [Folder, A, B] therefore becomes
                // "A->B".
                collection = collection.Reverse().SkipWhile(item => !item.IsTestCase);
                fullParentTestCaseName = string.Join("->", collection.Select(item => item.DisplayName));
            }

            ExecutionState.ParentTestCaseName = fullParentTestCaseName + setupTeardownString;
        }

        public void ModuleIterationStarted(TestModuleLeaf node, int iterationIndex)
        {
            // The suffix appears only when RunIterationCount exceeds 1. Index 2 of 5 gives "Name
            // (2/5)".
            ExecutionState.ModuleName = node.Name +
                IterationMonitor.CreateIterationSuffix(iterationIndex, node.RunIterationCount);
        }

        public void AppendedReportItem(ReportItem reportItem)
        {
            // Replaces the last character of the id with the counter's last digit and then raises
            // the counter. For id "abc7" with counter 13 it yields "abc3" and the counter becomes
            // 14. An empty id stays empty and leaves the counter unchanged.
            string AttachSuffix(string source)
            {
                if (string.IsNullOrEmpty(source))
                {
                    return string.Empty;
                }
                var result = source.Remove(source.Length - 1, 1);
                var tmp = moduleUpdateSuffix++ % 10;
                return result + tmp;
            }

            ExecutionState.ModuleId = AttachSuffix(ExecutionState.ModuleId);
            UpdateItemText(reportItem);
        }

        public void ExecutionStatusChanged(PauseStatus pauseStatus)
        {
            ExecutionState.PauseStatus = pauseStatus;
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// PassIfChildrenPassed and any value not listed below map to Success.
        /// </summary>
        private static NodeStatus TestResultToNodeStatus(TestResult result)
        {
            switch (result)
            {
                case TestResult.Failed:
                case TestResult.FailedStopped:
                case TestResult.FailedContinue:
                    return NodeStatus.Failed;

                case TestResult.Skipped:
                    return NodeStatus.Ignored;

                default:
                    return NodeStatus.Success;
            }
        }

        private static string StripHtml(String htmlString)
        {
            // Removes tags that start with a letter, '|' or '/', trims, passes the text through
            // HttpUtil.HtmlDecode, then collapses runs of two or more whitespace characters into
            // one space. Example: "<b>Found</b>   item " becomes "Found item".
            return Regex.Replace(HttpUtil.HtmlDecode(Regex.Replace(htmlString, "<[a-zA-Z|/][^>]*>", "").Trim()),
                @"\s{2,}", " ");
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Senders that are not test-case container activities are ignored, so lastTestCaseActivity
        /// keeps its previous value.
        /// </summary>
        private void HandleEndActivity(object sender, EventArgs e)
        {
            var endActivity = sender as TestContainerActivity;
            if (endActivity != null
                && endActivity.ContainerActivityType == TestContainerActivityType.TestCase)
            {
                lastTestCaseActivity = endActivity;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A non-empty "fullname" meta info takes precedence over the message. A null message
        /// clears the text. Otherwise the message is used as is when Escape is set, or stripped of
        /// HTML, and then truncated.
        /// </summary>
        private void UpdateItemText(ReportItem reportItem)
        {
            const int number1 = 1;
            const int number2 = 2;

            string fullname;
            if (reportItem.MetaInfos.TryGetValue("fullname", out fullname) && !String.IsNullOrEmpty(fullname))
            {
                // Example: "App.Form.Button" splits into three parts and passes "Button" then
                // "Form" to the two-argument format; a name without dots uses the one-argument
                // format.
                var split = fullname.Split('.');
                if (split.Length >= number2)
                {
                    ExecutionState.ItemText = string.Format(CoreResources.SearchingItem2A, split[split.Length - 1],
                        split[split.Length - number2]);
                }
                else
                {
                    ExecutionState.ItemText = string.Format(CoreResources.SearchingItem1A, split[split.Length - number1]);
                }
            }
            else if (reportItem.Message == null)
            {
                ExecutionState.ItemText = string.Empty;
            }
            else
            {
                var statusText = reportItem.Escape ? reportItem.Message : StripHtml(reportItem.Message);
                ExecutionState.ItemText = statusText.Length > maxMessageLength
                    ? statusText.Substring(0, maxMessageLength)
                    : statusText;
            }

            // A missing "timeout" entry gives -1 ms. An unparseable one gives zero, because
            // int.TryParse sets its output to 0 on failure.
            var timeoutMillis = -1;
            string timeoutString;
            if (reportItem.MetaInfos.TryGetValue("timeout", out timeoutString))
            {
                int.TryParse(timeoutString, out timeoutMillis);
            }

            ExecutionState.Timeout = TimeSpan.FromMilliseconds(timeoutMillis);
        }

        #endregion

        /// <summary>
        /// Estimates how many test case iterations a run will execute; the result feeds
        /// Progress.TotalTestCaseCount.
        /// </summary>
        private static class TestCaseNodesCounter
        {
            public static int CalculateTestCasesExecCount(TestSuite testSuite)
            {
                if (testSuite == null)
                {
                    return 0;
                }

                var testCaseNodes = testSuite.rcm.SelectedRunConfig.GetActiveTestContainers().OfExactType<TestCaseNode>();
                var iterations = 0;
                // A single-run configuration counts only the chosen test case and its descendants.
                if (testSuite.rcm.SelectedRunConfig.TestCaseSingleRun.HasValue)
                {
                    return CollectDescendantIterations(testSuite.rcm.SelectedRunConfig.TestCaseSingleRun.Value);
                }

                // Sums, over each active test case, the product of iteration factors along its
                // ancestor chain.
                testCaseNodes.ForAll(tcn => iterations += CollectAncestorsIterations(tcn));

                // The sum is reduced by one and clamped at zero. Test cases worth 3 and 2
                // iterations yield 4.
                return Math.Max(iterations - 1, 0);
            }

            public static int CalculateTestCasesExecCount(TestCaseNode testCaseNode)
            {
                if (testCaseNode == null)
                {
                    return 0;
                }

                return CollectDescendantIterations(testCaseNode);
            }

            private static int CollectAncestorsIterations(TestCaseNode testCaseNode)
            {
                var ancestorTestCases = testCaseNode.GetAncestorTestCases().Where(tc => !tc.IsRootTestCase).ToList();

                // Each factor is RunIterationCount times the ranged data row count, which is
                // treated as at least 1. A child with 2 runs and 3 rows gives 6; under a parent
                // with 1 run and 4 rows the result is 24.
                var iterations = testCaseNode.RunIterationCount * Math.Max(testCaseNode.GetRangedDataRowCount(), 1);
                foreach (var tc in ancestorTestCases)
                {
                    iterations *= tc.RunIterationCount * Math.Max(tc.GetRangedDataRowCount(), 1);
                }

                return iterations;
            }

            private static int CollectDescendantIterations(TestCaseNode testCaseNode)
            {
                var folderNode = testCaseNode as SmartFolderNode;
                if (folderNode != null)
                {
                    var innerIterations = 0;
                    // Only checked children count. Each child's descendant total is multiplied by
                    // the folder's own factor, so a folder factor of 2 with children worth 3 and 1
                    // yields 8. A folder with no checked children yields 0.
                    var checkedTestCases = folderNode.Children.OfType<TestCaseNode>().Where(tc => tc.Checked).ToList();

                    var iterations = folderNode.RunIterationCount * Math.Max(folderNode.GetRangedDataRowCount(), 1);
                    foreach (var tc in checkedTestCases)
                    {
                        innerIterations += iterations * CollectDescendantIterations(tc);
                    }

                    return innerIterations;
                }

                // A plain test case contributes only its own iterations; its children are not
                // visited.
                return testCaseNode.RunIterationCount * Math.Max(testCaseNode.GetRangedDataRowCount(), 1);
            }
        }

        /// <summary>
        /// Derives the " (current/total)" suffix for consecutive iterations of the same test case,
        /// identified by Id.
        /// </summary>
        private class IterationMonitor
        {
            public static readonly string IterationSuffixFormat2A = " ({0}/{1})";

            private int TotalIterationCount { get; set; }
            private int CurrentIteration { get; set; }
            private CaseInsensitiveString CurrentTC = new CaseInsensitiveString(string.Empty);

            public IterationMonitor()
            {
                TotalIterationCount = 1;
                CurrentIteration = 1;
            }

            public static string CreateIterationSuffix(int currentIndex, int totalCount)
            {
                // A total of 1 or less means a single iteration, so no suffix is shown.
                if (totalCount <= 1)
                {
                    return string.Empty;
                }

                return string.Format(IterationSuffixFormat2A, currentIndex, totalCount);
            }

            public void RegisterTestCase(TestCaseNode tcn)
            {
                // Repeated registration of the same Id only advances the index; nothing caps it at
                // TotalIterationCount.
                if (CurrentTC == tcn.Id)
                {
                    Iterate();
                    return;
                }

                CurrentIteration = 1;
                CurrentTC = tcn.Id;
                TotalIterationCount = Math.Max(tcn.GetRangedDataRowCount(), 1) * tcn.RunIterationCount;
            }

            public string CreateTCSuffix()
            {
                return CreateIterationSuffix(CurrentIteration, TotalIterationCount);
            }

            private void Iterate()
            {
                CurrentIteration++;
            }
        }
    }
}
