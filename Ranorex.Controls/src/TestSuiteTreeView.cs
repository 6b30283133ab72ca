using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;

namespace Ranorex.Controls
{
    /// <summary>
    /// Ranorex TestSuite tree view
    /// </summary>
    internal class TestSuiteTreeView : TestingTreeView
    {
        /// <summary>
        /// Gets the root node adv of the testing.
        /// </summary>
        /// <value>The testing root node adv.</value>
        /// <remarks><see cref="TestSuite">TestSuite</see> only shows the grandchildren of the root node adv of the
        /// base class, the first child of this node represents the <see cref="TestSuite">TestSuite</see>.</remarks>
        public override TreeNodeAdv TestingRootNodeAdv
        {
            get
            {
                TreeNodeAdv root = base.Root;
                return root.Children.Count > 0 ? root.Children[0] : base.TestingRootNodeAdv;
            }
        }

        /// <summary>
        /// Adds the setup or teardown node if not null.
        /// </summary>
        /// <param name="nodeAdv">The node adv.</param>
        /// <param name="cn">The SetupTeardownNode.</param>
        internal void AddSetupOrTearDownIfNotNull(TreeNodeAdv nodeAdv, SetupTearDownNode cn)
        {
            nodeAdv.CheckNotNull("nodeAdv");
            var node = nodeAdv.ToTestSuiteNode();
            var parent = node?.Entry as TestSuiteEntryContainer;
            if (parent == null)
                return;

            if (!UpdateRequired(parent, cn)) { return; }

            try
            {
                BeginUpdate();
                switch (cn)
                {
                    case SetupTearDownNode.Setup:
                        parent.CreateSetupNodeIfNull();
                        break;
                    case SetupTearDownNode.TearDown:
                        parent.CreateTearDownNodeIfNull();
                        break;
                }
                TreeModel.OnStructureChanged(node);
                UpdateExpandStateRecursive(nodeAdv);
            }
            finally { EndUpdate(); }
        }

        /// <summary>
        /// Restores the testing root from the given state.
        /// </summary>
        /// <param name="state">The state.</param>
        protected override ITestSuiteEntryRoot RestoreFromState(string state)
        {
            var restored = TestSuite.DeserializationHelper.CreateFromXmlString(state, false);
            restored.FileName = Owner.FileName;

            //We create a new TestSuite instance, but reuse the file fingerprint
            int captured = ((ITestSuiteEntryRootInternal) Owner).CapturedChangeStateHash;
            Owner = restored;
            ((ITestSuiteEntryRootInternal) Owner).CapturedChangeStateHash = captured;

            TreeModel.OnTreeModelChanged();
            return Owner;
        }

        /// <summary>
        /// Updates the check states and data bindings of the inserted nodes.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        protected override void OnNodesInserted(IList<RanorexTreeNode> nodes)
        {
            base.OnNodesInserted(nodes);
            foreach (RanorexTreeNode node in nodes)
            {
                UpdateCheckState((TestSuiteNode)node, true);
                UpdateCurrentAndDescendantModules(node);
            }
        }

        protected override void OnNodeRemoved(TestSuiteNode node, ITestSuiteEntryRoot previous_owner)
        {
            var entry = node.Entry;
            if (entry != null && previous_owner is TestSuite)
                TestSuiteEntryCheckState.NotifyCheckStateToAncestors(entry as TestSuiteEntryContainer);
        }
        
        /// <summary>
        /// Refreshes the data bindings of the module of the node and of its descendant modules.
        /// </summary>
        /// <param name="node">The node.</param>
        private static void UpdateCurrentAndDescendantModules(RanorexTreeNode node)
        {
            node.CheckNotNull("node");
            var TestModules = new List<TestModuleLeaf>();

            if (node.Tag is TestModuleLeaf)
                TestModules.Add((TestModuleLeaf)node.Tag);
            TestSuiteEntryHierarchy.AddDescendantEntries(TestModules, ((TestSuiteNode)node).Entry as TestSuiteEntryContainer);

            foreach (var entry in TestModules)
                entry.RefreshDataBindingsTestSuiteChanged();
        }


        /// <summary>
        /// Updates the check state used for special test suite entries like setup and teardown nodes
        /// </summary>
        /// <param name="node">The Node.</param>
        /// <param name="inheritParentCheckstate">Initial updates inherit parent check state</param>
        private static void UpdateCheckState(TestSuiteNode node, bool inheritParentCheckstate)
        {
            node.CheckNotNull("node");

            var entry = node.Entry;
            var cTMEntry = entry as ICheckableEntryHost;
            if (cTMEntry != null)
            {
                var testSuite = entry.Root as TestSuite;
                if (testSuite != null)
                {
                    var parentNode = node.Parent;
                    //If parent is stateless or checkstate is disabled ignore handling
                    if (parentNode != null)
                    {
                        if (inheritParentCheckstate &&
                            parentNode.CheckState != CheckState.Indeterminate)
                        {
                            //Newly inserted node inherint their parent's checkstate. No need to update view
                            cTMEntry.CheckableEntry.SetCheckState(parentNode.CheckState, true);
                        }
                        else
                        {
                            if (parentNode.CheckState == CheckState.Unchecked)
                            {
                                cTMEntry.CheckableEntry.SetCheckState(CheckState.Unchecked, true);
                            }
                            else
                            {
                                TestSuiteEntryCheckState.NotifyCheckStateToAncestors(entry as TestSuiteEntryContainer);
                            }
                        }
                    }
                    TestSuite.RunConfigurationManager.RefreshRunConfigStates(testSuite);
                }
            }
        }

        private static bool UpdateRequired(TestSuiteEntryContainer parent, SetupTearDownNode cn)
        {
            switch (cn)
            {
                case SetupTearDownNode.Setup:
                    return !parent.HasSetupNode();
                case SetupTearDownNode.TearDown:
                    return !parent.HasTearDownNode();
                default:
                    throw new ArgumentOutOfRangeException("cn", cn, null);
            }
        }

        internal enum SetupTearDownNode
        {
            Setup,
            TearDown
        }
    }
}
