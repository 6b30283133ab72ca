using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>Represents a test suite node of type 'simplefolder'.</summary>
    public sealed class FolderNode : TestSuiteEntryContainer, IRunnable
    {
        /// <summary>
        /// Creates a new instance of <see cref="FolderNode" />.
        /// </summary>
        public FolderNode()
        { }

        internal FolderNode(CaseInsensitiveString id, XmlNode node)
            : base(id, node)
        { }

        /// <summary>
        /// Runs the node in a managed scope.
        /// </summary>
        /// <param name="parentDataContext">The data context set from outside (repetition, iteration, testsuite).</param>
        /// <param name="childSkip">If set to <c>true</c>, child nodes are never executed but skipped instead.</param>
        public TestResult Run(DataContext parentDataContext, bool childSkip)
        {
            var status = TestResult.Skipped;
            using (ActivityContext.Begin(new TestFolderActivity(Name, Comment)))
            {
                foreach (var child in Children)
                {
                    var runnableChild = child as IRunnable;
                    if (runnableChild != null)
                    {
                        var result = runnableChild.Run(parentDataContext, childSkip);
                        status = TestSuite.InferResult(status, result, child);

                        // if a 'Fail, Stop' is encountered, the following tests shall be skipped
                        if (status == TestResult.FailedStopped)
                        {
                            childSkip = true;
                        }
                    }
                }
                ActivityStack.Current.Status = TestSuite.InferStatus(status);
            }
            return status;
        }

        /// <summary>
        /// Gets the factory identifier for this class.
        /// </summary>
        protected internal override string DoGetFactoryIdentifier()
        {
            return "simplefolder";
        }

        protected override void ThrowIfNameNotOk(string value)
        {
            this.ThrowIfNameNotOk<FolderNode>(value);
        }
    }
}
