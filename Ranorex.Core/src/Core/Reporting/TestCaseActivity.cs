using System.Collections.Generic;
using Ranorex.Libs.Xml;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Test Case activity. Represents a group of Iteration activities,
    /// which are added if the Test Case has a datasource.
    /// </summary>
    public class TestCaseActivity : Activity, ITestCaseActivity
    {
        /// <summary>
        /// A RealChildCount of -1, as set by the short constructors, is written out as
        /// maxchildren="-1".
        /// </summary>
        public TestCaseActivity(string testCaseName, string testCaseId, string testCaseComment,
            string dataSourceName, int realChildCount, int iterationCount, IDictionary<string, string> parameters, string errorMessage, TestCaseNode testCaseNode)
            : base(Duration.Zero)
        {
            TestCaseName = testCaseName;
            id = testCaseId;
            DetailMessage = testCaseComment;
            this.dataSourceName = dataSourceName;
            RealChildCount = realChildCount;
            IterationCount = iterationCount;
            this.parameters = parameters;
            this.errorMessage = errorMessage;
            TestCaseNode = testCaseNode;
        }

        private readonly string id;
        private readonly string dataSourceName;
        private readonly string errorMessage;
        private readonly IDictionary<string, string> parameters;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Ranorex.Core.Reporting.TestCaseActivity"/> class.
        /// </summary>
        public TestCaseActivity (string testCaseName, string testCaseComment) : base (Duration.Zero)
        {
            TestCaseName = testCaseName;
            id = string.Empty;
            DetailMessage = testCaseComment;
            RealChildCount = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Ranorex.Core.Reporting.TestCaseActivity"/> class.
        /// </summary>
        public TestCaseActivity(string testCaseName)
            : this(testCaseName, string.Empty)
        {}

        /// <summary>
        /// Gets or sets the name of the test case.
        /// </summary>
        public string TestCaseName { get; set; }

        /// <summary>
        /// Gets the detail message. In this case it's the comment of the Test Case.
        /// </summary>
        public override string DetailMessage { get; }

        /// <summary>
        /// Gets the iteration/data row count.
        /// </summary>
        public int IterationCount { get; }

        /// <summary>
        /// The count of test module activity children.
        /// Usually this is just the number of module children in the test case.
        /// But if the count of children is &lt; 1, there still will be a "virtual" module container
        /// added as a child.
        /// </summary>
        internal int RealChildCount { get; set; }

        /// <summary>
        /// Activities with equal MergeIds are merged, so test cases with the same name share an id.
        /// </summary>
        internal override string MergeId => "testcase:" + TestCaseName;

        /// <summary>
        /// Gets the active module group table, set if the test case has data iterations.
        /// </summary>
        internal ModuleGroupTable ActiveModuleGroupTable { get; set; }

        internal TestCaseNode TestCaseNode { get; }

        /// <summary>
        /// Gets the name of this activity.
        /// </summary>
        protected override string Name => "Test Case";

        /// <summary>
        /// Calculates number of passed/failed/warning activities for this Test Case.
        /// If the Test Case has no datasource count/result passes to falls up to the parent activity (Test Suite)
        /// otherwise the iterations/data rows are calculated for success/fail results, not the Test Case itself.
        /// </summary>
        internal override void CalculateTotalErrorAndWarningCount()
        {
            // The base counts come first; the counts below are added on top of them.
            base.CalculateTotalErrorAndWarningCount();

            // When every child is an iteration, each iteration's status counts toward the totals
            // and the case's own status does not. Statuses other than Success, Failed and Ignored
            // are not counted at all.
            if (TestCaseConsistsOfIterations())
            {
                // The cast is valid only because TestCaseConsistsOfIterations has confirmed that
                // every child is a TestIterationActivity.
                foreach (TestIterationActivity child in Children)
                {
                    child.CalculateTotalErrorAndWarningCount();
                    switch (child.Status)
                    {
                        case ActivityStatus.Success:
                            TotalSuccessCount++;
                            break;
                        case ActivityStatus.Failed:
                            TotalFailedCount++;
                            break;
                        case ActivityStatus.Ignored:
                            TotalBlockedCount++;
                            break;
                    }
                }
            }
            else {
                switch (Status) {
                    case ActivityStatus.Success:
                        TotalSuccessCount++;
                        break;
                    case ActivityStatus.Failed:
                        TotalFailedCount++;
                        break;
                    case ActivityStatus.Ignored:
                        TotalBlockedCount++;
                        break;
                }
            }
        }

        protected override void DecorateXml(XmlPrinter printer)
        {
            printer.Attribute("testcasename", TestCaseName).Attribute("testcaseid", id);
            // The datasource and iteration count are written only for data-driven cases, which are
            // the ones built by the full constructor with a non-null name.
            if (dataSourceName != null)
            {
                printer.Attribute("datasource", dataSourceName).Attribute("iterationcount", IterationCount.ToString());
            }
            printer.Attribute("maxchildren", RealChildCount.ToString());

            if (parameters != null)
            {
                printer.TagOpen("params");
                foreach (var param in parameters)
                {
                    printer.TagOpen("param").Attribute("name", param.Key).Text(param.Value).TagClose();
                }
                printer.TagClose();
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                printer.TagOpen("errormessage").Text(errorMessage).TagClose();
            }
        }

        /// <summary>
        /// An empty child list returns false, so a case without children still counts its own
        /// status.
        /// </summary>
        private bool TestCaseConsistsOfIterations()
        {
            var result = true;

            // if the Test Case has no children it consists of no iterations
            if (Children == null || Children.Count == 0) {
                return false;
            }

            foreach (IReportItem t in Children)
            {
                if (t is TestIterationActivity == false)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
