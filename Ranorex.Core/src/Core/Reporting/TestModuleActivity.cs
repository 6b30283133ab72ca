/*
 * Records one run of a test module in the report tree. The constructor turns null name, id and
 * comment into empty strings and passes them through the shared ActivityStack.StringTable. It also
 * raises the iteration index to at least 1 and builds FullDisplayName. DecorateXml then writes
 * these values together with the module type and a fixed test-module entry type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics         ;
using Ranorex.Common                  ;
using Ranorex.Core.Testing               ;
using Ranorex.Libs.Xml                   ;

namespace Ranorex.Core.Reporting
{
    [DebuggerDisplay("TestModuleActivity: [{" + nameof(iterationIndex) + "}] {" + nameof(TestModuleName) + "}")]
    public sealed class TestModuleActivity : Activity , ITestModuleActivity, ITestIterableActivity
    {
        private readonly CaseInsensitiveString id;
        private readonly ModuleType type;
        private readonly int        iterationIndex;

        protected override string TypeName { get; } = "Test-Module";

        public TestModuleActivity(string testModuleName,
                                  CaseInsensitiveString moduleId,
                                  string moduleComment,
                                  ModuleType type,
                                  ActivityExecType executeType,
                                  int iterationIndex)
            :base(Duration.Zero)
        {
            // All three text values go through this shared table's Intern after nulls are replaced
            // with empty strings.
            var stringTable       = ActivityStack.StringTable;
            TestModuleName        = stringTable.Intern(testModuleName ?? string.Empty);
            id                    = stringTable.Intern(moduleId ?? (CaseInsensitiveString) string.Empty);
            DetailMessage         = stringTable.Intern(moduleComment ?? string.Empty);
            this.type             = type;
            // Raised to at least 1, so an index of 0 or -1 is stored and printed as 1.
            this.iterationIndex   = Math.Max(1, iterationIndex);

            ExecuteType           = executeType;
            // Uses the raw constructor argument, so index 0 under DataIteration gives
            // "Name_DataIteration_0" while the iteration attribute prints 1.
            FullDisplayName       = executeType == ActivityExecType.Execute
                                        ? TestModuleName
                                        : $"{TestModuleName}_{(this as ITestIterableActivity).ExecuteType}_{iterationIndex}";
        }

        IDictionary<string, string> ITestIterableActivity.Data { get; }
        public string FullDisplayName { get; }
        public string TestModuleName { get; }

        public override string DetailMessage { get; }

        int               ITestIterableActivity.Index => iterationIndex;
        TestEntryActivityType ITestIterableActivity.EntryActivityType { get; }
        public ActivityExecType ExecuteType { get; }
        internal override string PathName => Parent?.PathName + "\\" + FullDisplayName;

        protected override void DecorateXml(XmlPrinter printer)
        {
            // The testentry-activity-type attribute is the constant TestModule, independent of the
            // interface's EntryActivityType property.
            printer
                .Attribute(
                    n: "modulename",
                    value: TestModuleName)
                .Attribute(
                    n: "displayName",
                    value: TestModuleName)
                .Attribute(
                    n: "moduleid",
                    value: id.ToString())
                .Attribute(
                    n: "moduletype",
                    value: type.ToString())
                .Attribute(
                    n: "iteration",
                    value: iterationIndex.ToString())
                .Attribute(
                    n: "activity-exectype",
                    value: ExecuteType.ToString()
                                      .ToLowerInvariant())
                .Attribute(
                    n: "testentry-activity-type",
                    value: TestEntryActivityType.TestModule.ToString()
                                                .ToLowerInvariant());
        }
    }
}
