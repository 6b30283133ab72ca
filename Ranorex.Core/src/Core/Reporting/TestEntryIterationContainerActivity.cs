/*
 * Groups the repeated iterations of a test suite entry in the report tree and records how many
 * there were, how they are driven, and the entry's parameters. The entry-based constructor adds
 * the entry id and data source connector name only when the entry is an ITestContainer.
 * CreateResults gathers integration results from the test-case containers found below this node.
 * DecorateXml writes either a data source with a data iteration count or a plain iteration count,
 * followed by parameters with masked values.
 */
using System.Collections.Generic;
using System.Diagnostics         ;
using System.Linq                ;
using Ranorex.Common                  ;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    [DebuggerDisplay("TestEntryIterationContainerActivity: {" + nameof(EntryName) + "}")]
    internal sealed class TestEntryIterationContainerActivity : Activity, ITestEntryIterationContainerActivity, IIntegratableActivity
    {
        /// <summary>
        /// Stays null unless the entry is a test container; DecorateXml then omits testcontainerid.
        /// </summary>
        private readonly CaseInsensitiveString entryId;
        private readonly IDictionary<string, string> parameters;
        private readonly IDictionary<string, string> parametermasks;
        private readonly string dataSourceName;

        internal TestEntryIterationContainerActivity(
            TestSuiteEntry                       entry,
            string                         comment,
            int                            iterationCount,
            IterationExecType              iterationExecuteType,
            IDictionary<string, string>    parameters     = null,
            IDictionary<string, string>    parametermasks = null)
            :
            this(
                entryName: entry.Name,
                comment: comment,
                iterationCount: iterationCount,
                iterationExecuteType: iterationExecuteType,
                entryActivityType: entry.ToEntryActivityType())
        {
            this.parameters     = parameters;
            this.parametermasks = parametermasks;

            if (entry is ITestContainer testContainer)
            {
                entryId        = entry.Id;
                // Any missing link in the chain leaves the name null, which suppresses the
                // datasource attribute.
                dataSourceName = testContainer.DataContext?.Source?.Connector?.Name;
            }
        }

        internal TestEntryIterationContainerActivity(
            string                   entryName,
            string                   comment,
            int                      iterationCount,
            IterationExecType        iterationExecuteType,
            TestEntryActivityType    entryActivityType)
            : base(Duration.Zero)
        {
            EntryName             = entryName;
            DetailMessage         = comment;
            IterationCount        = iterationCount;
            IterationExecuteType  = iterationExecuteType;
            EntryActivityType     = entryActivityType;
        }

        public TestEntryActivityType EntryActivityType { get; }
        public IterationExecType     IterationExecuteType { get; }

        public override string DetailMessage { get; }

        public int IterationCount { get; }

        public string EntryName { get; }

        IEnumerable<IResult> IIntegratableActivity.CreateResults()
        {
            // Only test-case containers that are also integratable contribute; smart folders and
            // other activities yielded by Traverse add nothing themselves.
            return Traverse()
                   .OfType<ITestContainerActivity>()
                   .Where(tca => tca.ContainerActivityType == TestContainerActivityType.TestCase)
                   .OfType<IIntegratableActivity>()
                   .SelectMany(ia => ia.CreateResults());
        }

        /// <summary>
        /// Adds no segment of its own, so iterations below appear directly under the parent's path;
        /// with no parent it is empty.
        /// </summary>
        internal override string PathName => Parent?.PathName ?? "";

        protected override string TypeName => "Iteration-Container";

        protected override void DecorateXml(XmlPrinter printer)
        {
            printer
                .Attribute(
                    n: "displayName",
                    value: EntryName)                
                .Attribute(
                    n: "headertext",
                    value: EntryName)
                .Attribute(
                    n: "testentry-activity-type",
                    value: EntryActivityType.ToString()
                                            .ToLowerInvariant())
                .Attribute(
                    n: "iteration-exectype",
                    value: IterationExecuteType.ToString()
                                               .ToLowerInvariant());

            if (entryId != null)
                printer
                    .Attribute(
                        n: "testcontainerid",
                        value: entryId.ToString());

            // Both a data source name and DataIteration mode are needed for the datasource form;
            // otherwise the count goes out under the differently named iterationCount attribute.
            if (dataSourceName != null && IterationExecuteType == IterationExecType.DataIteration)
                printer
                    .Attribute(
                        n: "datasource",
                        value: dataSourceName)
                    .Attribute("dataiterationcount", IterationCount.ToString());
            else
                printer
                    .Attribute(
                        n: "iterationCount",
                        value: IterationCount.ToString());

            if (parameters != null && parameters.Any())
            {
                printer.TagOpen(tag: "params");

                foreach (var kv in parameters)
                {
                    // A value is masked only when its mask entry reads exactly "True"; missing
                    // masks or any other text leave it in clear.
                    var mask = parametermasks != null && parametermasks.TryGetValue(key: kv.Key, value: out _)
                                   ? parametermasks[kv.Key]
                                   : "False";

                    printer
                        .TagOpen(
                            tag: "param")
                        .Attribute(
                            n: "name",
                            value: kv.Key)
                        .Text(
                            text: mask == "True" ? StringTools2.MaskString(msg: kv.Value) : kv.Value)
                        .TagClose();
                }

                printer.TagClose();
            }
        }
    }
}
