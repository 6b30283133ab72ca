using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Represents a container activity used in TestCases with iterations.
    /// </summary>
    internal class TestModuleContainerActivity : Activity
    {
        /// <summary>
        /// Both the merge id and the display name come from the execution type, so there is one
        /// container per type in each case.
        /// </summary>
        private readonly Testing.ModuleExecType containerType;

        public TestModuleContainerActivity(Testing.ModuleExecType containerType)
            : base(Duration.Zero)
        {
            this.containerType = containerType;
        }

        /// <summary>
        /// Gets the detail message. In this case it's an empty string
        /// since no details are required.
        /// </summary>
        public override string DetailMessage { get { return ""; } }

        /// <summary>
        /// Gets the type of the container
        /// </summary>
        public Testing.ModuleExecType ContainerType { get { return containerType; } }

        internal override string MergeId
        {
            get
            {
                    return "testmodulecontainer:" + containerType.ToString();
            }
        }

        /// <summary>
        /// Gets the name of this activity.
        /// </summary>
        protected override string Name
        {
            get
            {
                return "Test Case " + containerType.ToString();
            }
        }

        protected override void DecorateXml(XmlPrinter printer)
        {
            // nothing to do
        }
    }
}
