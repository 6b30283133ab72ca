/*
 * Records one test case or smart folder run in the report tree, including its condition outcome,
 * retry count, iteration label and the data row or parameters it ran with. The ITestContainer
 * constructor unpacks the container and its condition result, then delegates to the name-based
 * constructor. That constructor builds FullDisplayName from the name, execution type and sanitized
 * iteration label. Display-name chains, result summaries, module counts and error summaries come
 * from walking Parent links or Children. AbsoluteDisplayName and ResultSummary are built on first
 * read and cached, so reading them before the tree and status are final freezes stale text.
 * DecorateXml writes attributes plus a params or datarow block, and CreateResults wraps that XML
 * for integrations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics     ;
using System.Linq            ;
using System.Text            ;
using System.Text.RegularExpressions;
using Ranorex.Common              ;
using Ranorex.Common.Extensions   ;
using Ranorex.Common.Types        ;
using Ranorex.Common.Validation   ;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core.Reporting.Activities.Integrations;
using Ranorex.Core.Reporting.JUnit;
using Ranorex.Core.Testing                           ;
using Ranorex.Core.Testing.Conditions                ;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    [DebuggerDisplay("TestContainerActivity: {" + nameof(FullDisplayName) + "}")]
    public sealed class TestContainerActivity : Activity, ITestContainerActivity, ITestIterableActivity, IIntegratableActivity,
                                                ISupportsVideoActivity
    {
        /// <summary>
        /// Empty for containers built by name only; otherwise the container Id as text, written as
        /// testcontainerid and used in the integration SuperId.
        /// </summary>
        private readonly string id;
        private readonly int index;
        /// <summary>
        /// Never null or whitespace after construction, because a blank label is replaced by the
        /// iteration index as text.
        /// </summary>
        private readonly string iterationLabel;
        /// <summary>
        /// Assigned only by the ITestContainer constructor; it is read by MoreRetriesPending and
        /// DecorateXml.
        /// </summary>
        private readonly RetryInfo retry;
        internal TestContainerActivity(
            ITestContainer                 testContainer,
            Res<EvaluationResult, Error>   conditionResult,
            ActivityExecType               executeType,
            int                            iterationIndex,
            string                         iterationLabel,
            RetryInfo                      retry,
            IDictionary<string, string>    dataRowOrParams = null,
            IDictionary<string, string>    parametermasks  = null,
            string                         comment         = null)
            : this(
                containerName: testContainer.Name,
                activityType: testContainer.ToContainerActivityType(),
                comment: comment,
                executeType: executeType,
                iterationIndex: iterationIndex,
                dataRowOrParams: dataRowOrParams,
                parametermasks: parametermasks,
                iterationLabel: iterationLabel)
        {
            TestContainer = testContainer;
            id = testContainer.Id.ToString();
            // A null condition result leaves ConditionState at its default and ConditionMsg null.
            if (conditionResult != null)
            {
                // NotMet covers both a failed evaluation and one that ran but did not pass; only a
                // passed evaluation gives Met.
                ConditionState =
                    conditionResult.IsOk == false || conditionResult.Ok.Value.HasPassed == false
                        ? ConditionState.NotMet
                        : ConditionState.Met;
                // The message is kept only when the evaluation itself succeeded, so an evaluation
                // error leaves no condition message.
                if (conditionResult.IsOk)
                    ConditionMsg = conditionResult.Ok.Value.Message;
            }

            this.retry = retry;
        }

        internal TestContainerActivity(
            string                         containerName,
            TestContainerActivityType      activityType,
            string                         comment          = null,
            ActivityExecType               executeType      = ActivityExecType.Execute,
            int                            iterationIndex   = 1,
            IDictionary<string, string>    dataRowOrParams  = null,
            IDictionary<string, string>    parametermasks   = null,
            string                         iterationLabel   = null)
            : base(Duration.Zero)
        {
            ExecuteType         = executeType;
            index               = iterationIndex;
            // Example: a label of "  " with index 3 becomes "3".
            this.iterationLabel = !string.IsNullOrWhiteSpace(iterationLabel) ? iterationLabel : iterationIndex.ToString();

            ContainerActivityType = activityType;

            ContainerName      = containerName;
            DetailMessage      = comment;
            Data               = dataRowOrParams;
            ParameterMasks     = parametermasks;
            id                 = string.Empty;

            var finalIterationIndex = !string.IsNullOrWhiteSpace(this.iterationLabel)
                ? SanitizeIterationLabel(this.iterationLabel, replaceSpaceWithUnderscore: true)
                : index.ToString();

            // Execute keeps the bare name; otherwise name, execution type and label are joined,
            // e.g. "Login", DataIteration and label "row 1" give "Login_DataIteration_row 1".
            FullDisplayName = executeType == ActivityExecType.Execute
                ? containerName
                : $"{containerName}_{executeType}_{finalIterationIndex}";
        }

        public string              FullDisplayName    { get; }
        /// <summary>
        /// Built on the first read and then reused, so later parent or name changes are not
        /// reflected.
        /// </summary>
        public string              AbsoluteDisplayName
        {
            get
            {
                if (absoluteDisplayName == null)
                    absoluteDisplayName = BuildAbsoluteDisplayName();

                return absoluteDisplayName;
            }
        }

        /// <summary>
        /// Also cached on the first read, so a Status change after that read does not appear in the
        /// summary.
        /// </summary>
        public string ResultSummary
        {
            get
            {
                if (resultSummary == null)
                    resultSummary = BuildResultSummary();

                return resultSummary;
            }
        }

        public string              ContainerName        { get; }
        public ITestContainer      TestContainer        { get; }
        public ActivityExecType    ExecuteType          { get; }
        public TestContainerActivityType
                                   ContainerActivityType { get; }

        /// <summary>
        /// Walks up Parent links and returns the nearest ancestor implementing
        /// ITestContainerActivity, skipping folders and other activity kinds; null at the top of
        /// the tree.
        /// </summary>
        public ITestContainerActivity
                                   ParentContainer
        {
            get
            {
                for (var act = Parent; act != null; act = act.Parent)
                {
                    if (act is ITestContainerActivity container)
                        return container;
                }

                return null;
            }
        }

        public override string DetailMessage { get; }

        /// <summary>
        /// Example: 2 run iterations times 3 data rows gives 6; without a TestContainer it is 1
        /// times 0, which is 0.
        /// </summary>
        public int TotalIterationCount => RunIterationCount * DataIterationCount;

        public int RunIterationCount => TestContainer?.RunIterationCount ?? 1;

        public int DataIterationCount => TestContainer?.GetRangedDataRowCount() ?? 0;

        int ITestIterableActivity.Index => index;

        /// <summary>
        /// A plain numeric cast, so the two enums' values must line up for the result to be
        /// meaningful.
        /// </summary>
        TestEntryActivityType ITestIterableActivity.EntryActivityType => (TestEntryActivityType)ContainerActivityType;

        public IDictionary<string, string> Data { get; }
        public IDictionary<string, string> ParameterMasks { get; }
        string ISupportsVideoActivity.VideoFilePath { get; set; }

        /// <summary>
        /// The result id nests this container's id under the root suite id when there is a root,
        /// else under a root id made from this id alone.
        /// </summary>
        IEnumerable<IResult> IIntegratableActivity.CreateResults()
        {
            var rootTestsuite = (TestSuite)((TestSuiteEntry)TestContainer).Root;
            var superId = rootTestsuite != null
                ? SuperId.NewId(SuperId.NewRootId(rootTestsuite.Id), id)
                : SuperId.NewRootId(id);

            var capsule = ToXmlString();
            // TotalDuration is taken as milliseconds, and the content is this element's XML as
            // produced by ToXmlString.
            return new IntegratableResult(
                id: superId,
                status: Status,
                duration: TimeSpan.FromMilliseconds(value: TotalDuration),
                content: capsule,
                header: ContainerName,
                testCaseName: ContainerName).ToEnumerable();
        }

        internal ModuleGroupTable ActiveModuleGroupTable { get; set; }

        internal string ConditionMsg { get; }
        internal ConditionState ConditionState { get; }

        /// <summary>
        /// After the base totals, the container counts itself once by its own status; test cases
        /// also bump the matching test-case counter, and any other status adds nothing.
        /// </summary>
        internal override void CalculateTotalErrorAndWarningCount()
        {
            base.CalculateTotalErrorAndWarningCount();

            if (Status == ActivityStatus.Success)
            {
                TotalSuccessCount++;
                if (ContainerActivityType == TestContainerActivityType.TestCase)
                    TotalSuccessTestCaseCount++;
            }
            else if (Status == ActivityStatus.Failed)
            {
                TotalFailedCount++;
                if (ContainerActivityType == TestContainerActivityType.TestCase)
                    TotalFailedTestCaseCount++;
            }
            else if (Status == ActivityStatus.Ignored)
            {
                TotalBlockedCount++;
                if (ContainerActivityType == TestContainerActivityType.TestCase)
                    TotalBlockedTestCaseCount++;
            }
        }

        /// <summary>
        /// Example: a parent path "\Suite" and display name "Login" give "\Suite\Login"; under the
        /// root, whose PathName is empty, this gives "\Login".
        /// </summary>
        internal override string PathName => Parent?.PathName + "\\" + FullDisplayName;

        internal string BuildErrorSummary()
        {
            return BuildErrorSummary(ReportLevel.StandardErrorValues);
        }

        /// <summary>
        /// For each module yielded by Traverse, each report item at an included level adds a header
        /// line with level and message, a modulepath line, one line per meta info entry and a blank
        /// line; no match gives an empty string.
        /// </summary>
        internal string BuildErrorSummary(IEnumerable<ReportLevel> reportLevelsToInclude)
        {
            if (reportLevelsToInclude == null)
                throw new ArgumentNullException(paramName: nameof(reportLevelsToInclude));

            var result = Traverse();
            var sb     = new StringBuilder();

            foreach (var module in result)
            {
                var reportItems = module.ReportItemChildren.OfType<ReportItem>();
                var filteredReportItems =
                    reportItems.Where(
                        ri => reportLevelsToInclude.Contains(
                            value: ri.Level));
                foreach (var ri in filteredReportItems)
                {
                    sb.AppendLine(value: $"---[{ri.Level}] {ri.Message.ToTokenString()}---");
                    sb.AppendLine(value: $"\t[modulepath] {module.DisplayPath}");
                    ri.MetaInfos.ForAll(
                        mi =>
                        {
                            sb.AppendLine(
                                value: $"\t[{mi.Key}] {mi.Value}");
                        });
                    sb.AppendLine(value: "");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Valid only for test-case nodes; any other container throws NotSupportedException.
        /// </summary>
        internal int CalcModuleCountForTestCase()
        {
            if (TestContainer is TestCaseNode == false)
                throw new NotSupportedException();

            return CountModulesForTestCase(Children);
        }

        /// <summary>
        /// True only for a test case whose current retry count is still below its configured
        /// RunRetryCount.
        /// </summary>
        internal bool MoreRetriesPending =>
            TestContainer is TestCaseNode testcase && retry.RetryCount < testcase.RunRetryCount;

        /// <summary>
        /// Prints into a throwaway "temproot" document and concatenates its children, so the
        /// wrapper tag never appears in the returned XML.
        /// </summary>
        internal string ToXmlString()
        {
            var doc = new XmlDoc(rootTag: "temproot");

            PrintToNodeHelper(printer: doc, testContainerActivity: this);

            var sb = new StringBuilder();
            foreach (var node in doc.Root.Children)
                sb.Append(value: node.ToXmlString());

            return sb.ToString();
        }

        protected override string TypeName =>
            ContainerActivityType == TestContainerActivityType.TestCase
                ? "test-case"
                : "smart-folder";

        protected override void DecorateXml(XmlPrinter printer)
        {
            printer.Attribute(
                       n: "testcontainername",
                       value: ContainerName)
                   .Attribute(
                       n: "testcontainerid",
                       value: id)
                   .Attribute(
                       n: "headertext",
                       value: ContainerName)
                   .Attribute(
                       n: "displayName",
                       value: ContainerName)
                   .Attribute(
                       n: "iteration",
                       value: SanitizeIterationLabel(iterationLabel: iterationLabel))
                   .Attribute(
                       n: "activity-exectype",
                       value: ExecuteType.ToString()
                                          .ToLowerInvariant())
                   .Attribute(
                       n: "conditionstate",
                       value: ConditionState.ToString()
                                            .ToLowerInvariant());

            // The retry attribute is written only when a retry happened and ShowWarning is set.
            if (retry.RetryCount > 0 && retry.ShowWarning)
                printer.Attribute(
                    n: nameof(retry),
                    value: retry.RetryCount.ToString());

            if (ConditionMsg != null)
                printer.TagOpen(tag: "conditionmsg")
                       .Text(text: ConditionMsg)
                       .TagClose();

            // Data is written only for Execute and DataIteration runs; other execution types omit
            // it even when Data holds values.
            var anyData = (ExecuteType == ActivityExecType.Execute ||
                           ExecuteType == ActivityExecType.DataIteration)
                          && !Data.IsNullOrEmpty();
            if (anyData)
            {
                printer.TagOpen(
                    tag: ExecuteType == ActivityExecType.Execute
                             ? "params"
                             : "datarow");

                foreach (var kv in Data)
                {
                    // Masks are consulted only in Execute mode and must be exactly "True"; a
                    // missing key, any other text, and every DataIteration field are written in
                    // clear.
                    var mask = ExecuteType == ActivityExecType.Execute
                                   ? ParameterMasks != null && ParameterMasks.TryGetValue(key: kv.Key, value: out _)
                                         ? ParameterMasks[kv.Key]
                                         : "False"
                                   : "False";

                    printer
                        .TagOpen(
                            tag: ExecuteType == ActivityExecType.Execute
                                     ? "param"
                                     : "field")
                        .Attribute(
                            n: "name",
                            value: kv.Key)
                        .Text(
                            text: mask == "True"
                                      ? StringTools2.MaskString(msg: kv.Value)
                                      : kv.Value)
                        .TagClose();
                }

                printer.TagClose();
            }
        }

        /// <summary>
        /// Walks from this activity to the root, prepending each container, iterable or suite name,
        /// so suite "Suite" above case "Login" yields "Suite.Login"; activities with none of these
        /// names are skipped.
        /// </summary>
        private string BuildAbsoluteDisplayName()
        {
            var sb = new StringBuilder();

            for (Activity act = this; act != null; act = act.Parent)
            {
                var actStr = (act as ITestContainerActivity)?.FullDisplayName
                             ?? (act as ITestIterableActivity)?.FullDisplayName
                             // For Test-Suite
                             ?? (act as ITestSuiteActivity)?.TestSuiteName;

                if (actStr != null)
                    sb.Insert(index: 0, value: actStr + ".");
            }

            // TrimEnd removes every trailing dot, including any that end a name itself.
            return sb.ToString()
                     .TrimEnd('.');
        }

        /// <summary>
        /// The first line is "[absolute name - status]", followed by the standard error summary.
        /// </summary>
        private string BuildResultSummary()
        {
            var errMsg = BuildErrorSummary();
            return $"[{AbsoluteDisplayName} - {Status}]" + "\n" + errMsg;
        }

        private string          absoluteDisplayName;
        private string          resultSummary;

        /// <summary>
        /// Counts TestModuleActivity children and recurses into setup/teardown, nested containers
        /// and iteration containers. An iteration container's total is divided by its
        /// IterationCount so that one iteration is counted, e.g. 3 iterations of 2 modules give 6 /
        /// 3 = 2.
        /// </summary>
        private int CountModulesForTestCase(IEnumerable<IReportItem> entries)
        {
            var moduleCount = 0;
            foreach (var childActivity in entries)
            {
                if (childActivity is TestModuleActivity)
                    moduleCount++;

                if (childActivity is TestSetupTeardownContainerActivity testSteups)
                    moduleCount += CountModulesForTestCase(testSteups.Children);

                if (childActivity is TestContainerActivity testcontainer)
                    moduleCount += CountModulesForTestCase(testcontainer.Children);

                if (childActivity is TestEntryIterationContainerActivity iterationTestCases)
                    moduleCount += CountModulesForTestCase(iterationTestCases.Children) / iterationTestCases.IterationCount;
            }

            return moduleCount;
        }

        /// <summary>
        /// Cuts the label to 100 characters, then collapses each run of control characters, line
        /// breaks and single or double quotes into one space and trims, e.g. "a\r\n\"b" becomes "a
        /// b".
        /// </summary>
        private string SanitizeIterationLabel(string iterationLabel, bool replaceSpaceWithUnderscore = false)
        {
            var rxIterationLabel = new Regex(@"((\p{C})|(\r\n)|(\r)|(\n)|(\"")|('))+");
            if (iterationLabel.Length > 100)
                iterationLabel = iterationLabel.Substring(startIndex: 0, length: 100);

            var iterationLabelNoSpecialChars = rxIterationLabel
                 .Replace(input: iterationLabel, replacement: " ")
                 .Trim();
            if (!replaceSpaceWithUnderscore)
                return iterationLabelNoSpecialChars;

            return rxIterationLabel
                   .Replace(input: iterationLabelNoSpecialChars, replacement: "_");
        }
    }
}
