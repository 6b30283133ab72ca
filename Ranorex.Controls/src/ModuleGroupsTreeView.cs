/*
 * Shows a module group table as a three-column tree of name, data binding and comment, and turns
 * user actions into edits on the table held in Owner. The constructor wires the node controls
 * built in InitializeComponent to handlers that pick fonts and enable/disable styles per entry
 * type and decide per node whether editing is allowed. A name edit being applied, or the comment
 * editor closing, raises ViewChanged. RestoreFromState swaps Owner for a table rebuilt from saved
 * XML and then tells the tree model to reload.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
	/// Represents the new tree view for the module groups table.
	/// </summary>
    internal class ModuleGroupsTreeView : TestingTreeView
    {
        private System.ComponentModel.IContainer components;
        private Aga.Controls.Tree.TreeColumn treeColumnModule;
        private Aga.Controls.Tree.NodeControls.NodeIcon nodeIcon;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeModuleGroup;
        private NodeDataBindingTextBox nodeDataBinding;
        private Aga.Controls.Tree.TreeColumn treeColumnDataBinding;
        private Aga.Controls.Tree.TreeColumn treeColumnComment;
        private NodeTextEditorAdv nodeTextBoxComment;

        public ModuleGroupsTreeView()
        {
            // This must run before the handler wiring below, because the node controls are only
            // created here and subscribing earlier would dereference null fields.
            InitializeComponent();

            this.nodeModuleGroup.DrawText += nodeModuleGroup_DrawText;
            this.nodeModuleGroup.IsEditEnabledValueNeeded += this.nodeModuleGroup_IsEditEnabledValueNeeded;
            this.nodeModuleGroup.ChangesApplied += this.nodeModuleGroup_ChangesApplied;
            this.nodeDataBinding.DrawText += nodeDataBinding_DrawText;
            this.nodeDataBinding.ToolTipProvider = new NodeBindingToolTipProvider();
            this.nodeTextBoxComment.ToolTipProvider = new TestSuiteCommentToolTipProvider();
            this.nodeTextBoxComment.CreateEditorEvent += this.nodeTextBoxComment_CreateEditorEvent;
            this.nodeTextBoxComment.DrawText += nodeTextBoxComment_DrawText;
            this.nodeTextBoxComment.EditorHided += this.nodeTextBoxComment_EditorHided;
            this.nodeTextBoxComment.IsEditEnabledValueNeeded += this.nodeTextBoxComment_IsEditEnabledValueNeeded;
            this.nodeIcon.ValueNeeded += nodeIcon_ValueNeeded;
            this.ItemDrag += this.ModuleGroupsTreeView_ItemDrag;
            this.NodeMouseDoubleClick += this.ModuleGroupsTreeView_NodeMouseDoubleClick;
        }

        /// <summary>
        /// Raised with EventArgs.Empty only through OnViewChanged, after a name edit is applied or
        /// the comment editor closes; it is not raised for drags or restored state.
        /// </summary>
        internal event EventHandler<EventArgs> ViewChanged;

        /// <summary>
        /// Enters the edit mode for the selected module group node.
        /// </summary>
        public void EditSelectedNode()
        {
            this.nodeModuleGroup.BeginEdit();
        }

        /// <summary>
        /// Builds a fresh table from the XML and carries over the current owner's file name and
        /// captured change-state hash, so the restored table points at the same file and its change
        /// tracking keeps the earlier baseline.
        /// </summary>
        protected override ITestSuiteEntryRoot RestoreFromState(string stateContentXml)
        {
            ModuleGroupTable moduleGroupTable = ModuleGroupTable.CreateFromXmlString(stateContentXml);
            moduleGroupTable.FileName = this.Owner.FileName;
            // The hash has to be read before Owner is reassigned, since afterwards Owner refers to
            // the new table.
            int originalHash = ((ITestSuiteEntryRootInternal)this.Owner).CapturedChangeStateHash;
            this.Owner = moduleGroupTable;
            ((ITestSuiteEntryRootInternal)this.Owner).CapturedChangeStateHash = originalHash;
            // Signals that the whole model changed, so the view reloads its nodes from the new
            // Owner.
            this.TreeModel.OnTreeModelChanged();
            return this.Owner;
        }

        private static void nodeModuleGroup_DrawText(object sender, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            TestSuiteEntry entry = e.Node.ToTestSuiteEntry();
            // Group, module leaf and folder entries each get their own font; any other entry keeps
            // the font already in e, but the enable/disable style is applied in every case.
            if (entry is ModuleGroupNode)
            {
                e.Font = TestCaseFont;
            }
            else if (entry is TestModuleLeaf)
            {
                e.Font = ModuleFont;
            }
            else if (entry is FolderNode)
            {
                e.Font = TestFolderFont;
            }

            e.SetModuleEnableDisableStyle();
        }

        private static void nodeTextBoxComment_DrawText(object sender, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            e.Font = ControlsUtil.CommentFont;
            e.SetModuleEnableDisableStyle();
        }

        private static void nodeDataBinding_DrawText(object sender, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            NodeDataBindingTextBox textBox = e.Control as NodeDataBindingTextBox;
            // Only a NodeDataBindingTextBox gets the enable/disable style; for any other control
            // the text is drawn unchanged.
            if (textBox != null)
            {
                e.SetModuleEnableDisableStyle(textBox);
            }
        }

        private static void nodeIcon_ValueNeeded(object sender, Aga.Controls.Tree.NodeControls.NodeControlValueEventArgs e)
        {
            e.SetModuleGrayscaleIcon();
        }

        private void ModuleGroupsTreeView_NodeMouseDoubleClick(object sender, Aga.Controls.Tree.TreeNodeAdvMouseEventArgs e)
        {
            // Only a double-click on the comment column starts editing here; marking the event
            // handled keeps other handling of the same double-click from running.
            if(ReferenceEquals(e.Control, this.nodeTextBoxComment))
            {
                this.nodeTextBoxComment.BeginEdit();
                e.Handled = true;
            }
        }

        private void nodeTextBoxComment_EditorHided(object sender, EventArgs e)
        {
            this.OnViewChanged();
        }

        private void ModuleGroupsTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Offers both copy and move for the selected nodes, and the drop target decides which
            // of the two applies.
            this.DoDragDropSelectedNodes(DragDropEffects.Copy | DragDropEffects.Move);
        }

        private void nodeModuleGroup_ChangesApplied(object sender, EventArgs e)
        {
            this.OnViewChanged();
        }

        private void OnViewChanged()
        {
            if (this.ViewChanged != null)
            {
                this.ViewChanged(this, EventArgs.Empty);
            }
        }

        private void nodeModuleGroup_IsEditEnabledValueNeeded(object sender, Aga.Controls.Tree.NodeControls.NodeControlValueEventArgs e)
        {
            TestSuiteEntry entry = e.Node.ToTestSuiteEntry();
            // Renaming is allowed only for group and folder nodes, and only in a writable table; a
            // TestModuleLeaf, for example, always gets false.
            e.Value = !this.Owner.IsReadOnly && (entry is ModuleGroupNode || entry is FolderNode);
        }

        private void nodeTextBoxComment_IsEditEnabledValueNeeded(object sender, Aga.Controls.Tree.NodeControls.NodeControlValueEventArgs e)
        {
            e.Value = !this.Owner.IsReadOnly;
        }

        private void nodeTextBoxComment_CreateEditorEvent(object sender, NodeTextEditorAdv.CreateEditorEventArgs e)
        {
            // Sets up the comment editor as multi-line, and the flag tells the editor that its
            // text has already been filled in here.
            e.SetMultiLineComment(this);
            e.IsSetTextAlreadyHandled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check keeps disposal from
            // failing.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleGroupsTreeView));
            this.treeColumnModule = new Aga.Controls.Tree.TreeColumn();
            this.nodeIcon = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeModuleGroup = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeDataBinding = new Ranorex.Controls.NodeDataBindingTextBox();
            this.treeColumnDataBinding = new Aga.Controls.Tree.TreeColumn();
            this.treeColumnComment = new Aga.Controls.Tree.TreeColumn();
            this.nodeTextBoxComment = new Ranorex.Controls.NodeTextEditorAdv();
            this.SuspendLayout();
            // 
            // treeColumnModule
            // 
            resources.ApplyResources(this.treeColumnModule, "treeColumnModule");
            this.treeColumnModule.MinColumnWidth = 250;
            this.treeColumnModule.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // nodeIcon
            // 
            this.nodeIcon.DataPropertyName = "Image";
            this.nodeIcon.LeftMargin = 1;
            this.nodeIcon.ParentColumn = this.treeColumnModule;
            this.nodeIcon.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
            this.nodeIcon.VirtualMode = true;
            // 
            // nodeModuleGroup
            // 
            this.nodeModuleGroup.DataPropertyName = "Text";
            this.nodeModuleGroup.EditEnabled = true;
            this.nodeModuleGroup.IncrementalSearchEnabled = true;
            this.nodeModuleGroup.LeftMargin = 3;
            this.nodeModuleGroup.ParentColumn = this.treeColumnModule;
            this.nodeModuleGroup.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeDataBinding
            // 
            this.nodeDataBinding.DataPropertyName = "TestDataText";
            this.nodeDataBinding.Font = new System.Drawing.Font("Segoe UI", 9.25F);
            this.nodeDataBinding.IncrementalSearchEnabled = true;
            this.nodeDataBinding.LeftMargin = 3;
            this.nodeDataBinding.ParentColumn = this.treeColumnDataBinding;
            this.nodeDataBinding.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // treeColumnDataBinding
            // 
            resources.ApplyResources(this.treeColumnDataBinding, "treeColumnDataBinding");
            this.treeColumnDataBinding.MinColumnWidth = 200;
            this.treeColumnDataBinding.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumnComment
            // 
            resources.ApplyResources(this.treeColumnComment, "treeColumnComment");
            this.treeColumnComment.MinColumnWidth = 100;
            this.treeColumnComment.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // nodeTextBoxComment
            // 
            this.nodeTextBoxComment.DataPropertyName = "Comment";
            this.nodeTextBoxComment.EditEnabled = true;
            this.nodeTextBoxComment.IncrementalSearchEnabled = true;
            this.nodeTextBoxComment.LeftMargin = 3;
            this.nodeTextBoxComment.ParentColumn = this.treeColumnComment;
            this.nodeTextBoxComment.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.nodeTextBoxComment.TrimMultiLine = true;
            // 
            // ModuleGroupsTreeView
            // 
            this.AllowDrop = true;
            this.Columns.Add(this.treeColumnModule);
            this.Columns.Add(this.treeColumnDataBinding);
            this.Columns.Add(this.treeColumnComment);
            this.FullRowSelect = true;
            this.GridLineStyle = ((Aga.Controls.Tree.GridLineStyle)((Aga.Controls.Tree.GridLineStyle.Horizontal | Aga.Controls.Tree.GridLineStyle.Vertical)));
            this.NodeControls.Add(this.nodeIcon);
            this.NodeControls.Add(this.nodeModuleGroup);
            this.NodeControls.Add(this.nodeDataBinding);
            this.NodeControls.Add(this.nodeTextBoxComment);
            this.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.MultiSameParent;
            this.ShowNodeToolTips = true;
            this.UseColumns = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds the passed collection itself rather than a copy, so changes the caller makes to it
        /// later show through Entries.
        /// </summary>
        internal class ForeignModulesEventArgs : EventArgs
        {
            public readonly ICollection<TestSuiteEntry> Entries;

            public ForeignModulesEventArgs(ICollection<TestSuiteEntry> entries)
            {
                this.Entries = entries;
            }
        }
    }
}
