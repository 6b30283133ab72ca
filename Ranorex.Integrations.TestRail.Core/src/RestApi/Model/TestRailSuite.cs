/*
 * Model of a TestRail suite whose children are its top-level suite items. It converts to the
 * native Suite, sending only the name, and to a new Ranorex test suite with a fresh studio
 * identifier.
 */
using Ranorex.Contracts.Integrations.Studio.Types;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
    internal sealed class TestRailSuite : TestRailItem
    {
        [Newtonsoft.Json.JsonIgnore]
        public new TestRailSuiteId Id
        {
            get { return base.Id.ToTestRailSuiteId(); }
            set { base.Id = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public IEnumerable<TestRailTestSuiteItem> ChildItems { get; set; } = new List<TestRailTestSuiteItem>();

        public Suite ToNativeTrSuite()
        {
            return new Suite()
            {
                Name = Name
            };
        }

        public override RxBaseType ToNewRxItem()
        {
            return new RxTestSuite { Name = Name, StudioIdentifier = SuperId.NewId() };
        }

        public override TestRailItem Clone()
        {
            // The clone shares the same ChildItems sequence instead of copying it.
            return new TestRailSuite()
            {
                ChildItems = ChildItems,
                IsAutomated = IsAutomated,
                Id = Id,
                Name = Name,
                ParentId = ParentId
            };
        }

        /// <summary>
        /// Exposes the child items to the item tree.
        /// </summary>
        protected override IEnumerable<TestRailItem> GetChildrenImpl()
        {
            return ChildItems;
        }
    }
}
