using System;
using System.Collections.Generic;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Represents an iteration activity.
    /// Tis activity will be added to the Test Case activity if we
    /// have a datasource attached.
    /// </summary>
    public class TestIterationActivity : Activity, ITestIterationActivity
    {
        private readonly string name;
        private readonly int index;
        private readonly TestIterationType iterationType;
        private readonly IDictionary<string, string> dataRow;

        ///<summary>
        /// Initializes a new instance of the <see cref="Ranorex.Core.Reporting.TestIterationActivity"/> class.
        ///</summary>
        ///<param name="testCaseName">
        /// Specifies the name of the corresponding test case.
        ///</param>
        ///<param name="index">
        /// Specifies the index of the iteration
        ///</param>
        ///<param name="dataRow">
        /// Specifies the data row of the iteration
        ///</param>
        /// <param name="iterationType">
        /// Specifies the type of the iteration, should be TestIterationType.TestCase if the iteration belongs to a test case, TestIterationType.TestModule otherwise.
        /// </param>
        public TestIterationActivity(
            string testCaseName,
            int index,
            IDictionary<string, string> dataRow,
            TestIterationType iterationType)
            : base(Duration.Zero)
        {
            this.name = testCaseName;
            this.index = index;
            this.dataRow = dataRow;
            this.iterationType = iterationType;
        }

        /// <summary>
        /// Gets the detail message. In this case it's always an empty string.
        /// </summary>
        public override string DetailMessage { get { return ""; } }

        /// <summary>
        /// Gets the data row of this iteration.
        /// </summary>
        public IDictionary<string, string> DataRow 
        {
            get
            {
                // Returns a new empty dictionary when no row was given, so changes made to it are
                // not kept.
                return this.dataRow ?? new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Gets the index number of this iteration
        /// </summary>
        public int Index { get { return index; } }

        /// <summary>
        /// Each iteration gets its own MergeId based on its index.
        /// </summary>
        internal override string MergeId => "testiter" + index.ToString();

        /// <summary>
        /// Gets the name of this activity.
        /// </summary>
        protected override string Name => iterationType == TestIterationType.TestCase ? "Test Case Iteration" : "Test Module Iteration";

        /// <summary>
        /// The data row element is left out entirely when no row was given, which is different from
        /// writing an empty row.
        /// </summary>
        protected override void DecorateXml(XmlPrinter printer)
        {
            printer.Attribute("testcasename", name).Attribute("iteration", index.ToString());

            if (dataRow != null)
            {
                printer.TagOpen ("datarow");

                foreach (var pair in dataRow)
                {
                    printer.TagOpen("field").Attribute("name", pair.Key).Text(pair.Value).TagClose();
                }

                printer.TagClose();
            }
        }
    }
}
