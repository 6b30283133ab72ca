/*
 * Report activity for a whole test suite run. It holds the suite name, run configuration, label,
 * description, result filters and parameters. DecorateXml writes these as attributes, plus a
 * params element when parameters exist, masking the values flagged in parametermasks.
 * CalculateOverallResult passes the work to the nearest RootActivity above it.
 */
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// This activity represents a testsuite.
    /// </summary>
    public sealed class TestSuiteActivity : Activity, ITestSuiteActivity
    {
        internal const string TestSuiteTypeName = "test-suite";

        /// <summary>
        /// Null means no params element is written; parametermasks is looked up by parameter name.
        /// </summary>
        private readonly IDictionary<string, string> parameters;
        private readonly IDictionary<string, string> parametermasks;

        protected override sealed string TypeName { get; } = TestSuiteTypeName;

        public TestSuiteActivity(string testSuiteName, string runConfigName, IDictionary<string, string> parameters,
            IDictionary<string, string> parametermasks, string testsuiteComment, string runLabel, string reportDesc,
            bool successFilter, bool failedFilter, bool blockedFilter) : base(Duration.Zero)
        {
            TestSuiteName = testSuiteName;
            RunConfigName = runConfigName;
            DetailMessage = testsuiteComment ?? string.Empty;
            this.parameters = parameters;
            this.parametermasks = parametermasks;
            RunLabel = runLabel ?? string.Empty;
            ReportDescription = reportDesc ?? string.Empty;
            FilterSuccess = successFilter;
            FilterFailed = failedFilter;
            FilterBlocked = blockedFilter;
        }

        /// <summary>
        /// ReportDescription is left null and all three filters stay false with this constructor.
        /// </summary>
        public TestSuiteActivity(string testSuiteName, string runLabel, IDictionary<string, string> parameters,
            IDictionary<string, string> parametermasks) : base(Duration.Zero)
        {
            TestSuiteName = testSuiteName;
            RunConfigName = string.Empty;
            DetailMessage = string.Empty;
            this.parameters = parameters;
            this.parametermasks = parametermasks;
            RunLabel = runLabel ?? string.Empty;
        }

        /// <summary>
        /// Passes null parameters and masks, so no params element is written for this suite.
        /// </summary>
        public TestSuiteActivity(string testSuiteName, string runLabel) : this(testSuiteName, runLabel, null, null)
        {
        }

        public TestSuiteActivity(string testSuiteName) : this(testSuiteName, string.Empty, null, null)
        {
        }

        public string TestSuiteName { get; }

        public override string DetailMessage { get; }

        public string RunConfigName { get; }

        public string RunLabel { get; }

        public string ReportDescription { get; }

        public bool FilterSuccess { get; }

        public bool FilterFailed { get; }

        public bool FilterBlocked { get; }

        /// <summary>
        /// The suite name alone, with no parent prefix; a setup or teardown container below it
        /// builds its path from this.
        /// </summary>
        internal override string PathName
        {
            get { return TestSuiteName; }
        }

        internal TestSuiteEntry TestSuiteEntry { get; set; }

        /// <summary>
        /// Climbs the Parent chain to the first RootActivity; if the chain ends without one,
        /// nothing is calculated.
        /// </summary>
        public void CalculateOverallResult()
        {
            // find root and calculate its overall result
            Activity root = this;
            while (root != null && !(root is RootActivity))
                root = root.Parent;
            RootActivity finalRoot = (RootActivity)root;
            finalRoot?.CalculateOverallResult();
        }

        protected override void DecorateXml(XmlPrinter printer)
        {
            // Booleans are written with ToString, giving "True" or "False".
            printer
                .Attribute("testsuitename", TestSuiteName)
                .Attribute("headertext", TestSuiteName)
                .Attribute("runconfigname", RunConfigName)
                .Attribute("runlabel", RunLabel)
                .Attribute("reportdescription", ReportDescription)
                .Attribute("filtersuccess", FilterSuccess.ToString())
                .Attribute("filterfailed", FilterFailed.ToString())
                .Attribute("filterblocked", FilterBlocked.ToString());

            if (parameters != null)
            {
                printer
                    .TagOpen("params");

                foreach (var param in parameters)
                {
                    // A value is masked only when its mask is exactly "True"; for example, "true"
                    // leaves it readable.
                    var mask = parametermasks.TryGet(param.Key);
                    var paramvalue = mask == "True" ? StringTools2.MaskString(param.Value) : param.Value;
                    printer
                        .TagOpen("param")
                        .Attribute("name", param.Key)
                        .Text(paramvalue)
                        .TagClose();
                }

                printer
                    .TagClose();
            }
        }
    }
}
