/*
 * Records one execution or iteration of a test suite entry in the report tree, keeping its display
 * name, iteration index, execution type and any data row or parameters. The entry-based
 * constructor takes the name and activity type from the TestSuiteEntry and delegates to the
 * name-based constructor, which also builds FullDisplayName. DecorateXml then writes those values
 * and adds container identifiers when the entry is a test container. It also writes a params or
 * datarow block whose values are not masked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics    ;
using Ranorex.Common.Extensions ;
using Ranorex.Core.Testing      ;
using Ranorex.Libs.Xml          ;

namespace Ranorex.Core.Reporting
{
    [DebuggerDisplay(
        "TestEntryContainerActivity: [{" + nameof(iterationIndex) + "}] {" + nameof(displayName) + "}")]
    public sealed class TestEntryContainerActivity : Activity, ITestIterableActivity
    {
        private readonly string                    displayName;
        private readonly IDictionary<string, string>    dataRowOrParams;
        private readonly ActivityExecType          executeType;
        /// <summary>
        /// Null when the name-based constructor is used, in which case DecorateXml omits the
        /// container name and id.
        /// </summary>
        private readonly TestSuiteEntry            entry;
        private readonly int                       iterationIndex;
        private readonly TestEntryActivityType     entryActivityType;

        internal TestEntryContainerActivity(
            int                            iterationIndex,
            ActivityExecType               executeType,
            TestSuiteEntry                       entry,
            IDictionary<string, string>    dataRowOrParams = null)
            : this(
                displayName: entry.Name,
                iterationIndex: iterationIndex,
                executeType: executeType,
                entryActivityType: entry.ToEntryActivityType())
        {
            this.entry = entry;
            this.dataRowOrParams = dataRowOrParams;
        }

        public override string DetailMessage { get; } = "";

        internal TestEntryContainerActivity(
            string                    displayName,
            int                       iterationIndex,
            ActivityExecType          executeType,
            TestEntryActivityType     entryActivityType)
            : base(Duration.Zero)
        {
            this.displayName       = displayName;
            this.iterationIndex    = iterationIndex;
            this.executeType       = executeType;
            this.entryActivityType = entryActivityType;

            // Reads ExecuteType through the interface, which returns the field assigned just
            // above; e.g. "Setup", DataIteration and index 2 give "Setup_DataIteration_2".
            FullDisplayName        = executeType == ActivityExecType.Execute
                                         ? displayName
                                         : $"{displayName}_{(this as ITestIterableActivity).ExecuteType}_{iterationIndex}";
        }

        public string              FullDisplayName { get; }
        TestEntryActivityType ITestIterableActivity.EntryActivityType =>
            entryActivityType;
        /// <summary>
        /// A fresh empty dictionary is returned on every read when no data was given, so additions
        /// to it are lost.
        /// </summary>
        IDictionary<string, string> ITestIterableActivity.Data => dataRowOrParams ??
                                                            new Dictionary<string, string>();
        ActivityExecType ITestIterableActivity.ExecuteType =>
            executeType;
        int ITestIterableActivity.Index => iterationIndex;

        internal override string PathName => Parent?.PathName + "\\" + FullDisplayName;

        protected override string TypeName => "entry-container";

        protected override void DecorateXml(XmlPrinter printer)
        {
            // Container name and id are written only when the entry is an ITestContainer.
            if (entry is ITestContainer testContainerEntry)
                printer.Attribute(
                           n: "testcontainername",
                           value: testContainerEntry.Name)
                       .Attribute(
                           n: "testcontainerid",
                           value: testContainerEntry.Id.ToString());

            printer.Attribute(
                       n: "displayName",
                       value: displayName)
                   .Attribute(
                       n: "iteration",
                       value: iterationIndex.ToString())
                   .Attribute(
                       n: "activity-exectype",
                       value: executeType.ToString()
                                         .ToLowerInvariant())
                   .Attribute(
                       n: "testentry-activity-type",
                       value: entryActivityType.ToString()
                                               .ToLowerInvariant());

            // Unlike the test container and iteration container activities, values here are
            // written without masking.
            if (!dataRowOrParams.IsNullOrEmpty())
            {
                printer.TagOpen(
                    tag: executeType == ActivityExecType.Execute
                             ? "params"
                             : "datarow");

                foreach (var kv in dataRowOrParams)
                    printer.TagOpen(
                               tag: executeType == ActivityExecType.Execute
                                        ? "param"
                                        : "field")
                           .Attribute(
                               n: "name",
                               value: kv.Key)
                           .Text(
                               text: kv.Value)
                           .TagClose();

                printer.TagClose();
            }
        }
    }
}
