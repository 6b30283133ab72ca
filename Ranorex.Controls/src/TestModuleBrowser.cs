/*
 * Shows a solution's projects as a sorted, editable tree of module folders, modules, variables,
 * module groups and their modules, and lets other code find, select, rename and remove those
 * nodes. Nodes are added to an unsorted tree model, and the tree view reads it through a sorting
 * wrapper. Bulk changes go between BeginUpdate and EndUpdate, and changes made outside those calls
 * reach the view only through NotifyTreeModel. Static helpers walk the node hierarchy without
 * needing a browser instance. The group folder list is filled by callers and emptied by
 * ClearModuleGroups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Controls.Tree;
using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
    /// <summary>
    /// The module browser: the solution's projects, each with its module folder (modules and their variables)
    /// and its module group folder (module groups and their modules), in a sorted tree.
    /// </summary>
    public class TestModuleBrowser : UserControl
    {
        /// <summary>Id of each project's "Modules" folder node.</summary>
        public static readonly CaseInsensitiveString ModuleFolderGuid = (CaseInsensitiveString)"a0c3e5b2-6b1d-4d4e-9f55-4f1f0d6a7c01";

        /// <summary>Id of each project's "Groups" folder node.</summary>
        public static readonly CaseInsensitiveString ModuleGroupFolderGuid = (CaseInsensitiveString)"a0c3e5b2-6b1d-4d4e-9f55-4f1f0d6a7c02";

        /// <summary>
        /// Holds the real node hierarchy; RootNode and every add or remove work on it, while the
        /// view only ever sees it through the sorting wrapper set in the constructor.
        /// </summary>
        private readonly ModuleBrowserTreeModel treeModel = new ModuleBrowserTreeModel();
        /// <summary>
        /// Filled through GroupFolderNodes by callers; ClearModuleGroups skips null entries in it
        /// and then empties it.
        /// </summary>
        private readonly List<ModuleBrowserFolderNode> groupFolderNodes = new List<ModuleBrowserFolderNode>();
        private ModuleBrowserTreeView tvTestModuleBrowser;
        private NodeIcon nodeIcon;
        private NodeModuleTextBox nodeTextBox;
        private ToolStrip toolStrip;
        private ContextMenuStrip contextMenu;
        internal ToolStripMenuItem contextMenuItemOpen;
        internal ToolStripMenuItem contextMenuItemFindReferences;
        internal ToolStripMenuItem contextMenuItemProperties;
        /// <summary>
        /// Checked first when the text box asks whether a node may be renamed, so setting it blocks
        /// every rename without asking outside handlers.
        /// </summary>
        private bool isReadOnly;

        public TestModuleBrowser()
        {
            // Has to run first, since it creates the tree view and text box that the lines below
            // use.
            InitializeComponent();

            // The view gets a sorted wrapper around treeModel, so nodes can be added in any order
            // and still show sorted ascending by TestModuleBrowserSorter.
            tvTestModuleBrowser.Model = new SortedTreeModel(treeModel) { Comparer = new TestModuleBrowserSorter(SortOrder.Ascending) };
            tvTestModuleBrowser.SelectionChanged += (s, e) => CurrentModuleBrowserNodeChanged?.Invoke(this, EventArgs.Empty);
            // The same event args object is passed on, so a handler that cancels the rename
            // cancels it in the text box too.
            nodeTextBox.NodeRenaming += (s, e) => NodeRenaming?.Invoke(this, e);
            nodeTextBox.IsEditEnabledValueNeeded += NodeTextBox_IsEditEnabledValueNeeded;
        }

        /// <summary>Raised before a module or folder is renamed in the tree; a handler may cancel it.</summary>
        internal event EventHandler<LabelCancelEventArgs> NodeRenaming;

        /// <summary>Asks whether the node may be edited (renamed); the browser's read-only state comes first.</summary>
        public event EventHandler<NodeControlValueEventArgs> IsEditEnabledValueNeeded;

        /// <summary>
        /// Raised on every selection change of the tree view, with this control as sender and empty
        /// args.
        /// </summary>
        public event EventHandler CurrentModuleBrowserNodeChanged;

        public ModuleBrowserTreeView TvTestModuleBrowser
        {
            get { return tvTestModuleBrowser; }
        }

        public ModuleBrowserNode RootNode
        {
            get { return (ModuleBrowserNode)treeModel.Root; }
        }

        public IList<ModuleBrowserFolderNode> GroupFolderNodes
        {
            get { return groupFolderNodes; }
        }

        public IEnumerable<ModuleBrowserProjectNode> ProjectNodes
        {
            // Only the root's direct children that are project nodes; other child types are
            // skipped.
            get { return RootNode.Nodes.OfType<ModuleBrowserProjectNode>(); }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        public bool ToolbarVisible
        {
            get { return toolStrip.Visible; }
            set { toolStrip.Visible = value; }
        }

        /// <summary>
        /// Suspends the model and then the view; EndUpdate resumes them in that order and can
        /// refresh in between, so the view repaints once after the structure change.
        /// </summary>
        public void BeginUpdate()
        {
            treeModel.BeginUpdate();
            tvTestModuleBrowser.BeginUpdate();
        }

        /// <param name="refresh">whether the tree reads the model anew</param>
        public void EndUpdate(bool refresh)
        {
            treeModel.EndUpdate();
            if (refresh)
            {
                NotifyTreeModel();
            }
            tvTestModuleBrowser.EndUpdate();
        }

        public void NotifyTreeModel()
        {
            // Reports the whole tree as changed from the root, so the view rebuilds every node
            // rather than only the ones that changed.
            treeModel.OnStructureChanged(treeModel.Root);
            tvTestModuleBrowser.RefreshMementoStates();
        }

        public void SetInitialExpandStates()
        {
            // Expands each project node and each folder directly under a project, and leaves
            // deeper folders and group nodes collapsed. The list is copied with ToList first, so
            // expanding cannot change AllNodes while the loop is going through it.
            foreach (var node in tvTestModuleBrowser.AllNodes.Where(n => n.Tag is ModuleBrowserProjectNode || n.Tag is ModuleBrowserFolderNode && n.Parent != null && n.Parent.Tag is ModuleBrowserProjectNode).ToList())
            {
                node.Expand(false);
            }
        }

        public ModuleBrowserProjectNode AddProjectNode(string name, string projectGuid)
        {
            var node = new ModuleBrowserProjectNode(name, (CaseInsensitiveString)projectGuid);
            RootNode.AddNode(node, false);
            return node;
        }

        /// <summary>Puts the module groups of a module group file under the project's group folder.</summary>
        public void AddModuleGroups(ModuleBrowserFolderNode groupFolderNode, IList<TestSuiteEntry> moduleGroups)
        {
            // Fallback file for groups whose root isn't a ModuleGroupTable.
            var fileName = groupFolderNode.FileName;
            // Only ModuleGroupNode entries become group nodes; any other entry type in the list is
            // skipped.
            foreach (var group in moduleGroups.OfType<ModuleGroupNode>())
            {
                var groupNode = new ModuleBrowserGroupNode(group.Name, group.Id, (group.Root as ModuleGroupTable)?.FileName ?? fileName);
                foreach (var module in group.Children.OfType<TestModuleLeaf>())
                {
                    // Module nodes under a group get no file name, so GetNodes never returns them.
                    groupNode.AddNode(new ModuleBrowserModuleNode(module.Name, module.ModuleGuid, null, module.Type), false);
                }
                groupFolderNode.AddNode(groupNode, false);
            }
        }

        /// <summary>Removes the module groups of every group folder; the folders are found anew on the next refresh.</summary>
        public void ClearModuleGroups()
        {
            foreach (var folder in groupFolderNodes.Where(f => f != null))
            {
                // Copied with ToList first, because RemoveNode changes folder.Nodes during the
                // loop.
                foreach (var node in folder.Nodes.ToList())
                {
                    folder.RemoveNode(node, false, true);
                }
            }
            groupFolderNodes.Clear();
        }

        public void UpdateModuleName(CaseInsensitiveString refId, string fileName)
        {
            // Every module node with this id is renamed, in each project and group, e.g. file name
            // "Login.cs" gives the name "Login".
            foreach (var node in ModuleBrowserNode.GetDescendantNodes<ModuleBrowserModuleNode>(RootNode).Where(n => n.RefId == refId))
            {
                node.FileName = fileName;
                node.Name = System.IO.Path.GetFileNameWithoutExtension(fileName);
            }
            // One notification after all renames, so the view rebuilds once rather than once per
            // node.
            NotifyTreeModel();
        }

        public bool SelectNode(CaseInsensitiveString refId)
        {
            // Takes the first node with the id in descendant order; if none is found, Select gets
            // null and returns false.
            var node = GetNodeByGuid(refId);
            return Select(node == null ? null : tvTestModuleBrowser.FindNodeByTag(node), false);
        }

        /// <summary>Selects the tree node of the module browser node (or, after a refresh, of the node with its id).</summary>
        public bool SelectNode(ModuleBrowserNode node, bool addToSelection)
        {
            // Finding the tree node by the node object works only while that object is still in
            // the model; otherwise it falls back to the first node with the same RefId.
            var treeNode = tvTestModuleBrowser.FindNodeByTag(node)
                ?? (node.RefId != null ? tvTestModuleBrowser.FindNodeByTag(GetNodeByGuid(node.RefId)) : null);
            return Select(treeNode, addToSelection);
        }

        /// <summary>Selects the node with the id below the given tree node.</summary>
        public bool SelectNode(TreeNodeAdv parent, CaseInsensitiveString refId, bool addToSelection)
        {
            // Searches depth first below parent, without checking parent itself, and stops at the
            // first match.
            var treeNode = Descendants(parent).FirstOrDefault(n => (n.Tag as ModuleBrowserNode)?.RefId == refId);
            return Select(treeNode, addToSelection);
        }

        /// <summary>
        /// With addToSelection the node is added to the current selection; without it, it replaces
        /// the selection. Either way the view scrolls to it. Returns false only when no tree node
        /// was found.
        /// </summary>
        private bool Select(TreeNodeAdv treeNode, bool addToSelection)
        {
            if (treeNode == null)
                return false;
            if (addToSelection)
                treeNode.IsSelected = true;
            else
                tvTestModuleBrowser.SelectedNode = treeNode;
            tvTestModuleBrowser.EnsureVisible(treeNode);
            return true;
        }

        /// <summary>
        /// Yields in pre-order: each child comes before its own descendants, so a match higher up
        /// the tree wins over a deeper one.
        /// </summary>
        private static IEnumerable<TreeNodeAdv> Descendants(TreeNodeAdv node)
        {
            foreach (var child in node.Children)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        public ModuleBrowserNode GetNodeByGuid(CaseInsensitiveString refId)
        {
            // The root is excluded explicitly in case the descendant walk yields it, so an id that
            // matches the root itself is never returned.
            return ModuleBrowserNode.GetDescendantNodes<ModuleBrowserNode>(RootNode).FirstOrDefault(n => n != RootNode && n.RefId == refId);
        }

        /// <summary>All nodes that belong to the file.</summary>
        public IList<ModuleBrowserNode> GetNodes(string fileName)
        {
            // Nodes without a file name are skipped; the file names are compared ordinally and
            // ignoring case, so "A.cs" matches "a.CS".
            return ModuleBrowserNode.GetDescendantNodes<ModuleBrowserNode>(RootNode)
                .Where(n => n.FileName != null && string.Equals(n.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        /// <summary>The module nodes of the file in the module folders (not those in module groups).</summary>
        public IList<ModuleBrowserNode> GetModuleFolderNodes(string fileName)
        {
            // GetCurrentOrAncestorNode also looks at the node itself, so group nodes, which are
            // module nodes too, are dropped along with the modules under them.
            return GetNodes(fileName)
                .Where(n => n is ModuleBrowserModuleNode && ModuleBrowserNode.GetCurrentOrAncestorNode<ModuleBrowserGroupNode>(n) == null)
                .ToList();
        }

        public static ModuleBrowserNode GetExistingNodeByGuid(RanorexTreeNode parent, CaseInsensitiveString refId)
        {
            return parent == null ? null : ModuleBrowserTreeModel.GetExistingNodeById(parent, refId);
        }

        public static ModuleBrowserNode GetExistingNode(RanorexTreeNode parent, string name)
        {
            // Compares Text exactly and case-sensitively, looks only at direct children and
            // returns the first match.
            return parent == null ? null : parent.Nodes.OfType<ModuleBrowserNode>().FirstOrDefault(n => n.Text == name);
        }

        public static ModuleBrowserFolderNode AddFolderNode(RanorexTreeNode parent, string name)
        {
            var folder = new ModuleBrowserFolderNode(name) { Image = Images.ModuleGroup_Folder16 };
            parent.AddNode(folder, false);
            return folder;
        }

        public static ModuleBrowserPropertyNode AddProperty(RanorexTreeNode parent, string name, CaseInsensitiveString refId)
        {
            var property = new ModuleBrowserPropertyNode(name) { RefId = refId, Image = Images.Properties16 };
            parent.AddNode(property, false);
            return property;
        }

        public static bool ContainsModuleNode(ModuleBrowserProjectNode projectNode)
        {
            // A null project gives false; module nodes anywhere below count, including group nodes
            // and the modules inside groups.
            return projectNode != null && ModuleBrowserNode.GetDescendantNodes<ModuleBrowserModuleNode>(projectNode).Any();
        }

        public static ModuleBrowserProjectNode GetProjectNode(ModuleBrowserNode node)
        {
            return ModuleBrowserNode.GetCurrentOrAncestorNode<ModuleBrowserProjectNode>(node);
        }

        public static ModuleBrowserProjectNode GetProjectNode(CaseInsensitiveString projectGuid, TestModuleBrowser moduleBrowser)
        {
            // The as cast gives null if the id belongs to a node that isn't a project.
            return GetExistingNodeByGuid(moduleBrowser.RootNode, projectGuid) as ModuleBrowserProjectNode;
        }

        public static ModuleBrowserFolderNode GetModuleFolderNode(string projectGuid, TestModuleBrowser moduleBrowser)
        {
            // Looks up the project and then its module folder; if the project is missing, the null
            // parent gives null instead of an exception.
            return GetExistingNodeByGuid(GetProjectNode((CaseInsensitiveString)projectGuid, moduleBrowser), ModuleFolderGuid) as ModuleBrowserFolderNode;
        }

        /// <summary>Removes the node's folder and its parent folders as long as they are empty; a project's own folders stay.</summary>
        public static void RemoveParentFolders(ModuleBrowserNode node)
        {
            // Example: if the last module leaves folder Modules/A/B, B is removed, then A if now
            // empty, and the loop stops at the Modules folder because of its id. It also stops at
            // any non-folder node, such as a project, and at a node with no parent.
            while (node is ModuleBrowserFolderNode && node.Nodes.Count == 0
                && node.RefId != ModuleFolderGuid && node.RefId != ModuleGroupFolderGuid && node.Parent != null)
            {
                var parent = (ModuleBrowserNode)node.Parent;
                parent.RemoveNode(node, true, false);
                node = parent;
            }
        }

        /// <summary>The test suite entry that a module (or module group) node stands for.</summary>
        public static bool TryConvertNodeToEntry(ModuleBrowserNode node, out TestSuiteEntry entry)
        {
            // On false, entry is always null.
            entry = null;
            var moduleNode = node as ModuleBrowserModuleNode;
            if (moduleNode == null)
                return false;

            // Group nodes are also module nodes, so this check picks ModuleGroupLeaf for them
            // before falling back to a plain TestModuleLeaf.
            TestModuleLeaf leaf = moduleNode is ModuleBrowserGroupNode ? new ModuleGroupLeaf() : new TestModuleLeaf();
            leaf.Name = moduleNode.Name;
            leaf.ModuleGuid = moduleNode.RefId;
            leaf.Type = moduleNode.ModuleType;
            entry = leaf;
            return true;
        }

        private void NodeTextBox_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var node = e.Node.Tag as ModuleBrowserNode;
            // Module nodes, group nodes and folders other than the two fixed project folders may
            // be renamed, unless the browser is read-only or the node is an external reference.
            // Projects and properties never can be renamed, and a null tag fails the type checks
            // before IsExternRefNode is read.
            e.Value = !isReadOnly && (node is ModuleBrowserModuleNode || node is ModuleBrowserFolderNode && node.RefId != ModuleFolderGuid
                && node.RefId != ModuleGroupFolderGuid) && node.IsExternRefNode == false;
            if ((bool)e.Value)
            {
                // Handlers are asked only when the rule above already allows the edit, so they can
                // turn it off but never turn it on.
                IsEditEnabledValueNeeded?.Invoke(this, e);
            }
        }

        /// <summary>
        /// The icon and text controls bind to each node's Image and Text properties. The tree is
        /// added before the tool strip, so under WinForms docking order the Top-docked strip takes
        /// the top edge and the Fill-docked tree gets the area that remains.
        /// </summary>
        private void InitializeComponent()
        {
            tvTestModuleBrowser = new ModuleBrowserTreeView();
            nodeIcon = new NodeIcon();
            nodeTextBox = new NodeModuleTextBox();
            toolStrip = new ToolStrip();
            contextMenu = new ContextMenuStrip();
            contextMenuItemOpen = new ToolStripMenuItem("Open");
            contextMenuItemFindReferences = new ToolStripMenuItem("Find References");
            contextMenuItemProperties = new ToolStripMenuItem("Properties");
            SuspendLayout();

            nodeIcon.DataPropertyName = "Image";
            nodeIcon.ParentColumn = null;
            nodeTextBox.DataPropertyName = "Text";
            nodeTextBox.EditEnabled = true;
            tvTestModuleBrowser.NodeControls.Add(nodeIcon);
            tvTestModuleBrowser.NodeControls.Add(nodeTextBox);
            tvTestModuleBrowser.Dock = DockStyle.Fill;
            contextMenu.Items.AddRange(new ToolStripItem[] { contextMenuItemOpen, contextMenuItemFindReferences, contextMenuItemProperties });
            tvTestModuleBrowser.ContextMenuStrip = contextMenu;
            toolStrip.Dock = DockStyle.Top;

            Controls.Add(tvTestModuleBrowser);
            Controls.Add(toolStrip);
            Name = "TestModuleBrowser";
            ResumeLayout(false);
        }
    }
}
