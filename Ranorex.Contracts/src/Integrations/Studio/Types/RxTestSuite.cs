/*
 * Test suite node that owns a list of suite items as its children, plus the name of its selected
 * run configuration. Tree building adds children through AddChildImpl and reads them back through
 * GetChildrenImpl, both on the same private list.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;
using Newtonsoft.Json;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    internal sealed class RxTestSuite : RxBaseType
    {
        private List<RxTestSuiteItem> childItems = new List<RxTestSuiteItem>();
        /// <summary>
        /// Gets the test suite items.
        /// </summary>
        /// <value>The test suite items.</value>
        [JsonIgnore]
        public IEnumerable<RxTestSuiteItem> ChildItems
        {
            get { return childItems; }
            // The setter copies the given items, so the suite never shares a list with the caller.
            set { childItems = new List<RxTestSuiteItem>(value); }
        }

        /// <summary>
        /// The currently selected test configuration for this suite
        /// </summary>
        [JsonIgnore]
        public string SelectedRunConfigName { get; set; }

        /// <summary>
        /// The clone gets its own child list, but the child objects in it are the same instances as
        /// in this suite.
        /// </summary>
        public override RxBaseType Clone()
        {
            var copy = new RxTestSuite
            {
                ChildItems = ChildItems,
                SelectedRunConfigName = SelectedRunConfigName,
            };
            return base.CloneBaseTypeFieldsTo(copy);
        }

        /// <summary>
        /// A child that is not an RxTestSuiteItem fails the cast with an InvalidCastException.
        /// </summary>
        protected override void AddChildImpl(RxBaseType child)
            => childItems.Add((RxTestSuiteItem)child);

        protected override IEnumerable<RxBaseType> GetChildrenImpl()
            => childItems;
    }
}
