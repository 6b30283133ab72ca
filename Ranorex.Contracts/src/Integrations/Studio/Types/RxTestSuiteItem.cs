/*
 * Suite item node that can nest further items. Every item type in this namespace derives from it
 * and inherits its child list, which the tree-building interfaces fill and read.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;
using Newtonsoft.Json;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    internal class RxTestSuiteItem : RxBaseType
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
            // The setter copies the given items, so the list is never shared with the caller.
            set { childItems = new List<RxTestSuiteItem>(value); }
        }

        public override RxBaseType Clone()
        {
            var copy = new RxTestSuiteItem
            {
                ChildItems = ChildItems,
            };
            return base.CloneBaseTypeFieldsTo(copy);
        }

        /// <summary>
        /// Any child other than an RxTestSuiteItem fails the cast with an InvalidCastException.
        /// </summary>
        protected override void AddChildImpl(RxBaseType child)
            => childItems.Add((RxTestSuiteItem)child);

        protected override IEnumerable<RxBaseType> GetChildrenImpl()
            => childItems;
    }
}
