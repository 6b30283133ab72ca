using Ranorex.Core.Data;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using System.Linq;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// SetupNode
    /// </summary>
    public sealed class SetupNode : TestSuiteEntryContainer, ITestSuiteModuleContainer, IRunnable
    {
        /// <summary>
        /// Create SetupNode
        /// </summary>
        public SetupNode()
        {
            NameInternal = "setup";
        }

        internal SetupNode(CaseInsensitiveString id, XmlNode node)
            : base(id, TestSuiteEntryUtil.FixContainerName(node, "setup"))
        {
        }

        /// <summary>
        ///  Gets the name of this item as it is shown in the GUI. 
        /// </summary>
        public override string DisplayName => "[" + "setup".ToUpperInvariant() + "]";

        #region IRunnable Members

        /// <summary>
        /// Run setup 
        /// </summary>
        /// <param name="parentDataContext">parent data context</param>
        /// <param name="childSkip">ignore this node. means rex test could be skipped if setup node is not enabled</param>
        /// <returns>Test Result</returns>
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

            if (childSkip)
            {
                return endAction(TestResult.Skipped);
            }

            var testResult = TestSuiteEntryUtil.AllModulesDisabled(this)
                ? TestResult.Skipped
                : TestResult.Passed;
            if (testResult != TestResult.Passed)
            {
                return endAction(testResult);
            }

            using (ActivityContext.Begin(new TestSetupTeardownContainerActivity(ModuleExecType.Setup)))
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

                        // check if one setup fails set it to return failed results for setup and cause to lock within teardown node
                        if (testResult == TestResult.Failed)
                        {
                            break;
                        }

                        if (testResult == TestResult.FailedStopped)
                        {
                            break;
                        }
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
        ///   Returns "setup".
        /// </returns>
        protected internal override string DoGetFactoryIdentifier()
        {
            return "setup";
        }

        #endregion

        #region private methods

        /// <summary>
        /// Names of setup nodes are limited to setup and teardown.
        /// </summary>
        /// <param name="value">the value</param>
        protected override void ThrowIfNameNotOk(string value)
        {
            this.ThrowIfNameNotOk<SetupNode>(value);
        }

        #endregion
    }
}
