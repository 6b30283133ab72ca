using Ranorex.Core.Data;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using System.Linq;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// TearDownlNode
    /// </summary>
    public sealed class TearDownNode : TestSuiteEntryContainer, ITestSuiteModuleContainer, IRunnable
    {
        /// <summary>
        /// Create TeardownNode
        /// </summary>
        public TearDownNode()
        {
            NameInternal = "teardown";
        }

        internal TearDownNode(CaseInsensitiveString id, XmlNode node)
            : base(id, TestSuiteEntryUtil.FixContainerName(node, "teardown"))
        {
        }

        /// <summary>
        ///  Gets the name of this item as it is shown in the GUI. 
        /// </summary>
        public override string DisplayName => "[" + "teardown".ToUpperInvariant() + "]";

        #region IRunnable Members

        /// <summary>
        /// Run teardown method having all modules...
        /// </summary>
        /// <param name="parentDataContext">parent data context</param>
        /// <param name="childSkip">unused</param>
        /// <returns>test result</returns>
        public TestResult Run(DataContext parentDataContext, bool childSkip)
        {
            ITestSuiteMonitorSink monitorSink;
            var endAction = (TestResult res) => res;
            if (TestSuiteMonitorFactory.TryGetMonitorSink(out monitorSink))
            {
                monitorSink.SetupTeardownStarted(this);
                endAction = (TestResult res) =>
                {
                    monitorSink.SetupTeardownEnded(this);
                    return res;
                };
            }

            var testResult = TestSuiteEntryUtil.AllModulesDisabled(this)
                ? TestResult.Skipped
                : TestResult.Passed;

            if (testResult != TestResult.Passed ||
                TestSuiteRunner.RunAborted)
            {
                return endAction(testResult);
            }

            using (ActivityContext.Begin(new TestSetupTeardownContainerActivity(ModuleExecType.Teardown)))
            {
                if (!Children.Any())
                {
                    testResult = TestResult.Skipped;
                }

                // iterate through children
                foreach (var child in Children)
                {
                    var runnable = child as IRunnable;
                    if (runnable != null)
                    {
                        var childResult = runnable.Run(parentDataContext, false);
                        testResult = TestSuite.InferResult(testResult, childResult, this);
                    }
                }
                ActivityStack.Current.Status = TestSuite.InferStatus(testResult);

                return endAction(testResult);
            }
        }

        #endregion

        #region IFactoryItem Members

        /// <summary>
        ///   Obtain an identifier for the class type.
        /// </summary>
        /// <returns>
        ///   Returns "teardown".
        /// </returns>
        protected internal override string DoGetFactoryIdentifier()
        {
            return "teardown";
        }

        #endregion

        #region private methods

        /// <summary>
        /// Names of teardown nodes are limited to setup and teardown.
        /// </summary>
        /// <param name="value">the value</param>
        protected override void ThrowIfNameNotOk(string value)
        {
            this.ThrowIfNameNotOk<TearDownNode>(value);
        }

        #endregion
    }
}
