/*
 * Edits a module group table as a tree by wrapping the table's root container in a
 * TestSuiteTreeModel and showing it in tvModuleGroups; the model is rebuilt each time the table
 * object is replaced by loading, undo, redo or the binding dialog. Tree-model changes, view
 * changes and the editor's own commands all meet in OnModuleGroupsEditorChanged, which takes an
 * undo snapshot, refreshes the property grid, raises ModuleGroupsEditorChanged and updates the
 * data-binding pad. Toolbar buttons are recomputed from the selection and the read-only flag. The
 * nested ContextMenuBuilder then rebuilds the context menu from scratch, reading those buttons'
 * Enabled states, so the toolbar must be current first. Search is handed to a helper that sees
 * command keys first and paints row highlights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Controls.Data;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.Data.Views;
using Ranorex.Controls.Properties;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Common.Validation;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    internal class ModuleGroupsEditor : TestingEditorBase, IReadOnlyCapable
    {
        /// <summary>
        /// Filled once, through an out parameter, by WinFormsThemeManager.SetupScrolly in the
        /// constructor.
        /// </summary>
        private readonly WinFormsTheme.IScrolly treeScrolly;

        /// <summary>
        /// The model currently shown. RefreshModel replaces it, first detaching TreeModelChanged
        /// from the old instance so a discarded model no longer raises editor changes.
        /// </summary>
        TestSuiteTreeModel treeModel;
        /// <summary>
        /// The document being edited. LoadFromFile, undo and redo replace the instance, and each
        /// replacement is followed by RefreshModel so the tree shows the new object. Read-only
        /// state lives on this object, so it changes with it.
        /// </summary>
        ModuleGroupTable moduleGroupTable;

        /// <summary>
        /// Raised from OnModuleGroupsEditorChanged after the undo snapshot and the property grid
        /// update, and before the selected-objects notification and the pad refresh.
        /// </summary>
        public event EventHandler ModuleGroupsEditorChanged;

        private RanorexSearchHelper searchProvider;

        /// <summary>
        /// These three instances are never shown. They only serve as samples of the entry kind
        /// handed to InsertionInfoUtil when the menus work out where a new module, group or folder
        /// would go.
        /// </summary>
        private readonly TestModuleLeaf moduleLeaf = new TestModuleLeaf();
        private readonly ModuleGroupNode moduleGroup = new ModuleGroupNode();
        private readonly FolderNode folderNode = new FolderNode();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStripBar;
        private System.Windows.Forms.PictureBox pictureBoxRanorexLogo;
        private ModuleGroupsTreeView tvModuleGroups;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorDelete;
        private System.Windows.Forms.ToolStripButton toolStripButtonUndo;
        private System.Windows.Forms.ToolStripButton toolStripButtonRedo;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemOpen;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemModuleGroup;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemExistingModule;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemDelete;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemDataBinding;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemRecordingModule;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemCodeModule;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemCut;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemCopy;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemPaste;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemRename;
        private System.Windows.Forms.ToolStripButton toolStripButtonCut;
        private System.Windows.Forms.ToolStripButton toolStripButtonCopy;
        private System.Windows.Forms.ToolStripButton toolStripButtonPaste;
        private System.Windows.Forms.ToolStripButton toolStripButtonClose;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrev;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxSearch;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearch;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemEnable;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemDisable;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemFindReferences;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemExpand;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemCollapse;
        private ImageButtonNewDropDown imageButtonNew;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripNew;
        private System.Windows.Forms.ToolStripMenuItem imageButtonItemFolder;
        private System.Windows.Forms.ToolStripMenuItem imageButtonItemGroup;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemFolder;
        private System.Windows.Forms.ToolStripMenuItem imageButtonItemRecording;
        private System.Windows.Forms.ToolStripMenuItem imageButtonItemUsercode;
        private System.Windows.Forms.ToolStripMenuItem imageButtonItemExisting;
        private System.Windows.Forms.ToolStripButton toolStripButtonFilter;

        /// <summary>
        /// The order matters: controls must exist before RefreshModel binds the model, and before
        /// the search helper is given the toolbar items and tree.
        /// </summary>
        public ModuleGroupsEditor()
        {
            InitializeComponent();
            // Starts with an empty, unnamed table, so the tree has a root before any file is
            // loaded.
            moduleGroupTable = new ModuleGroupTable(string.Empty);
            RefreshModel();
            // Clears the undo stack after the first bind, so the empty starting state is the
            // baseline and cannot be undone.
            TvModuleGroups.ResetUndoStack();
            searchProvider = new RanorexSearchHelper(toolStripButtonSearch, toolStripTextBoxSearch, toolStripButtonClose, toolStripButtonNext, toolStripButtonPrev, toolStripButtonFilter, TvModuleGroups);
            searchProvider.SearchUpdated += searchHelper_SearchUpdated;
            TvModuleGroups.ViewChanged += tvModuleGroups_ViewChanged;
            TvModuleGroups.NodesInserted += TestTreeView_NodesInserted;
            // Theming is applied after all handlers are attached. The tree's colours are set
            // explicitly afterwards from theme colours, replacing the designer's Window background
            // and black drag mark.
            WinFormsThemeManager.SetupScrolly(tvModuleGroups, out treeScrolly);
            WinFormsThemeManager.Apply(this);
            WinFormsThemeManager.Apply(contextMenuStrip);
            WinFormsThemeManager.Apply(contextMenuStripNew);
            tvModuleGroups.BackColor = WinFormsThemeManager.Get(ThemeColors.WorkspaceBackground).Color;
            tvModuleGroups.DragDropMarkColor = WinFormsThemeManager.Get(ThemeColors.ControlForeground).Color;
        }

        /// <summary>
        /// After the base load, clears the minimum scroll size and turns off auto-scrolling, so the
        /// container itself shows no scrollbars.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AutoScrollMinSize = System.Drawing.Size.Empty;
            AutoScroll = false;
        }

        public ModuleGroupTable ModuleGroupTable
        {
            get
            {
                return moduleGroupTable;
            }
        }

        public ModuleGroupsTreeView TvModuleGroups
        {
            get
            {
                return tvModuleGroups;
            }
        }

        /// <summary>
        /// Casts the tree's current model. After RefreshModel this is the same object as treeModel;
        /// a model of another type would throw InvalidCastException here.
        /// </summary>
        public TestSuiteTreeModel TreeModel
        {
            get
            {
                return (TestSuiteTreeModel)tvModuleGroups.Model;
            }
        }

        public ToolStripMenuItem ContextMenuItemExistingModule
        {
            get
            {
                return contextMenuItemExistingModule;
            }
        }

        public ToolStripMenuItem ContextMenuItemFindReferences
        {
            get
            {
                return contextMenuItemFindReferences;
            }
        }

        public ToolStripMenuItem ToolStripMenuItemOpen
        {
            get
            {
                return contextMenuItemOpen;
            }
        }

        public ToolStripMenuItem ContextMenuItemCodeModule
        {
            get
            {
                return contextMenuItemCodeModule;
            }
        }

        public ToolStripMenuItem ContextMenuItemRecordingModule
        {
            get
            {
                return contextMenuItemRecordingModule;
            }
        }

        public ToolStripMenuItem ImageButtonNewItemRecording
        {
            get
            {
                return imageButtonItemRecording;
            }
        }

        public ToolStripMenuItem ImageButtonNewItemUsercode
        {
            get
            {
                return imageButtonItemUsercode;
            }
        }

        public ToolStripMenuItem ImageButtonNewItemExisting
        {
            get
            {
                return imageButtonItemExisting;
            }
        }

        public override TestingTreeView TreeView
        {
            get
            {
                return tvModuleGroups;
            }
        }

        public override ITestSuiteEntryRoot Owner
        {
            get
            {
                return moduleGroupTable;
            }
        }

        public override bool IsDirty
        {
            get
            {
                return moduleGroupTable.IsDirty;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return ModuleGroupTable.IsReadOnly;
            }

            // Stores the flag on the table, then recomputes toolbar and context menu at once so
            // buttons such as New, Paste, Undo and Redo reflect it without waiting for a selection
            // change.
            set
            {
                ModuleGroupTable.IsReadOnly = value;
                SetToolBarAppearance();
                SetContextMenuAppearance();
            }
        }

        public override void EditSelectedNode()
        {
            tvModuleGroups.EditSelectedNode();
        }

        /// <summary>
        /// Sealed, so the call from the constructor cannot reach an override in a further-derived
        /// class.
        /// </summary>
        public sealed override void RefreshModel()
        {
            base.RefreshModel();

            if (treeModel != null)
            {
                treeModel.TreeModelChanged -= treeModel_TreeModelChanged;
            }

            // A new model is built over the current table's root container each time, so any table
            // swap needs this call before the tree is used.
            TestSuiteEntryContainer rootContainer = moduleGroupTable.TestSuiteEntry;
            treeModel = new TestSuiteTreeModel(rootContainer);
            // The owner is set before the model so the tree already knows its table when the new
            // model is attached. Memento states are refreshed and the root id is queued for
            // expansion so the root shows open after a rebind.
            tvModuleGroups.Owner = moduleGroupTable;
            tvModuleGroups.Model = treeModel;
            treeModel.TreeModelChanged += treeModel_TreeModelChanged;
            tvModuleGroups.RefreshMementoStates();
            tvModuleGroups.AddToExpandList(rootContainer.Id);
        }

        /// <summary>
        /// Reacts to two notification keys. A property value change counts only when the property
        /// grid shows this editor's table or an entry whose Root is this table, because the grid
        /// may be showing another editor's objects. Otherwise the editor-changed key carries a
        /// bool.
        /// </summary>
        public override void UpdateTestingEditor(IDictionary<string, object> properties)
        {
            if (properties.ContainsKey(TestingEditorBase.PropertyValueChangedName))
            {
                PropertyGrid propertyGrid = PropertyGrid;

                if (propertyGrid != null)
                {
                    // This local shadows the field of the same name; the check on the next lines
                    // compares against the property ModuleGroupTable.
                    var moduleGroupTable = propertyGrid.SelectedObject as ModuleGroupTable;
                    var entry = propertyGrid.SelectedObject as TestSuiteEntry;

                    if (moduleGroupTable != null
                        || (entry != null && entry.Root == ModuleGroupTable))
                    {
                        OnModuleGroupsEditorChanged();
                    }
                }
            }
            else
            {
                bool updateEditor = false;

                // A missing key leaves updateEditor false. A present key whose value is not a bool
                // throws InvalidCastException on the unboxing cast.
                if (properties.ContainsKey(TestingEditorBase.PropertyEditorChangedName))
                {
                    updateEditor = (bool)properties[TestingEditorBase.PropertyEditorChangedName];
                }

                if (updateEditor)
                {
                    OnModuleGroupsEditorChanged();
                }
            }
        }

        /// <summary>
        /// Replaces the table, rebinds the tree and resets undo, so the loaded content becomes the
        /// baseline and undo cannot step back to the previous document.
        /// </summary>
        public void LoadFromFile(string fileName, System.IO.Stream stream)
        {
            moduleGroupTable = ModuleGroupTable.CreateFromFile(fileName, stream);
            RefreshModel();
            TvModuleGroups.ResetUndoStack();
        }

        /// <summary>
        /// Any exception from saving is caught and shown in an error box with the file name and the
        /// full exception message. It is not rethrown, so the caller sees a normal return either
        /// way.
        /// </summary>
        public void SaveToFile(System.IO.Stream stream, bool forceSaveAs)
        {
            try
            {
                moduleGroupTable.SaveToFile(stream, forceSaveAs);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Resources.ModuleGroupsEditorSaveFailedMessage, moduleGroupTable.FileName, ExceptionHelper.GetExceptionFullMessage(ex)), Resources.ModuleGroupsEditorSaveFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Finds the group's tree node by entry id and appends each module in list order at index
        /// -1, passing notifyEditorChanged on to the model. The group node is then expanded so the
        /// new modules are visible.
        /// </summary>
        public void AddModulesToGroup(ModuleGroupNode moduleGroupNode, IList<TestModuleLeaf> modules, bool notifyEditorChanged)
        {
            TreeNodeAdv treeNode = tvModuleGroups.FindNodeAdvByEntryId(moduleGroupNode.Id);
            TestSuiteNode testSuiteNode = treeNode.ToTestSuiteNode();
            if (testSuiteNode != null)
            {
                foreach (TestModuleLeaf module in modules)
                {
                    treeModel.InsertNode(module, testSuiteNode, -1, notifyEditorChanged);
                }
                treeNode.Expand(true);
            }
        }

        /// <summary>
        /// Looks the group up by id in the table's entry manager. An unknown id, or an id that
        /// belongs to an entry other than a group, opens nothing. variableId becomes the row to
        /// preselect in the dialog.
        /// </summary>
        public void OpenModuleGroupDataBindingDialog(CaseInsensitiveString moduleGroupId, CaseInsensitiveString variableId)
        {
            TestSuiteEntry testSuiteEntry;
            if (((ITestSuiteEntryRootInternal)ModuleGroupTable).EntryManager.TryGetValue(moduleGroupId, out testSuiteEntry))
            {
                ModuleGroupNode testSuiteGroup = testSuiteEntry as ModuleGroupNode;

                if (testSuiteGroup != null)
                {
                    OpenModuleGroupPropertyDialog(testSuiteGroup, variableId);
                }
            }
        }

        /// <summary>
        /// The model insert gets false, and the change notification is raised here after the new
        /// entry is selected. That way the property grid and data-binding pad see the new
        /// selection. updateUndoStack only decides whether an undo snapshot is taken.
        /// </summary>
        public void InsertNode(InsertionInfo info, TestSuiteEntry nodeToInsert, bool updateUndoStack = true)
        {
            treeModel.InsertNode(nodeToInsert, info.InsertionParent.TestSuiteNode, info.InsertionIndex, false);
            SelectTestingItem(tvModuleGroups, nodeToInsert, false);
            OnModuleGroupsEditorChanged(updateUndoStack);
        }

        /// <summary>
        /// Creates a group with the default name "ModuleGroup" and places it by the selection rule
        /// of the overload below, with an undo snapshot.
        /// </summary>
        internal ModuleGroupNode AddModuleGroup()
        {
            var newModuleGroup =
                new ModuleGroupNode
                {
                    NameInternal = "ModuleGroup"
                };

            AddModuleGroup(newModuleGroup, true);
            return newModuleGroup;
        }

        /// <summary>
        /// Unlike AddModuleGroup, ignores the selection and always appends the group at index -1
        /// under the model root.
        /// </summary>
        internal ModuleGroupNode AddModuleGroupToRoot()
        {
            var newModuleGroup =
                new ModuleGroupNode
                {
                    NameInternal = "ModuleGroup"
                };

            var rootNode = (TestSuiteNode)treeModel.Root;
            InserModuleGroupAndNotifyEditorChanged(newModuleGroup, rootNode, -1, true);
            return newModuleGroup;
        }

        /// <summary>
        /// If the selected node is a folder, the group goes in as that folder's last child, for
        /// example index 3 for a folder with three children. Otherwise, including when nothing is
        /// selected, it goes under the root at index -1.
        /// </summary>
        internal void AddModuleGroup(ModuleGroupNode moduleGroupNode, bool notifyEditorChanged)
        {
            var rootNode = (TestSuiteNode)treeModel.Root;
            int index = -1;

            var node = TvModuleGroups.SelectedNode;
            if (node?.ToTestSuiteEntry() is FolderNode)
            {
                rootNode = node.ToTestSuiteNode();
                index = node.Children.Count;
            }

            InserModuleGroupAndNotifyEditorChanged(moduleGroupNode, rootNode, index, notifyEditorChanged);
        }

        internal void UpdateDataBindingPadView()
        {
            // Does nothing until the pad exists. With an empty selection the pad gets an empty
            // model.
            var isCreated = DataBindingViewService.IsDataBindingPadCreated;
            if (!isCreated)
                return;

            if (TreeView.SelectedEntries.Count == 0)
            {
                DataBindingViewService.UpdateView(DataBindingPadViewModel.CreateEmptyDataBindingModel());
                return;
            }

            var moduleGroupNodes = TreeView.SelectedEntries;
            // The pad's navigate action does nothing unless exactly one entry is selected. In that
            // case it opens the binding dialog for that entry, or for its nearest enclosing group.
            var navigateToEditorAction = (Action) (() => { });
            if (moduleGroupNodes.Count == 1)
            {
                navigateToEditorAction = () =>
                                             {
                                                 OpenPropertyDialogOnModuleNodeGroupNode(moduleGroupNodes[0]);
                                             };
            }

            DataBindingViewService.UpdateView(DataBindingPadViewModel.CreateDataBindingModelForModuleGroupEntry(moduleGroupNodes, navigateToEditorAction, GetAutobindProperties(), CanAutoBindSelectedItems()));
        }

        /// <summary>
        /// Each block detaches its handlers and nulls its field, so a repeated call skips the
        /// block. Dispose calls this after the base disposal.
        /// </summary>
        protected override void Cleanup()
        {
            if (searchProvider != null)
            {
                tvModuleGroups.ViewChanged -= tvModuleGroups_ViewChanged;
                searchProvider.SearchUpdated -= searchHelper_SearchUpdated;
                searchProvider.Cleanup();
                searchProvider = null;
            }

            if (tvModuleGroups != null)
            {
                this.tvModuleGroups.NodeMouseDoubleClick -= this.tvModuleGroups_NodeMouseDoubleClick;
                this.tvModuleGroups.Enter -= this.tvModuleGroups_Enter;
                this.tvModuleGroups.SelectionChanged -= this.tvModuleGroups_SelectionChanged;
                this.tvModuleGroups.RowDraw -= this.tvModuleGroups_RowDraw;
                this.tvModuleGroups.KeyDown -= this.tvModuleGroups_KeyDown;

                tvModuleGroups = null;
            }

            base.Cleanup();
        }

        /// <summary>
        /// The search helper gets the key first; if it reports the key as handled, the base class
        /// never sees it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return searchProvider.ProcessCmdKey(keyData)
                || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Gathers every module leaf that is selected or lies under a selected container, then sets
        /// the flags. Any enabled leaf makes Disable visible, and any disabled leaf makes Enable
        /// visible. For example, a group holding one enabled and one disabled module yields both
        /// true, while an empty selection leaves both false.
        /// </summary>
        static void IsEnableDisableVisible(System.Collections.ObjectModel.ReadOnlyCollection<TreeNodeAdv> nodes, out bool enableVisible, out bool disableVisible)
        {
            enableVisible = disableVisible = false;
            var leafs = new List<TestModuleLeaf>();
            foreach (var node in nodes)
            {
                var nodeEntry = node.ToTestSuiteEntry();
                if (nodeEntry != null)
                {
                    // A selected leaf is added directly. The descendant walk below collects the
                    // leaves under a selected group or folder.
                    if (nodeEntry as TestModuleLeaf != null)
                    {
                        leafs.Add(nodeEntry as TestModuleLeaf);
                    }
                    TestSuiteEntryHierarchy.AddDescendantEntries(leafs, nodeEntry as TestSuiteEntryContainer);
                }
            }

            foreach (var leaf in leafs)
            {
                if (leaf.Enabled)
                {
                    disableVisible = true;
                }
                else
                {
                    enableVisible = true;
                }
            }
        }

        /// <summary>
        /// notifyEditorChanged is passed as updateUndoStack, so false skips only the undo snapshot.
        /// The grid, the event, the selected objects and the pad are still updated.
        /// </summary>
        private void InserModuleGroupAndNotifyEditorChanged(ModuleGroupNode newModuleGroup, TestSuiteNode parentNode, int index, bool notifyEditorChanged)
        {
            treeModel.InsertNode(newModuleGroup, parentNode, index, false);
            SelectTestingItem(tvModuleGroups, newModuleGroup, false);
            OnModuleGroupsEditorChanged(notifyEditorChanged);
        }

        private void OnModuleGroupsEditorChanged()
        {
            OnModuleGroupsEditorChanged(true);
        }

        /// <summary>
        /// The snapshot comes first, so listeners of ModuleGroupsEditorChanged and the pad see undo
        /// buttons that already match the new state. UpdateDataBindingPadView runs last, after the
        /// selected-objects notification.
        /// </summary>
        private void OnModuleGroupsEditorChanged(bool updateUndoStack)
        {
            if (updateUndoStack)
            {
                UpdateUndoRedoState();
            }

            UpdatePropertyGrid();

            if (ModuleGroupsEditorChanged != null)
            {
                ModuleGroupsEditorChanged(this, EventArgs.Empty);
            }

            OnSelectedObjectsChanged();
            UpdateDataBindingPadView();
        }

        private void tvModuleGroups_ViewChanged(object sender, EventArgs e)
        {
            OnModuleGroupsEditorChanged();
        }

        private void treeModel_TreeModelChanged(object sender, EventArgs e)
        {
            OnModuleGroupsEditorChanged();
        }

        /// <summary>
        /// Undo returns the restored table object, which replaces the field. RefreshModel then
        /// rebinds the tree to it, and the notification runs with the undo update so the stack
        /// state matches the restored table.
        /// </summary>
        private void toolStripButtonUndo_Click(object sender, EventArgs e)
        {
            moduleGroupTable = (ModuleGroupTable)tvModuleGroups.Undo();
            RefreshModel();
            OnModuleGroupsEditorChanged();
        }

        private void toolStripButtonRedo_Click(object sender, EventArgs e)
        {
            moduleGroupTable = (ModuleGroupTable)tvModuleGroups.Redo();
            RefreshModel();
            OnModuleGroupsEditorChanged();
        }

        private void toolStripButtonCut_Click(object sender, EventArgs e)
        {
            try
            {
                // Nodes are sorted by index so the clipboard keeps their tree order, not the order
                // in which they were clicked. Failures show the exception's full text rather than
                // being rethrown.
                var selectedNodes = tvModuleGroups.GetSelectedNodesSortedByIndex();
                tvModuleGroups.CutToClipboard(selectedNodes);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cut to Clipboard failed: " + ex, TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonCopy_Click(object sender, EventArgs e)
        {
            try
            {
                IEnumerable<TreeNodeAdv> selectedNodes = tvModuleGroups.GetSelectedNodesSortedByIndex();
                tvModuleGroups.CopyToClipboard(selectedNodes);
                // Copying fills the clipboard, so Paste may become available; toolbar and context
                // menu are recomputed straight away.
                SetToolBarAppearance();
                SetContextMenuAppearance();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Copy to Clipboard failed: " + ex, TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonPaste_Click(object sender, EventArgs e)
        {
            try
            {
                tvModuleGroups.PasteFromClipboard();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Paste from Clipboard failed: " + ex.GetExceptionFullMessage(), TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Records the current table in the undo stack, repaints the whole tree, then resets the
        /// Undo and Redo buttons from the stack.
        /// </summary>
        private void UpdateUndoRedoState()
        {
            TvModuleGroups.UndoStack.UpdateState(moduleGroupTable);
            TvModuleGroups.FullUpdate();
            UpdateUndoRedoButtons();
        }

        private void UpdateUndoRedoButtons()
        {
            var undoStack = tvModuleGroups.UndoStack;
            // In read-only mode both buttons stay disabled whatever the stack holds.
            this.toolStripButtonUndo.Enabled = !IsReadOnly && undoStack.CanUndo;
            this.toolStripButtonRedo.Enabled = !IsReadOnly && undoStack.CanRedo;
        }

        private void tvModuleGroups_RowDraw(object sender, TreeViewRowDrawEventArgs e)
        {
            System.Drawing.Rectangle rect = e.RowRect;
            // The row rectangle is widened to the tree's width plus OffsetX before it goes to the
            // search helper, so the highlight is not limited to the row's own drawn width.
            rect.Width = tvModuleGroups.Width + TvModuleGroups.OffsetX;
            searchProvider.OnDrawRow(e, rect);
        }

        private void searchHelper_SearchUpdated(object sender, EventArgs e)
        {
            tvModuleGroups.FullUpdate();
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            TvModuleGroups.RemoveSelectedNodes();
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The menu is rebuilt on every opening. If the rebuild yields no items, the opening is
            // cancelled.
            SetContextMenuAppearance();

            if (this.contextMenuStrip.Items.Count < 1)
            {
                e.Cancel = true; // don't show empty context menu
            }
        }

        private void tvModuleGroups_Enter(object sender, EventArgs e)
        {
            SetToolBarAppearance();
        }

        private void tvModuleGroups_SelectionChanged(object sender, EventArgs e)
        {
            SetToolBarAppearance();
            SetContextMenuAppearance();
            UpdateDataBindingPadView();
        }

        /// <summary>
        /// Cut, Copy and Delete need a selected node. Paste depends only on whether the tree allows
        /// pasting now, so it can be enabled with nothing selected. Read-only disables all of them
        /// and the New button.
        /// </summary>
        private void SetToolBarAppearance()
        {
            var hasSelectedNodes = tvModuleGroups.SelectedNode != null;
            var readOnly = IsReadOnly;
            imageButtonNew.Enabled = !readOnly;
            UpdateUndoRedoButtons();
            toolStripButtonCut.Enabled = !readOnly && hasSelectedNodes;
            toolStripButtonCopy.Enabled = !readOnly && hasSelectedNodes;
            toolStripButtonPaste.Enabled = !readOnly && tvModuleGroups.IsPasteAllowed();
            toolStripButtonDelete.Enabled = !readOnly && hasSelectedNodes;
        }

        private void contextMenuItemDelete_Click(object sender, EventArgs e)
        {
            toolStripButtonDelete_Click(sender, e);
        }

        /// <summary>
        /// Only the first selected entry counts, and only if it is a group; anything else opens no
        /// dialog.
        /// </summary>
        private void contextMenuItemProperties_Click(object sender, EventArgs e)
        {
            if (tvModuleGroups.SelectedEntries.Count > 0)
            {
                ModuleGroupNode moduleGroupNode = tvModuleGroups.SelectedEntries[0] as ModuleGroupNode;

                if (moduleGroupNode != null)
                {
                    OpenModuleGroupPropertyDialog(moduleGroupNode, null);
                }
            }
        }

        private void OpenModuleGroupPropertyDialog(ModuleGroupNode moduleGroupNode, CaseInsensitiveString selectedRow)
        {
            // Reads SelectedEntries[0], so a selection must exist when this is called. The entry
            // is captured before the dialog because RefreshModel rebuilds the model, and it is
            // reselected afterwards.
            var entry = TvModuleGroups.SelectedEntries[0];
            using (var dialog = new ModuleGroupBindingDialog(moduleGroupNode, selectedRow))
            {
                dialog.ShowDialog(this);
                // Changes are notified before the model is rebuilt. The pad is refreshed again
                // after the rebuild so it reflects the new model.
                if (dialog.HasModifiedData)
                {
                    OnModuleGroupsEditorChanged();
                    RefreshModel();
                    UpdateDataBindingPadView();
                }
            }
            SelectTestingItem(tvModuleGroups, entry, false);
        }

        private void contextMenuItemRename_Click(object sender, EventArgs e)
        {
            TvModuleGroups.EditSelectedNode();
        }

        private void tvModuleGroups_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            // Only a double-click on the third node control, and only when that control is a
            // data-binding text box, opens the binding dialog. Any other column leaves the event
            // unhandled for the tree's default behaviour.
            if (e.Control != this.tvModuleGroups.NodeControls[2] ||
                !(e.Control is NodeDataBindingTextBox))
            {
                return;
            }

            var testSuiteEntry = e.Node.ToTestSuiteEntry();
            OpenPropertyDialogOnModuleNodeGroupNode(testSuiteEntry);
            e.Handled = true;
        }

        /// <summary>
        /// Walks up the parents until one is a group, and returns that group or null when none is
        /// found. For example, for a module inside a folder inside a group, the loop moves from the
        /// module to the folder, whose parent is the group, so the group is returned.
        /// </summary>
        private ModuleGroupNode GetModuleLeafGroupParent(TestSuiteEntry leaf)
        {
            while (leaf != null && !(leaf.Parent is ModuleGroupNode))
            {
                leaf = leaf.Parent;
            }

            return leaf?.Parent as ModuleGroupNode;
        }

        /// <summary>
        /// A folder whose parent is the table itself, at the top level, opens nothing. A group
        /// opens its own dialog. Any other entry opens the dialog of its nearest enclosing group,
        /// or nothing if it has none.
        /// </summary>
        private void OpenPropertyDialogOnModuleNodeGroupNode(TestSuiteEntry entry)
        {
            if (entry is FolderNode && entry.Parent == ModuleGroupTable)
                return;

            var moduleGroupNode = entry as ModuleGroupNode;
            if (moduleGroupNode == null)
            {
                moduleGroupNode = GetModuleLeafGroupParent(entry);
            }

            if (moduleGroupNode == null)
                return;

            OpenModuleGroupPropertyDialog(moduleGroupNode, null);
        }

        /// <summary>
        /// Delete, Cut and Copy only act with a selected node, and Delete and Cut also need their
        /// toolbar buttons enabled. Paste, Undo and Redo work without a selection but are blocked
        /// in read-only mode and when the tree or stack reports nothing to do.
        /// </summary>
        private void tvModuleGroups_KeyDown(object sender, KeyEventArgs e)
        {
            if (TvModuleGroups.SelectedNode != null)
            {
                if (e.KeyCode == Keys.Delete && this.toolStripButtonDelete.Enabled)
                {
                    tvModuleGroups.RemoveSelectedNodes();
                }
                else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.X && this.toolStripButtonCut.Enabled)
                {
                    toolStripButtonCut_Click(sender, e);
                }
                else if (ControlsUtil.IsCopyShortcut(e))
                {
                    toolStripButtonCopy_Click(sender, e);
                }
            }

            if (ControlsUtil.IsPasteShortcut(e) && !IsReadOnly && tvModuleGroups.IsPasteAllowed())
            {
                toolStripButtonPaste_Click(sender, e);
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.Z
                     && !IsReadOnly && tvModuleGroups.UndoStack.CanUndo)
            {
                toolStripButtonUndo_Click(sender, e);
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.Y
                     && !IsReadOnly && tvModuleGroups.UndoStack.CanRedo)
            {
                toolStripButtonRedo_Click(sender, e);
            }
        }

        private void contextMenuItemCut_Click(object sender, EventArgs e)
        {
            toolStripButtonCut_Click(sender, e);
        }

        private void contextMenuItemCopy_Click(object sender, EventArgs e)
        {
            toolStripButtonCopy_Click(sender, e);
        }

        private void contextMenuItemPaste_Click(object sender, EventArgs e)
        {
            toolStripButtonPaste_Click(sender, e);
        }

        private void pictureBoxRanorexLogo_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                AboutBox.ShowModal(this);
            }
        }

        private void contextMenuItemEnable_Click(object sender, EventArgs e)
        {
            if (TestSuiteUtil.SetSelectedModulesEnableState(TvModuleGroups.SelectedNodes, true))
            {
                OnModuleGroupsEditorChanged();
            }
        }

        private void contextMenuItemDisable_Click(object sender, EventArgs e)
        {
            if (TestSuiteUtil.SetSelectedModulesEnableState(TvModuleGroups.SelectedNodes, false))
            {
                OnModuleGroupsEditorChanged();
            }
        }

        private void contextMenuItemExpand_Click(object sender, EventArgs e)
        {
            // With nothing selected, the action applies to every top-level node under the testing
            // root.
            var nodes = TvModuleGroups.SelectedNodes;
            if (nodes.Count < 1)
            {
                nodes = TvModuleGroups.TestingRootNodeAdv.Children;
            }

            foreach (var node in nodes)
            {
                node.ExpandAll();
            }
        }

        private void contextMenuItemCollapse_Click(object sender, EventArgs e)
        {
            var nodes = TvModuleGroups.SelectedNodes;
            if (nodes.Count < 1)
            {
                nodes = TvModuleGroups.TestingRootNodeAdv.Children;
            }

            foreach (var node in nodes)
            {
                node.CollapseAll();
            }
        }

        private void imageButtonItemGroup_Click(object sender, EventArgs e)
        {
            AddModuleGroupNodeFromMenu(sender);
        }

        private void toolStripMenuItemAddGroup_Click(object sender, EventArgs e)
        {
            AddModuleGroupNodeFromMenu(sender);
        }

        private void imageButtonItemFolder_Click(object sender, EventArgs e)
        {
            AddFolderFromMenu(sender);
        }

        private void contextMenuItemFolder_Click(object sender, EventArgs e)
        {
            AddFolderFromMenu(sender);
        }

        /// <summary>
        /// The insertion info stored on the clicked item decides only whether anything happens. The
        /// group's position then comes from AddModuleGroup's selection rule.
        /// </summary>
        private void AddModuleGroupNodeFromMenu(object sender)
        {
            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
                return;

            AddModuleGroup();
        }

        /// <summary>
        /// Unlike groups, a folder is placed at the parent and index carried by the insertion info,
        /// with an undo snapshot and the new folder selected.
        /// </summary>
        private void AddFolderFromMenu(object sender)
        {
            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
                return;

            var folder = new FolderNode
                         {
                             NameInternal = "NewFolder"
                         };

            InsertNode(insertionInfo, folder);
        }

        /// <summary>
        /// Each opening attaches fresh insertion info to the New dropdown items, so their targets
        /// follow the selection at that moment.
        /// </summary>
        private void contextMenuStripNew_Opening(object sender, CancelEventArgs e)
        {
            var menubuilder = new ContextMenuBuilder(this);
            menubuilder.CreateNewToolBarMenu();
        }

        /// <summary>
        /// Every item is removed and the builder adds back only those that apply. Theming is
        /// applied again because the rebuild creates new separator items.
        /// </summary>
        private void SetContextMenuAppearance()
        {
            contextMenuStrip.Items.Clear();
            var menubuilder = new ContextMenuBuilder(this);
            menubuilder.SetContextMenuAppearance();
            WinFormsThemeManager.Apply(this.contextMenuStrip);
        }

        /// <summary>
        /// Cleanup runs after base.Dispose, and its null checks make a second run harmless.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            Cleanup();
        }

        /// <summary>
        /// Designer layout. The search, filter, next, previous and close buttons get no Click
        /// handlers here; they are handed to the search helper in the constructor. Open, Find
        /// References and the recording, code and existing-module items also get none here and are
        /// exposed through public properties instead. MultiSameParent selection means all selected
        /// nodes share one parent.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleGroupsEditor));
            this.toolStripBar = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonCut = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorDelete = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUndo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBoxSearch = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            this.pictureBoxRanorexLogo = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemFindReferences = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemDataBinding = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemRecordingModule = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCodeModule = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemExistingModule = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemModuleGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemExpand = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.tvModuleGroups = new ModuleGroupsTreeView();
            this.imageButtonNew = new ImageButtonNewDropDown();
            this.contextMenuStripNew = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.imageButtonItemGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.imageButtonItemRecording = new System.Windows.Forms.ToolStripMenuItem();
            this.imageButtonItemUsercode = new System.Windows.Forms.ToolStripMenuItem();
            this.imageButtonItemFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.imageButtonItemExisting = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRanorexLogo)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.contextMenuStripNew.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripBar
            // 
            resources.ApplyResources(this.toolStripBar, "toolStripBar");
            this.toolStripBar.BackColor = System.Drawing.Color.Transparent;
            this.toolStripBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonCut,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonDelete,
            this.toolStripSeparatorDelete,
            this.toolStripButtonUndo,
            this.toolStripButtonRedo,
            this.toolStripButtonSearch,
            this.toolStripTextBoxSearch,
            this.toolStripButtonFilter,
            this.toolStripButtonNext,
            this.toolStripButtonPrev,
            this.toolStripButtonClose});
            this.toolStripBar.Name = "toolStripBar";
            // 
            // toolStripButtonCut
            // 
            this.toolStripButtonCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonCut, "toolStripButtonCut");
            this.toolStripButtonCut.Image = Images.IconCut16;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.toolStripButtonCut_Click);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
            this.toolStripButtonCopy.Image = Images.IconCopy16;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
            this.toolStripButtonPaste.Image = Images.IconPaste16;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.toolStripButtonPaste_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
            this.toolStripButtonDelete.Image = Images.IconDelete16;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
            // 
            // toolStripSeparatorDelete
            // 
            this.toolStripSeparatorDelete.Name = "toolStripSeparatorDelete";
            resources.ApplyResources(this.toolStripSeparatorDelete, "toolStripSeparatorDelete");
            // 
            // toolStripButtonUndo
            // 
            this.toolStripButtonUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonUndo, "toolStripButtonUndo");
            this.toolStripButtonUndo.Image = Images.IconUndo16;
            this.toolStripButtonUndo.Name = "toolStripButtonUndo";
            this.toolStripButtonUndo.Click += new System.EventHandler(this.toolStripButtonUndo_Click);
            // 
            // toolStripButtonRedo
            // 
            this.toolStripButtonRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRedo, "toolStripButtonRedo");
            this.toolStripButtonRedo.Image = Images.IconRedo16;
            this.toolStripButtonRedo.Name = "toolStripButtonRedo";
            this.toolStripButtonRedo.Click += new System.EventHandler(this.toolStripButtonRedo_Click);
            // 
            // toolStripButtonSearch
            // 
            this.toolStripButtonSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearch.Image = Images.IconSearch16;
            resources.ApplyResources(this.toolStripButtonSearch, "toolStripButtonSearch");
            this.toolStripButtonSearch.Name = "toolStripButtonSearch";
            // 
            // toolStripTextBoxSearch
            // 
            this.toolStripTextBoxSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.toolStripTextBoxSearch, "toolStripTextBoxSearch");
            this.toolStripTextBoxSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTextBoxSearch.Name = "toolStripTextBoxSearch";
            this.toolStripTextBoxSearch.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // toolStripButtonFilter
            // 
            this.toolStripButtonFilter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonFilter.CheckOnClick = true;
            this.toolStripButtonFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFilter.Image = Images.GenericImage16;
            resources.ApplyResources(this.toolStripButtonFilter, "toolStripButtonFilter");
            this.toolStripButtonFilter.Name = "toolStripButtonFilter";
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNext.Image = Images.Recorder_MoveDown16;
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            // 
            // toolStripButtonPrev
            // 
            this.toolStripButtonPrev.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrev.Image = Images.Recorder_MoveUp16;
            resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
            this.toolStripButtonPrev.Name = "toolStripButtonPrev";
            // 
            // toolStripButtonClose
            // 
            this.toolStripButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClose.Image = Images.Spy_RXPathEditModeExit16;
            resources.ApplyResources(this.toolStripButtonClose, "toolStripButtonClose");
            this.toolStripButtonClose.Name = "toolStripButtonClose";
            // 
            // pictureBoxRanorexLogo
            // 
            resources.ApplyResources(this.pictureBoxRanorexLogo, "pictureBoxRanorexLogo");
            this.pictureBoxRanorexLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxRanorexLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxRanorexLogo.Image = Images.Logo80x24;
            this.pictureBoxRanorexLogo.Name = "pictureBoxRanorexLogo";
            this.pictureBoxRanorexLogo.TabStop = false;
            this.pictureBoxRanorexLogo.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRanorexLogo_MouseClick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemFindReferences,
            this.contextMenuItemOpen,
            this.contextMenuItemDataBinding,
            this.contextMenuItemAdd,
            this.contextMenuItemExpand,
            this.contextMenuItemCollapse,
            this.contextMenuItemCut,
            this.contextMenuItemCopy,
            this.contextMenuItemPaste,
            this.contextMenuItemDelete,
            this.contextMenuItemRename,
            this.contextMenuItemEnable,
            this.contextMenuItemDisable});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // contextMenuItemFindReferences
            // 
            this.contextMenuItemFindReferences.Name = "contextMenuItemFindReferences";
            resources.ApplyResources(this.contextMenuItemFindReferences, "contextMenuItemFindReferences");
            // 
            // contextMenuItemOpen
            // 
            this.contextMenuItemOpen.Name = "contextMenuItemOpen";
            resources.ApplyResources(this.contextMenuItemOpen, "contextMenuItemOpen");
            // 
            // contextMenuItemDataBinding
            // 
            this.contextMenuItemDataBinding.Name = "contextMenuItemDataBinding";
            resources.ApplyResources(this.contextMenuItemDataBinding, "contextMenuItemDataBinding");
            this.contextMenuItemDataBinding.Click += new System.EventHandler(this.contextMenuItemProperties_Click);
            // 
            // contextMenuItemAdd
            // 
            this.contextMenuItemAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemRecordingModule,
            this.contextMenuItemCodeModule,
            this.contextMenuItemExistingModule,
            this.contextMenuItemModuleGroup,
            this.contextMenuItemFolder});
            this.contextMenuItemAdd.Name = "contextMenuItemAdd";
            resources.ApplyResources(this.contextMenuItemAdd, "contextMenuItemAdd");
            // 
            // contextMenuItemRecordingModule
            // 
            this.contextMenuItemRecordingModule.Image = Images.Recording_Icon16;
            this.contextMenuItemRecordingModule.Name = "contextMenuItemRecordingModule";
            resources.ApplyResources(this.contextMenuItemRecordingModule, "contextMenuItemRecordingModule");
            // 
            // contextMenuItemCodeModule
            // 
            this.contextMenuItemCodeModule.Image = Images.SourceCode16;
            this.contextMenuItemCodeModule.Name = "contextMenuItemCodeModule";
            resources.ApplyResources(this.contextMenuItemCodeModule, "contextMenuItemCodeModule");
            // 
            // contextMenuItemExistingModule
            // 
            this.contextMenuItemExistingModule.Name = "contextMenuItemExistingModule";
            resources.ApplyResources(this.contextMenuItemExistingModule, "contextMenuItemExistingModule");
            // 
            // contextMenuItemModuleGroup
            // 
            this.contextMenuItemModuleGroup.Image = Images.ModuleGroup16;
            this.contextMenuItemModuleGroup.Name = "contextMenuItemModuleGroup";
            resources.ApplyResources(this.contextMenuItemModuleGroup, "contextMenuItemModuleGroup");
            this.contextMenuItemModuleGroup.Click += new System.EventHandler(this.toolStripMenuItemAddGroup_Click);
            // 
            // contextMenuItemFolder
            // 
            this.contextMenuItemFolder.Image = Images.Repo_NewRooted16;
            this.contextMenuItemFolder.Name = "contextMenuItemFolder";
            resources.ApplyResources(this.contextMenuItemFolder, "contextMenuItemFolder");
            this.contextMenuItemFolder.Click += new System.EventHandler(this.contextMenuItemFolder_Click);
            // 
            // contextMenuItemExpand
            // 
            this.contextMenuItemExpand.Name = "contextMenuItemExpand";
            resources.ApplyResources(this.contextMenuItemExpand, "contextMenuItemExpand");
            this.contextMenuItemExpand.Click += new System.EventHandler(this.contextMenuItemExpand_Click);
            // 
            // contextMenuItemCollapse
            // 
            this.contextMenuItemCollapse.Name = "contextMenuItemCollapse";
            resources.ApplyResources(this.contextMenuItemCollapse, "contextMenuItemCollapse");
            this.contextMenuItemCollapse.Click += new System.EventHandler(this.contextMenuItemCollapse_Click);
            // 
            // contextMenuItemCut
            // 
            this.contextMenuItemCut.Image = Images.IconCut16;
            this.contextMenuItemCut.Name = "contextMenuItemCut";
            resources.ApplyResources(this.contextMenuItemCut, "contextMenuItemCut");
            this.contextMenuItemCut.Click += new System.EventHandler(this.contextMenuItemCut_Click);
            // 
            // contextMenuItemCopy
            // 
            this.contextMenuItemCopy.Image = Images.IconCopy16;
            this.contextMenuItemCopy.Name = "contextMenuItemCopy";
            resources.ApplyResources(this.contextMenuItemCopy, "contextMenuItemCopy");
            this.contextMenuItemCopy.Click += new System.EventHandler(this.contextMenuItemCopy_Click);
            // 
            // contextMenuItemPaste
            // 
            this.contextMenuItemPaste.Image = Images.IconPaste16;
            this.contextMenuItemPaste.Name = "contextMenuItemPaste";
            resources.ApplyResources(this.contextMenuItemPaste, "contextMenuItemPaste");
            this.contextMenuItemPaste.Click += new System.EventHandler(this.contextMenuItemPaste_Click);
            // 
            // contextMenuItemDelete
            // 
            this.contextMenuItemDelete.Image = Images.IconDelete16;
            this.contextMenuItemDelete.Name = "contextMenuItemDelete";
            resources.ApplyResources(this.contextMenuItemDelete, "contextMenuItemDelete");
            this.contextMenuItemDelete.Click += new System.EventHandler(this.contextMenuItemDelete_Click);
            // 
            // contextMenuItemRename
            // 
            this.contextMenuItemRename.Name = "contextMenuItemRename";
            resources.ApplyResources(this.contextMenuItemRename, "contextMenuItemRename");
            this.contextMenuItemRename.Click += new System.EventHandler(this.contextMenuItemRename_Click);
            // 
            // contextMenuItemEnable
            // 
            this.contextMenuItemEnable.Name = "contextMenuItemEnable";
            resources.ApplyResources(this.contextMenuItemEnable, "contextMenuItemEnable");
            this.contextMenuItemEnable.Click += new System.EventHandler(this.contextMenuItemEnable_Click);
            // 
            // contextMenuItemDisable
            // 
            this.contextMenuItemDisable.Name = "contextMenuItemDisable";
            resources.ApplyResources(this.contextMenuItemDisable, "contextMenuItemDisable");
            this.contextMenuItemDisable.Click += new System.EventHandler(this.contextMenuItemDisable_Click);
            // 
            // tvModuleGroups
            // 
            this.tvModuleGroups.AllowDrop = true;
            resources.ApplyResources(this.tvModuleGroups, "tvModuleGroups");
            this.tvModuleGroups.BackColor = System.Drawing.SystemColors.Window;
            this.tvModuleGroups.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvModuleGroups.ContextMenuStrip = this.contextMenuStrip;
            this.tvModuleGroups.DefaultToolTipProvider = null;
            this.tvModuleGroups.DragDropMarkColor = System.Drawing.Color.Black;
            this.tvModuleGroups.FirstVisibleRow = 0;
            this.tvModuleGroups.FullRowSelect = true;
            this.tvModuleGroups.GridLineStyle = Aga.Controls.Tree.GridLineStyle.HorizontalAndVertical;
            this.tvModuleGroups.Indent = 32;
            this.tvModuleGroups.LineColor = System.Drawing.SystemColors.ControlDark;
            this.tvModuleGroups.Model = null;
            this.tvModuleGroups.Name = "tvModuleGroups";
            this.tvModuleGroups.Owner = null;
            this.tvModuleGroups.RowHeight = 20;
            this.tvModuleGroups.ScrollPosition = new System.Drawing.Point(0, 0);
            this.tvModuleGroups.SelectedNode = null;
            this.tvModuleGroups.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.MultiSameParent;
            this.tvModuleGroups.SelectionStart = null;
            this.tvModuleGroups.ShowNodeToolTips = true;
            this.tvModuleGroups.UseColumns = true;
            this.tvModuleGroups.NodeMouseDoubleClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.tvModuleGroups_NodeMouseDoubleClick);
            this.tvModuleGroups.SelectionChanged += new System.EventHandler(this.tvModuleGroups_SelectionChanged);
            this.tvModuleGroups.RowDraw += new System.EventHandler<Aga.Controls.Tree.TreeViewRowDrawEventArgs>(this.tvModuleGroups_RowDraw);
            this.tvModuleGroups.Enter += new System.EventHandler(this.tvModuleGroups_Enter);
            this.tvModuleGroups.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvModuleGroups_KeyDown);
            // 
            // imageButtonNew
            // 
            resources.ApplyResources(this.imageButtonNew, "imageButtonNew");
            this.imageButtonNew.BackColor = System.Drawing.Color.Transparent;
            this.imageButtonNew.ImageDisabled = Images.AddDisabled110x35;
            this.imageButtonNew.ImageHover = Images.AddOver110x35;
            this.imageButtonNew.ImageSelected = Images.AddOver110x35;
            this.imageButtonNew.ImageStandard = Images.AddInactive110x35;
            this.imageButtonNew.LeftClickContextMenu = this.contextMenuStripNew;
            this.imageButtonNew.Name = "imageButtonNew";
            this.imageButtonNew.PreferSelectedOverHover = false;
            // 
            // contextMenuStripNew
            // 
            this.contextMenuStripNew.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.imageButtonItemGroup,
            this.imageButtonItemRecording,
            this.imageButtonItemUsercode,
            this.imageButtonItemFolder,
            this.imageButtonItemExisting});
            this.contextMenuStripNew.Name = "contextMenuStripNew";
            resources.ApplyResources(this.contextMenuStripNew, "contextMenuStripNew");
            this.contextMenuStripNew.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripNew_Opening);
            // 
            // imageButtonItemGroup
            // 
            this.imageButtonItemGroup.Image = Images.ModuleGroup16;
            this.imageButtonItemGroup.Name = "imageButtonItemGroup";
            resources.ApplyResources(this.imageButtonItemGroup, "imageButtonItemGroup");
            this.imageButtonItemGroup.Click += new System.EventHandler(this.imageButtonItemGroup_Click);
            // 
            // imageButtonItemRecording
            // 
            this.imageButtonItemRecording.Image = Images.Recording_Icon16;
            this.imageButtonItemRecording.Name = "imageButtonItemRecording";
            resources.ApplyResources(this.imageButtonItemRecording, "imageButtonItemRecording");
            // 
            // imageButtonItemUsercode
            // 
            this.imageButtonItemUsercode.Image = Images.SourceCode16;
            this.imageButtonItemUsercode.Name = "imageButtonItemUsercode";
            resources.ApplyResources(this.imageButtonItemUsercode, "imageButtonItemUsercode");
            // 
            // imageButtonItemFolder
            // 
            this.imageButtonItemFolder.Image = Images.Repo_NewRooted16;
            this.imageButtonItemFolder.Name = "imageButtonItemFolder";
            resources.ApplyResources(this.imageButtonItemFolder, "imageButtonItemFolder");
            this.imageButtonItemFolder.Click += new System.EventHandler(this.imageButtonItemFolder_Click);
            // 
            // imageButtonItemExisting
            // 
            this.imageButtonItemExisting.Name = "imageButtonItemExisting";
            resources.ApplyResources(this.imageButtonItemExisting, "imageButtonItemExisting");
            // 
            // ModuleGroupsEditor
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = Images.TopAccentBackground4000x40;
            this.Controls.Add(this.imageButtonNew);
            this.Controls.Add(this.tvModuleGroups);
            this.Controls.Add(this.pictureBoxRanorexLogo);
            this.Controls.Add(this.toolStripBar);
            this.Name = "ModuleGroupsEditor";
            this.toolStripBar.ResumeLayout(false);
            this.toolStripBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRanorexLogo)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.contextMenuStripNew.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds menus for one opening. It captures the selection and the read-only flag when
        /// constructed, so a new instance is needed each time. It adds the editor's existing menu
        /// items, together with new separators, to the context menu.
        /// </summary>
        class ContextMenuBuilder
        {
            readonly ModuleGroupsEditor editor;

            private ModuleGroupsEditor Editor
            {
                get { return editor; }
            }

            /// <summary>
            /// The selected node wrapped by NodeTrinity.CreateValidNodeTrinity when the builder is
            /// constructed.
            /// </summary>
            private NodeTrinity SelectedNode { get; set; }

            private bool IsReadOnly { get; set; }

            private ToolStripItemCollection ContextMenuItems
            {
                get { return Editor.contextMenuStrip.Items; }
            }

            /// <summary>
            /// Throws through CheckNotNull when no editor is given; every other member relies on
            /// editor being set.
            /// </summary>
            public ContextMenuBuilder(ModuleGroupsEditor editor)
            {
                editor.CheckNotNull("editor");
                this.editor = editor;
                SelectedNode = NodeTrinity.CreateValidNodeTrinity(this.Editor.TreeView, this.Editor.TreeView.SelectedNode);
                IsReadOnly = Editor.IsReadOnly;
            }

            /// <summary>
            /// Group and folder items get insertion info computed from the node and their sample
            /// entries. The three module items share one info computed for the sample module leaf.
            /// </summary>
            public void CreateNewToolBarMenu()
            {
                var node = NodeTrinity.CreateValidNodeTrinity(this.Editor.TreeView,
                                                              this.Editor.TreeView.SelectedNode);
                InsertionInfoUtil.SetInsertionInfo(this.Editor.imageButtonItemGroup, node, this.Editor.moduleGroup);
                InsertionInfoUtil.SetInsertionInfo(this.Editor.imageButtonItemFolder, node, this.Editor.folderNode);

                var moduleInsertionInfo = InsertionInfoUtil.GetInsertionInfo(node, this.Editor.moduleLeaf, true);
                InsertionInfoUtil.SetInsertionInfo(this.Editor.imageButtonItemRecording, moduleInsertionInfo);

                InsertionInfoUtil.SetInsertionInfo(this.Editor.imageButtonItemUsercode, moduleInsertionInfo);

                InsertionInfoUtil.SetInsertionInfo(this.Editor.imageButtonItemExisting, moduleInsertionInfo);
            }

            /// <summary>
            /// The call order fixes the menu order: Open, Data Binding, Find References, Add,
            /// Expand/Collapse, clipboard items, then Enable/Disable.
            /// </summary>
            public void SetContextMenuAppearance()
            {
                CreateOpenItemEntry();

                AddDataBindingEntry();

                AddFindReferencesEntries();

                CreateAddContextMenuEntries();

                AddExpandCollapse();

                AddClipboardEntries();

                AddEnableDisableEntries();
            }

            /// <summary>
            /// Adds a separator only when the menu is not empty and does not already end in one.
            /// Each caller adds at least one item after it, so the menu never starts, ends or
            /// doubles up on a separator.
            /// </summary>
            private void AddContextMenuSeparator()
            {
                int itemCount = ContextMenuItems.Count;
                if (itemCount > 0 && !(ContextMenuItems[itemCount - 1] is ToolStripSeparator))
                {
                    ContextMenuItems.Add(new ToolStripSeparator());
                }
            }

            private void CreateOpenItemEntry()
            {
                if (SelectedNode.TestSuiteEntry is TestModuleLeaf)
                {
                    ContextMenuItems.Add(Editor.contextMenuItemOpen);
                }
            }

            private void AddDataBindingEntry()
            {
                if (SelectedNode.TestSuiteEntry is ModuleGroupNode)
                {
                    ContextMenuItems.Add(Editor.contextMenuItemDataBinding);
                }
            }

            private void AddFindReferencesEntries()
            {
                if (SelectedNode.TestSuiteEntry is TestModuleLeaf
                    || SelectedNode.TestSuiteEntry is ModuleGroupNode)
                {
                    ContextMenuItems.Add(Editor.contextMenuItemFindReferences);
                }
            }

            /// <summary>
            /// Shown for any selection that is not a module leaf, after a separator.
            /// </summary>
            private void AddExpandCollapse()
            {
                if (!(SelectedNode.TestSuiteEntry is TestModuleLeaf))
                {
                    AddContextMenuSeparator();
                    ContextMenuItems.Add(Editor.contextMenuItemExpand);
                    ContextMenuItems.Add(Editor.contextMenuItemCollapse);
                }
            }

            private void AddEnableDisableEntries()
            {
                // In read-only mode Enable and Disable are never offered. Otherwise each appears
                // only when the selection contains a module in the opposite state.
                if (!IsReadOnly)
                {
                    bool enableVisible = false;
                    bool disableVisible = false;
                    IsEnableDisableVisible(Editor.tvModuleGroups.SelectedNodes, out enableVisible, out disableVisible);

                    if (enableVisible || disableVisible)
                    {
                        AddContextMenuSeparator();
                        if (enableVisible)
                        {
                            ContextMenuItems.Add(Editor.contextMenuItemEnable);
                        }
                        if (disableVisible)
                        {
                            ContextMenuItems.Add(Editor.contextMenuItemDisable);
                        }
                    }
                }
            }

            private void AddClipboardEntries()
            {
                // Relies on the toolbar buttons' Enabled states, so SetToolBarAppearance must have
                // run for the current selection. In read-only mode both conditions fail and the
                // whole clipboard group is left out.
                bool pasteAllowed = !IsReadOnly && Editor.toolStripButtonPaste.Enabled;
                if ((!IsReadOnly && Editor.toolStripButtonDelete.Enabled) || pasteAllowed)
                {
                    AddContextMenuSeparator();

                    if (Editor.toolStripButtonCut.Enabled)
                    {
                        ContextMenuItems.Add(Editor.contextMenuItemCut);
                    }

                    if (Editor.toolStripButtonCopy.Enabled)
                    {
                        ContextMenuItems.Add(Editor.contextMenuItemCopy);
                    }

                    // Once the group is shown, Paste is always listed but disabled when pasting is
                    // not allowed, while Cut, Copy and Delete are only listed when enabled.
                    ContextMenuItems.Add(Editor.contextMenuItemPaste);
                    Editor.contextMenuItemPaste.Enabled = pasteAllowed;

                    if (Editor.toolStripButtonDelete.Enabled)
                    {
                        ContextMenuItems.Add(Editor.contextMenuItemDelete);
                    }

                    // Rename is offered only for a single selected group or folder.
                    if (SelectedNode.TestSuiteEntry is ModuleGroupNode
                        || SelectedNode.TestSuiteEntry is FolderNode)
                    {
                        if (Editor.tvModuleGroups.SelectedNodes.Count == 1)
                        {
                            ContextMenuItems.Add(Editor.contextMenuItemRename);
                        }
                    }
                }
            }

            private void CreateAddContextMenuEntries()
            {
                if (IsReadOnly)
                    return;

                // With a module selected the submenu is labelled as inserting after it; otherwise
                // it is labelled as adding.
                Editor.contextMenuItemAdd.Text = SelectedNode.TestSuiteEntry is TestModuleLeaf
                                                     ? Resources.InsertAfterText
                                                     : Resources.AddText;

                AddContextMenuSeparator();
                ContextMenuItems.Add(Editor.contextMenuItemAdd);
                // The dropdown is cleared and refilled on each opening, putting groups and folders
                // among the new-item entries and existing modules after a fresh separator.
                Editor.contextMenuItemAdd.DropDownItems.Clear();
                Editor.contextMenuItemAdd.DropDownItems.AddRange(
                    new ToolStripItem[]
                        {
                            Editor.contextMenuItemModuleGroup,
                            Editor.contextMenuItemRecordingModule,
                            Editor.contextMenuItemCodeModule,
                            Editor.contextMenuItemFolder,
                            new ToolStripSeparator(),
                            Editor.contextMenuItemExistingModule
                        });


                // The three module items share one insertion info computed from the current tree
                // selection and the sample module leaf. Group and folder below use the selection
                // captured when the builder was constructed.
                var insertionInfo =
                    InsertionInfoUtil.GetInsertionInfo(
                        NodeTrinity.CreateValidNodeTrinity(
                            Editor.TreeView,
                            Editor.TreeView.SelectedNode),
                        Editor.moduleLeaf, true);

                InsertionInfoUtil.SetInsertionInfo(Editor.contextMenuItemRecordingModule, insertionInfo);
                InsertionInfoUtil.SetInsertionInfo(Editor.contextMenuItemCodeModule, insertionInfo);
                InsertionInfoUtil.SetInsertionInfo(Editor.contextMenuItemExistingModule, insertionInfo);

                
                InsertionInfoUtil.SetInsertionInfo(Editor.contextMenuItemModuleGroup, SelectedNode, Editor.moduleGroup);
                InsertionInfoUtil.SetInsertionInfo(Editor.contextMenuItemFolder, SelectedNode, Editor.folderNode);
            }
        }
    }
}
