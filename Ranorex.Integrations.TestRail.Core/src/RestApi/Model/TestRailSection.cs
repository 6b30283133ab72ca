/*
 * Model of a TestRail section, a node inside a suite that holds nested suite items. It converts to
 * the native Section, computing the parent section id relative to its suite, and into a new
 * Ranorex smart folder.
 */
using Ranorex.Contracts.Integrations.Studio.Types;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
    internal sealed class TestRailSection : TestRailTestSuiteItem
    {
        [Newtonsoft.Json.JsonIgnore]
        public new TestRailSectionId Id
        {
            get { return base.Id.ToTestRailSectionId(); }
            set { base.Id = value; }
        }

        public Section ToNativeTrSection( TestRailSuite suite)
        {
            var section = new Section
            {
                Name = Name,
                Suite_id = suite.Id.Value,
            };

            // A section whose parent is the suite itself is top-level and leaves Parent_id unset;
            // otherwise the parent is a section, e.g. suite 3 with parent 7 gives Parent_id 7.
            if ((TestRailId)suite.Id != ParentId)
                section.Parent_id = (int)ParentId.Value;

            return section;
        }

        public override RxBaseType ToNewRxItem()
        {
            // Each call generates a fresh studio identifier.
            return new RxSmartFolder()
            {
                Name = Name,
                StudioIdentifier = SuperId.NewId()
            };
        }

        public override TestRailItem Clone()
        {
            // The clone shares the same ChildItems sequence instead of copying it.
            return new TestRailSection()
            {
                IsAutomated = IsAutomated,
                Id = Id,
                Name = Name,
                ParentId = ParentId,
                ChildItems = ChildItems
            };
        }

        protected override IEnumerable<TestRailItem> GetChildrenImpl()
        {
            return ChildItems;
        }
    }
}
