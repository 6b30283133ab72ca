/*
 * Plain data nodes for a TestRail tree: each node has a caption, an id, an IsInSync flag and a
 * Children list typed as IHaveChildren, so any node kind can hold any other. The node kinds differ
 * only in their extra members and in who owns the child list. The suite, case and section nodes
 * create an empty list and are filled in place, while the project node's list is assigned from
 * outside.
 */
using Ranorex.Integrations.Services;
using Ranorex.Integrations.TestRail.Controls.ViewModels.TreeView;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal class TestRailProject : IHaveChildren, IHasCaption
    {
        private IList<IHaveChildren> children;

        public string Id { get; set; }
        public string Caption { get; set; }

        /// <summary>
        /// Unlike the other nodes, this list can be replaced, and it starts null. The getter
        /// returns null until a list is assigned, and assigning null stores null.
        /// </summary>
        public IList<IHaveChildren> Children
        {
            get => children;
            set
            {
                if (children == null)
                {
                    children = new List<IHaveChildren>();
                }

                children = value;
            }
        }

        public bool IsInSync { get; set; }
    }

    internal class TestRailTestSuite : IHaveChildren, IHasCaption
    {
        public string Caption { get; set; }
        public string Id { get; set; }
        public IList<IHaveChildren> Children { get; } = new List<IHaveChildren>();
        public bool IsInSync { get; set; }
    }

    internal class TestRailTestCase : IHaveChildren, IHasCaption
    {
        public string Caption { get; set; }
        public string Id { get; set; }
        public string SuiteId { get; set; }
        public string SuiteName { get; set; }
        public IList<IHaveChildren> Children { get; } = new List<IHaveChildren>();
        /// <summary>
        /// This is a constant marker that only the test case node exposes, so code holding a mixed
        /// node can tell cases apart from containers.
        /// </summary>
        public bool IsTestCase => true;
        public bool IsInSync { get; set; }
    }

    internal class TestRailSection : IHaveChildren, IHasCaption
    {
        public string Caption { get; set; }
        public string Id { get; set; }

        public IList<IHaveChildren> Children { get; } = new List<IHaveChildren>();
        public bool IsInSync { get; set; }
    }
}
