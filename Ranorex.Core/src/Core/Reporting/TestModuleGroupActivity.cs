using Ranorex.Core.Testing;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Activity of a module group run (the modules of the group are its children).
    /// </summary>
    public sealed class TestModuleGroupActivity : Activity, ITestModuleGroupActivity
    {
        public TestModuleGroupActivity(string moduleGroupName, string comment)
            : base(Duration.Zero)
        {
            var stringTable = ActivityStack.StringTable;
            ModuleGroupName = stringTable.Intern(moduleGroupName ?? string.Empty);
            DetailMessage = stringTable.Intern(comment ?? string.Empty);
        }

        /// <summary>Gets or sets the displayed name of the module group.</summary>
        public string ModuleGroupName { get; set; }

        public override string DetailMessage { get; }

        /// <summary>Gets or sets the module group definition that is being run.</summary>
        internal ModuleGroupNode ActiveModuleGroupNode { get; set; }

        protected override string TypeName { get; } = "Test-Module-Group";

        internal override string PathName => Parent?.PathName + "\\" + ModuleGroupName;

        protected override void DecorateXml(XmlPrinter printer)
        {
            printer
                .Attribute(n: "modulegroupname", value: ModuleGroupName)
                .Attribute(n: "displayName", value: ModuleGroupName)
                .Attribute(n: "testentry-activity-type", value: "modulegroup");
        }
    }
}
