/*
 * Report activity that groups a setup or teardown section. It contributes no XML of its own, and
 * it stores a video file path through ISupportsVideoActivity.
 */
using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    internal sealed class TestSetupTeardownContainerActivity : Activity, ISupportsVideoActivity
    {
        public override string DetailMessage { get; } = "";

        public TestSetupTeardownContainerActivity(ModuleExecType containerType) : base(Duration.Zero)
        {
            ContainerType = containerType;
        }

        public ModuleExecType ContainerType { get; }

        internal override string PathName
        {
            // The parent's path, a backslash, then the container type; with no parent the path
            // starts with the backslash.
            get { return $"{Parent?.PathName}\\{ContainerType}"; }
        }

        protected override string TypeName
        {
            get { return ContainerType + "-Container"; }
        }

        protected override void DecorateXml(XmlPrinter printer)
        {
        }

        string ISupportsVideoActivity.VideoFilePath { get; set; }
    }
}
