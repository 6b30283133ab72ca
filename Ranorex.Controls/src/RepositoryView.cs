/*
 * A WinForms control that shows an ElementRepository as a tree in a TreeViewAdv, with a search
 * toolbar and a context menu for highlighting and expanding nodes. Assigning Repository,
 * UpdateContent and UpdateRepository all lead to OnRepositoryChanged, which moves to the UI thread
 * and calls UpdateAll. UpdateAll creates the RepositoryTreeModel on first use, rebuilds its nodes
 * and restores the scroll position. Tree selection changes are turned into SelectionChanged events
 * carrying an RxPath. A double click raises SelectionCommitted. Dispose runs Cleanup after the
 * base disposal, which drops the model, the tree and the repository references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Core.Recorder;
using System.ComponentModel.Design;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
    /// <summary>
    /// A view to show and manipulate a repository structure.
    /// </summary>
    public class RepositoryView : UserControl
    {
        /// <summary>
        /// SelectionChanged event arguments.
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Generally used constructor.
            /// </summary>
            /// <param name="rxPath">The rxpath of the selected node</param>
            public SelectionChangedEventArgs(string rxPath)
            {
                // Null when zero or several nodes are selected, or when the single selected node
                // has no Entry, because tvRepo_SelectionChanged keeps its default arguments in
                // those cases.
                RxPath = rxPath;
            }

            /// <summary>
            /// The RxPath of the selected node.
            /// </summary>
            public String RxPath { get; }
        }

        /// <summary>The event will be triggered whenever the selection changes 
        /// on the actual <see cref="RepositoryView"/>.</summary>
        /// <remarks>
        /// See also <see cref="SelectionCommitted"/>.
        /// </remarks>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;


        /// <summary>The event is triggered whenever the selection in
        /// the <see cref="RepositoryView"/> is committed, e.g. by the user
        /// double clicking a node in the repository tree.<BR />To retrieve
        /// the current selection in the <see cref="RepositoryView"/>, use the
        /// <see cref="GetSelectedEntries"/> method.</summary>
        /// <remarks>
        /// SelectionCommitted is not triggered programmatically, while
        /// <see cref="SelectionChanged"/> is also triggered programmatically.
        /// </remarks>
        public event EventHandler SelectionCommitted;

        /// <summary>The current repository structure is accessible via this property.</summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public ElementRepository Repository
        {
            get
            {
                return repository;
            }
            set
            {
                // Only a different reference triggers a rebuild; assigning the same instance again
                // does nothing, so changes inside an already assigned repository need
                // UpdateContent or UpdateRepository.
                if (value != repository)
                {
                    repository = value;
                    // Passing true makes OnRepositoryChanged run UpdateAll(true), which rebuilds
                    // the tree from the new RootFolder.
                    OnRepositoryChanged(true);
                }
            }
        }

        /// <summary>
        /// The tree view user control.
        /// </summary>
        public TreeViewAdv TvRepo { get { return tvRepo; } }

        /// <summary>
        /// Forces the tree view to update its content.
        /// </summary>
        public void UpdateContent()
        {
            // A full rebuild that reassigns the root folder from Repository and keeps the current
            // scroll position.
            UpdateAll(true);
        }
        
        /// <summary>
        /// Updates the repository from recording.
        /// </summary>
        /// <remarks>
        /// Since <see cref="ElementRepository"/> caches the items for performance reasons, you
        /// should call this method if the repository structure has changed since the initial call
        /// of <see cref="OnRepositoryChanged" />, i.e. the <see cref="RepositoryView" /> is not able
        /// to notice these updates by itself.
        /// </remarks>
        public void UpdateRepository()
        {
            // Regenerates the repository contents from recording data using its PathElementMap and
            // the current configuration, then rebuilds the view.
            RepositoryGenerator.UpdateRepositoryFromRecording(repository, repository.PathElementMap, Configuration.Current);
            OnRepositoryChanged(true);
        }

        /// <summary>
        /// Selects a <see cref="RepositoryEntry"/> item in the repository. The item is made visible by expanding
        /// and scrolling in the repository tree view.
        /// </summary>
        /// <param name="item">The item to be selected.</param>
        /// <param name="appendSelection">Set to <c>true</c> to add the item to the current selection or set to <c>false</c> to make
        /// it the only item in the current selection.
        /// </param>
        /// <remarks>
        /// <para>
        /// SelectRepositoryItem can only select items that are in the repository tree. Items that are not in the
        /// repository tree or are filtered and thus not shown (e.g. because of active item filter) cannot be selected.
        /// </para>
        /// </remarks>
        public void SelectRepositoryItem(RepositoryEntry item, bool appendSelection)
        {
            // A null screenshotName makes FindNodeByTag match only non-image nodes, since their
            // screenshot name stays null.
            SelectRepositoryItem(item, null, appendSelection);
        }
        /// <summary>
        /// Selects a <see cref="RepositoryEntry"/> item in the repository. The item is made visible by expanding
        /// and scrolling in the repository tree view.
        /// </summary>
        /// <param name="item">The item to be selected.</param>
        /// <param name="screenshotName">If item is a image entry and screenshotName is not null, the repository item for the screenshotName
        /// is used instead of the repository items Reference.</param>
        /// <param name="appendSelection">Set to <c>true</c> to add the item to the current selection or set to <c>false</c> to make
        /// it the only item in the current selection.
        /// </param>
        /// <remarks>
        /// <para>
        /// SelectRepositoryItem can only select items that are in the repository tree. Items that are not in the
        /// repository tree or are filtered and thus not shown (e.g. because of active item filter) cannot be selected.
        /// </para>
        /// </remarks>
        public void SelectRepositoryItem(RepositoryEntry item, string screenshotName, bool appendSelection)
        {
            try
            {
                // Detaching the handler suppresses the intermediate events that ClearSelection or
                // the selection assignments would raise, so listeners see exactly one
                // SelectionChanged at the end.
                tvRepo.SelectionChanged -= tvRepo_SelectionChanged;
                if (item == null)
                {
                    tvRepo.ClearSelection();
                }
                else
                {
                    // Searches the model tree, not the view; if nothing matches, the current
                    // selection stays as it was.
                    RanorexTreeNode node = FindNodeByTag(repoTreeModel.Root, item, screenshotName);

                    if (node != null)
                    {
                        // Maps the model node to its view node; this is null when the view does
                        // not show it, e.g. because a filter hides it.
                        var treeNode = tvRepo.FindNodeByTag(node);
                        if (treeNode != null)
                        {
                            tvRepo.ScrollTo(treeNode);
                            tvRepo.EnsureVisible(treeNode);
                            // IsSelected adds the node to the existing selection, while assigning
                            // SelectedNode replaces the whole selection.
                            if (appendSelection)
                            {
                                treeNode.IsSelected = true;
                            }
                            else
                            {
                                tvRepo.SelectedNode = treeNode;
                            }
                        }
                    }
                }

                // Raised even when the item was not found, so SelectionChanged always fires once
                // per call, reporting whatever selection results.
                tvRepo_SelectionChanged(tvRepo, EventArgs.Empty);
            }
            finally
            {
              // In finally so an exception during selection cannot leave the tree without its
              // selection handler.
              tvRepo.SelectionChanged += tvRepo_SelectionChanged;
            }
        }

        /// <summary>
        /// Returns all selected <see cref="RepositoryEntry"/> items.
        /// </summary>
        /// <returns>All selected items; an empty list if no item is selected.</returns>
        public List<RepositoryEntry> GetSelectedEntries()
        {
            List<RepositoryEntry> retSelection = new List<RepositoryEntry>();
            foreach (TreeNodeAdv n in tvRepo.SelectedNodes)
            {
                // Every view node's Tag is expected to be a RepoTreeNode; nodes whose Entry is
                // null are skipped and do not appear in the result.
                var tag = (RepoTreeNode)n.Tag;
                if (tag?.Entry != null)
                {
                    retSelection.Add(tag.Entry);
                }
            }

            return retSelection;
        }

        /// <summary>
        /// Null until the first OnTreeModelUpdate call and set back to null by Cleanup.
        /// </summary>
        protected RepositoryTreeModel repoTreeModel;
        /// <summary>
        /// Starts as an empty repository so the first update has a RootFolder to show before a
        /// caller assigns one.
        /// </summary>
        ElementRepository repository = new ElementRepository("Empty");
        /// <summary>
        /// Owns the toolbar search controls and the tree-text drawing used to mark matches.
        /// </summary>
        private readonly RepositorySearchHelper search;
        private readonly RepositoryHighlightHelper highlight;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RepositoryView()
        {
            // Must run first, because the helpers created below receive the controls it builds.
            InitializeComponent();

            // The model field has not been created yet at this point; OnTreeModelUpdate creates it
            // and assigns it to the tree on the first update.
            tvRepo.Model = repoTreeModel;

            // Every node label is drawn through the search helper so it can mark matches.
            nodeTextBoxLabel.DrawText += nodeTextBoxLabel_DrawText;
            
            search = new RepositorySearchHelper(toolStripTextBoxSearch, toolStripButtonCloseSearch, 
                toolStripButtonSearchNext, toolStripButtonSearchPrev, toolStripButtonFilter, searchNameToolStripMenuItem, searchNamePathToolStripMenuItem,
                searchAllToolStripMenuItem, tvRepo);

            // A search change only refreshes the existing model (UpdateAll(false)) and does not
            // reassign the root folder.
            search.SearchUpdated += search_SearchUpdated;

            highlight = new RepositoryHighlightHelper(this);
            
            // Replaces the designer's black drag-drop mark with the themed foreground colour.
            tvRepo.DragDropMarkColor = WinFormsThemeManager.Get(ThemeColors.ControlForeground).Color;
        }

        /// <summary>
        /// Triggered to clean up after disposing.
        /// </summary>
        protected virtual void Cleanup()
        {
            // The null checks let Cleanup run even when these fields are already null, e.g. on a
            // second call.
            if (nodeTextBoxLabel != null)
            {
                nodeTextBoxLabel.DrawText -= nodeTextBoxLabel_DrawText;
            }
            nodeTextBoxLabel = null;
            nodeIcon1 = null;
            treeColumn1 = null;
            if (tvRepo != null)
            {
                // Detaches the model from the tree before the references are dropped.
                tvRepo.Model = null;
            }
            tvRepo = null;
            repoTreeModel = null;
            repository = null;           
        }

        /// <summary>
        /// Lazy initializes the treeModel if it is not present.
        /// </summary>
        protected virtual void OnTreeModelUpdate()
        {
            // The model is created only once; later rebuilds reuse it and only replace its
            // RootFolder in UpdateAll.
            if (repoTreeModel == null)
            {
                repoTreeModel = new RepositoryTreeModel(repository.RootFolder);
                tvRepo.Model = repoTreeModel;
                repoTreeModel.IsNoneItemVisible = true;
            }
        }
        
        /// <summary>
        /// Updates the view according to given repository.
        /// </summary>
        /// <param name="doUpdate">If true, the update of the nodes is requested.</param>
        protected void OnRepositoryChanged(bool doUpdate)
        {
            //invoke function if needed
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has run this same method with the same
                // argument; on the UI thread InvokeRequired is false and the code below runs
                // directly.
                this.Invoke(new OnRepositoryChangedInvoker(OnRepositoryChanged), doUpdate);
                return;
            }

            // With false, nothing happens after the thread check.
            if (doUpdate)
            {
                //update tree model and view
                UpdateAll(true);
            }
        }

        /// <summary>
        /// Signature used to marshal OnRepositoryChanged onto the UI thread.
        /// </summary>
        private delegate void OnRepositoryChangedInvoker(bool doUpdate);

        /// <summary>
        /// Lets the search handle its shortcut keys before the default key processing.
        /// </summary>
        /// <param name="msg">The window message to process.</param>
        /// <param name="keyData">The keys to process.</param>
        /// <returns><c>true</c> if the key was processed; otherwise, <c>false</c>.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Short-circuits: when the search helper handles the key, base processing is skipped.
            return search.ProcessCmdKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose Tag is item and whose
        /// screenshot name equals screenshotName. Non-image nodes have a null name, so they match
        /// only when screenshotName is null, and an image node matches only with the same name.
        /// Returns null when nothing matches.
        /// </summary>
        private static RanorexTreeNode FindNodeByTag(RanorexTreeNode parent, RepositoryEntry item, string screenshotName)
        {
            foreach (RanorexTreeNode node in parent.Nodes)
            {
                string treeNodeScreenshotName = null; 
                RepositoryEntry entry = node.Tag as RepositoryEntry;
                RepoImageNode imageNode = node as RepoImageNode;
                if (imageNode != null)
                {
                    treeNodeScreenshotName = imageNode.ScreenshotName;
                }
                if (entry == item && treeNodeScreenshotName == screenshotName)
                {
                    return node;
                }
                // Children are searched only after the node itself fails to match, so a match
                // higher in the tree wins.
                var result = FindNodeByTag(node, item, screenshotName);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
       

        void search_SearchUpdated(object sender, EventArgs e)
        {
            UpdateAll(false);
        }

        /// <summary>
        /// With rebuild true, the root folder is taken from Repository again and the scroll
        /// position is kept. With false, the existing nodes are only refreshed, and only if the
        /// model has a root.
        /// </summary>
        void UpdateAll(bool rebuild)
        {
            OnTreeModelUpdate();
            if (rebuild)
            {
                
                // Captured before FullUpdate, which can reset the scroll position.
                var scrollPosition = tvRepo.ScrollPosition;

                repoTreeModel.RootFolder = Repository.RootFolder;
                ((RepoTreeNode)repoTreeModel.Root).UpdateModel();
                tvRepo.FullUpdate();

                try
                {
                    tvRepo.ScrollPosition = scrollPosition;
                }
                catch
                {
                    //Necessary: otherwise errors are thrown when reopening tab
                }                
            }
            else if (repoTreeModel.Root != null)
            {
                ((RepoTreeNode)repoTreeModel.Root).UpdateModel();
                // Redraws the tree after the model refresh so search-driven changes become
                // visible.
                tvRepo.FullUpdate();
            }
            
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Uses the node under the mouse cursor, which may differ from the selected node.
            TreeNodeAdv node = tvRepo.GetNodeAt(tvRepo.PointToClient(Mouse.Position));
            RanorexTreeNode rxNode = node?.Tag as RanorexTreeNode;

            if (node != null && node.CanExpand)
            {
                // Stores the node for expandAllToolStripMenuItem_Click to expand later.
                expandAllToolStripMenuItem.Tag = node;
                expandAllToolStripMenuItem.Visible = true;
            } 
            else
            {
                expandAllToolStripMenuItem.Visible = false;
            }

            if (rxNode != null)
            {
                //save for later use!
                contextMenuStrip.Tag = rxNode.Tag;
                // Highlight is offered only for a single selected node that is not an image node
                // and is either not a folder or a rooted folder. For example, with two nodes
                // selected it is hidden.
                highlightElementToolStripMenuItem.Visible = !(rxNode is RepoImageNode) && tvRepo.SelectedNodes.Count == 1 && (!(rxNode.Tag is RepositoryFolder) || ((RepositoryFolder)rxNode.Tag).IsRooted);
            }
            else
            {
                //cancel because of other node types
                e.Cancel = true;
            }

            // Cancels when no visible item is left. For example, a non-expandable image node hides
            // both Expand All and Highlight, so the menu does not open.
            if (!ControlsUtil.HasClickableItems(contextMenuStrip))
            {
                e.Cancel = true;
            }

            // The theme is applied on every opening, after visibility has been decided.
            WinFormsThemeManager.Apply(contextMenuStrip);
        }

        private void tvRepo_Collapsing(object sender, TreeViewAdvEventArgs e)
        {
            // On collapse, app folders keep their own icon, rooted folders get the closed rooted
            // icon, and other folders get the plain folder icon.
            RanorexTreeNode node = e.Node.Tag as RanorexTreeNode;
            if (node!=null)
            {
                RepositoryFolder folder = node.Tag as RepositoryFolder;
                if (folder != null)
                {
                    RepositoryAppFolder appFolder = folder as RepositoryAppFolder;
                    if (appFolder != null)
                    {
                        node.Image = appFolder.FolderIcon;
                    }
                    else if (folder.IsRooted)
                    {
                        node.Image = Images.Repo_RootedFolderClosed16;
                    }
                    else
                    {
                        node.Image = Images.Repo_SimpleFolder16;
                    }
                }
            }
        }

        private void tvRepo_Expanding(object sender, TreeViewAdvEventArgs e)
        {
            // Mirrors tvRepo_Collapsing with the open-folder icons; non-folder nodes keep their
            // image.
            RanorexTreeNode node = e.Node.Tag as RanorexTreeNode;
            if (node != null)
            {
                RepositoryFolder folder = node.Tag as RepositoryFolder;
                if (folder != null)
                {
                    RepositoryAppFolder appFolder = folder as RepositoryAppFolder;
                    if (appFolder != null)
                    {
                        // Keep the AppFolder icon
                        node.Image = appFolder.FolderIcon;
                    } 
                    else if (folder.IsRooted)
                    {
                        node.Image = Images.Repo_RootedFolderOpen16;
                    }
                    else
                    {
                        node.Image = Images.Repo_SimpleFolderOpen16;
                    }

                }
            }
        }

        /// <summary>
        /// Propagates the selection changed event with additional information further.
        /// </summary>
        private void tvRepo_SelectionChanged(object sender, EventArgs e)
        {
            // Default arguments with a null RxPath, used for zero or multiple selections and for
            // nodes without an Entry.
            var eventArgs = new SelectionChangedEventArgs(null);

            RepoTreeNode node = null;

            if (tvRepo.SelectedNodes.Count == 1)
            {
                // Assumes the selected view node's Tag is a RepoTreeNode; a different type would
                // throw InvalidCastException.
                node = (RepoTreeNode)tvRepo.SelectedNode.Tag;
                tvRepo.EnsureVisible(tvRepo.SelectedNode);
                
                // Any active highlight is hidden whenever exactly one node becomes selected.
                highlight.HideHighlighter();

                if (node.Entry != null)
                {
                    var folder = node.Entry as RepositoryFolder;
                    // Folders report their EffectiveBasePath and other entries their AbsolutePath;
                    // the interpolation turns a null path into an empty string.
                    eventArgs = new SelectionChangedEventArgs($"{(folder != null ? folder.EffectiveBasePath : node.Entry.AbsolutePath)}");
                }
            }

            OnSelectionChanged(eventArgs);
        }

        private void OnSelectionChanged(SelectionChangedEventArgs eventArgs)
        {
            // Without subscribers nothing is raised.
            SelectionChanged?.Invoke(this, eventArgs);
        }

        private void tvRepo_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            // Commits the current SelectedNode, not necessarily the node that was double-clicked,
            // and does nothing when no one listens.
            if (SelectionCommitted != null && tvRepo.SelectedNode != null)
            {
                // Commits when the node's Tag is a RepositoryEntry or null; nodes with any other
                // Tag type do not raise the event.
                if (((tvRepo.SelectedNode.Tag as RepoTreeNode).Tag as RepositoryEntry) != null
                    || (tvRepo.SelectedNode.Tag as RepoTreeNode).Tag == null)
                {
                    SelectionCommitted(this, EventArgs.Empty);
                }
            }
        }
        

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The node was captured when the context menu opened; if it is null, the click does
            // nothing.
            var treeNode = expandAllToolStripMenuItem.Tag as TreeNodeAdv;
            treeNode?.ExpandAll();
        }

        private void nodeTextBoxLabel_DrawText(object sender, DrawEventArgs e)
        {
            // Lets the search helper draw node text so it can mark matches.
            search.OnDrawNodeText(e);
        }

        private void highlightElementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tvRepo.SelectedNode != null)
            {
                var node = (RepoTreeNode)tvRepo.SelectedNode.Tag;
                // Repaints the tree before highlighting the selected node's entry.
                tvRepo.Invalidate();

                highlight.OnSetHighlightOnNodeElement(node.Entry, true);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only when called from Dispose(), not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Runs after the base disposal for both values of disposing and clears the references
            // that Cleanup handles.
            Cleanup();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Protected so derived views can reach the tree; Cleanup sets it to null, so it must not
        /// be used after disposal.
        /// </summary>
        protected Aga.Controls.Tree.TreeViewAdv tvRepo;
        protected System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBoxLabel;
        private Aga.Controls.Tree.NodeControls.NodeIcon nodeIcon1;
        protected Aga.Controls.Tree.TreeColumn treeColumn1;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ToolStripMenuItem highlightElementToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripItemSearchOptions;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxSearch;
        private System.Windows.Forms.ToolStripMenuItem searchNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchNamePathToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonCloseSearch;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearchPrev;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearchNext;
        /// <summary>
        /// Toggles with CheckOnClick and is handed to the search helper, which reacts to its state.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolStripButtonFilter;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryView));
            this.treeColumn1 = new Aga.Controls.Tree.TreeColumn();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.highlightElementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripItemSearchOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.searchNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchNamePathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBoxSearch = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearchPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearchNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCloseSearch = new System.Windows.Forms.ToolStripButton();
            this.tvRepo = new Aga.Controls.Tree.TreeViewAdv();
            this.nodeIcon1 = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeTextBoxLabel = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.contextMenuStrip.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeColumn1
            // 
            resources.ApplyResources(this.treeColumn1, "treeColumn1");
            this.treeColumn1.MinColumnWidth = 100;
            this.treeColumn1.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.highlightElementToolStripMenuItem,
            this.expandAllToolStripMenuItem});
            this.contextMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // highlightElementToolStripMenuItem
            // 
            this.highlightElementToolStripMenuItem.Image = global::Ranorex.Controls.Images.Spy_Highlight16;
            this.highlightElementToolStripMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.highlightElementToolStripMenuItem.Name = "highlightElementToolStripMenuItem";
            this.highlightElementToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.highlightElementToolStripMenuItem, "highlightElementToolStripMenuItem");
            this.highlightElementToolStripMenuItem.Click += new System.EventHandler(this.highlightElementToolStripMenuItem_Click);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            resources.ApplyResources(this.expandAllToolStripMenuItem, "expandAllToolStripMenuItem");
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder_closed.png");
            this.imageList.Images.SetKeyName(1, "folder_open.png");
            this.imageList.Images.SetKeyName(2, "Element.png");
            this.imageList.Images.SetKeyName(3, "folder_repo.png");
            this.imageList.Images.SetKeyName(4, "folder_open_rooted.png");
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripItemSearchOptions,
            this.toolStripTextBoxSearch,
            this.toolStripButtonFilter,
            this.toolStripButtonSearchPrev,
            this.toolStripButtonSearchNext,
            this.toolStripButtonCloseSearch});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripItemSearchOptions
            // 
            this.toolStripItemSearchOptions.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.toolStripItemSearchOptions, "toolStripItemSearchOptions");
            this.toolStripItemSearchOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripItemSearchOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchNameToolStripMenuItem,
            this.searchNamePathToolStripMenuItem,
            this.searchAllToolStripMenuItem});
            this.toolStripItemSearchOptions.Image = global::Ranorex.Controls.Images.IconSearch16;
            this.toolStripItemSearchOptions.Name = "toolStripItemSearchOptions";
            this.toolStripItemSearchOptions.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // searchNameToolStripMenuItem
            // 
            this.searchNameToolStripMenuItem.Checked = true;
            this.searchNameToolStripMenuItem.CheckOnClick = true;
            this.searchNameToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.searchNameToolStripMenuItem.Name = "searchNameToolStripMenuItem";
            resources.ApplyResources(this.searchNameToolStripMenuItem, "searchNameToolStripMenuItem");
            // 
            // searchNamePathToolStripMenuItem
            // 
            this.searchNamePathToolStripMenuItem.CheckOnClick = true;
            this.searchNamePathToolStripMenuItem.Name = "searchNamePathToolStripMenuItem";
            resources.ApplyResources(this.searchNamePathToolStripMenuItem, "searchNamePathToolStripMenuItem");
            // 
            // searchAllToolStripMenuItem
            // 
            this.searchAllToolStripMenuItem.CheckOnClick = true;
            this.searchAllToolStripMenuItem.Name = "searchAllToolStripMenuItem";
            resources.ApplyResources(this.searchAllToolStripMenuItem, "searchAllToolStripMenuItem");
            // 
            // toolStripTextBoxSearch
            // 
            this.toolStripTextBoxSearch.AcceptsReturn = true;
            this.toolStripTextBoxSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripTextBoxSearch.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.toolStripTextBoxSearch.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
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
            resources.ApplyResources(this.toolStripButtonFilter, "toolStripButtonFilter");
            this.toolStripButtonFilter.Name = "toolStripButtonFilter";
            // 
            // toolStripButtonSearchPrev
            // 
            this.toolStripButtonSearchPrev.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSearchPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearchPrev.Image = global::Ranorex.Controls.Images.Recorder_MoveUp16;
            resources.ApplyResources(this.toolStripButtonSearchPrev, "toolStripButtonSearchPrev");
            this.toolStripButtonSearchPrev.Name = "toolStripButtonSearchPrev";
            this.toolStripButtonSearchPrev.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // toolStripButtonSearchNext
            // 
            this.toolStripButtonSearchNext.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSearchNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearchNext.Image = global::Ranorex.Controls.Images.Recorder_MoveDown16;
            resources.ApplyResources(this.toolStripButtonSearchNext, "toolStripButtonSearchNext");
            this.toolStripButtonSearchNext.Name = "toolStripButtonSearchNext";
            this.toolStripButtonSearchNext.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // toolStripButtonCloseSearch
            // 
            this.toolStripButtonCloseSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonCloseSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCloseSearch.Image = global::Ranorex.Controls.Images.IconDelete16;
            resources.ApplyResources(this.toolStripButtonCloseSearch, "toolStripButtonCloseSearch");
            this.toolStripButtonCloseSearch.Name = "toolStripButtonCloseSearch";
            this.toolStripButtonCloseSearch.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // tvRepo
            // 
            this.tvRepo.AllowDrop = true;
            this.tvRepo.AutoRowHeight = true;
            this.tvRepo.BackColor = System.Drawing.SystemColors.Window;
            this.tvRepo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvRepo.Columns.Add(this.treeColumn1);
            this.tvRepo.ContextMenuStrip = this.contextMenuStrip;
            this.tvRepo.DefaultToolTipProvider = null;
            this.tvRepo.DisplayDraggingNodes = true;
            resources.ApplyResources(this.tvRepo, "tvRepo");
            this.tvRepo.DragDropMarkColor = System.Drawing.Color.Black;
            this.tvRepo.FirstVisibleRow = 0;
            this.tvRepo.GridLineStyle = ((Aga.Controls.Tree.GridLineStyle)((Aga.Controls.Tree.GridLineStyle.Horizontal | Aga.Controls.Tree.GridLineStyle.Vertical)));
            this.tvRepo.InactiveSelection = false;
            this.tvRepo.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
            this.tvRepo.Model = null;
            this.tvRepo.Name = "tvRepo";
            this.tvRepo.NodeControls.Add(this.nodeIcon1);
            this.tvRepo.NodeControls.Add(this.nodeTextBoxLabel);
            this.tvRepo.RowHeight = 20;
            this.tvRepo.ScrollPosition = new System.Drawing.Point(0, 0);
            this.tvRepo.SelectedNode = null;
            this.tvRepo.SelectionStart = null;
            this.tvRepo.ShowNodeToolTips = true;
            this.tvRepo.NodeMouseDoubleClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.tvRepo_NodeMouseDoubleClick);
            this.tvRepo.SelectionChanged += new System.EventHandler(this.tvRepo_SelectionChanged);
            this.tvRepo.Collapsing += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this.tvRepo_Collapsing);
            this.tvRepo.Expanding += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this.tvRepo_Expanding);
            // 
            // nodeIcon1
            // 
            this.nodeIcon1.DataPropertyName = "Image";
            this.nodeIcon1.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nodeIcon1.LeftMargin = 1;
            this.nodeIcon1.ParentColumn = this.treeColumn1;
            this.nodeIcon1.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
            // 
            // nodeTextBoxLabel
            // 
            this.nodeTextBoxLabel.DataPropertyName = "Text";
            this.nodeTextBoxLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nodeTextBoxLabel.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nodeTextBoxLabel.IncrementalSearchEnabled = true;
            this.nodeTextBoxLabel.LeftMargin = 3;
            this.nodeTextBoxLabel.ParentColumn = this.treeColumn1;
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tvRepo);
            this.splitContainer.Panel2Collapsed = true;
            // 
            // RepositoryView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip1);
            this.Name = "RepositoryView";
            this.contextMenuStrip.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
