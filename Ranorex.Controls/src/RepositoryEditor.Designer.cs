namespace Ranorex.Controls
{
    using TabPage = System.Windows.Forms.TabPage;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Aga.Controls.Tree;
    using Aga.Controls.Tree.NodeControls;
    using Ranorex.Controls.Infrastructure;
    using Ranorex.Core;

    public partial class RepositoryEditor : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryEditor));
            this.treeColumn1 = new Aga.Controls.Tree.TreeColumn();
            this.treeColumn2 = new Aga.Controls.Tree.TreeColumn();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highlightElementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optimizeFolderPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemUpdateScreenshot = new System.Windows.Forms.ToolStripMenuItem();
            this.addScreenshotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveScreenshotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemConvertToFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemGroupFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPathEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAdds = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemAdds = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddAppFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddRootedFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddSimpleFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorFindReferences = new System.Windows.Forms.ToolStripSeparator();
            this.findTestModuleReferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findReferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findUserCodeReferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findAllReferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorCopyPaste = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorProps = new System.Windows.Forms.ToolStripSeparator();
            this.showPropertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonAddItem = new System.Windows.Forms.ToolStripDropDownButton();
            this.contextMenuStripNew = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddAppFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddRootedFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddSimpleFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAddItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonTrack = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorAdd = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonLoad = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorLoadSave = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCut = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUndo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonHighlight = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorRepoSelect = new System.Windows.Forms.ToolStripSeparator();
            this.repoSelectionDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.repoSelectionSeparatorOpen = new System.Windows.Forms.ToolStripSeparator();
            this.repoSelectionOpenFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.repoSelectionEmbedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.repoSelectionSeparatorNew = new System.Windows.Forms.ToolStripSeparator();
            this.repoSelectionNewRepoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSplitButtonGenCode = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItemGenCSharp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemGenVB = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.viewCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripItemSearchOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.searchNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchNamePathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBoxSearch = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearchNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearchPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCloseSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonVars = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCleanUp = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButtonColSelect = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItemShowPathCol = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemShowCommentCol = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemShowScreenshots = new System.Windows.Forms.ToolStripMenuItem();
            this.tvRepo = new Aga.Controls.Tree.TreeViewAdv();
            this.treeColumn3 = new Aga.Controls.Tree.TreeColumn();
            this.nodeIconError = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeIcon1 = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeTextBoxLabel = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeIconEditInSpy = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.nodeTextBoxPath = new NodeRxPathEditor();
            this.nodeTextBoxComment = new NodeTextEditorAdv();
            this.itemProps = new System.Windows.Forms.PropertyGrid();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tabControlRepo = new System.Windows.Forms.CustomTabControl();
            this.tabPageProps = new System.Windows.Forms.TabPage();
            this.tabPageScreenshot = new System.Windows.Forms.TabPage();
            this.contextMenuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.contextMenuStripNew.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.tabControlRepo.SuspendLayout();
            this.tabPageProps.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeColumn1
            // 
            resources.ApplyResources(this.treeColumn1, "treeColumn1");
            this.treeColumn1.MinColumnWidth = 100;
            this.treeColumn1.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // treeColumn2
            // 
            resources.ApplyResources(this.treeColumn2, "treeColumn2");
            this.treeColumn2.MinColumnWidth = 100;
            this.treeColumn2.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearErrorToolStripMenuItem,
            this.highlightElementToolStripMenuItem,
            this.optimizeFolderPathToolStripMenuItem,
            this.toolStripMenuItemUpdateScreenshot,
            this.addScreenshotToolStripMenuItem,
            this.saveScreenshotToolStripMenuItem,
            this.toolStripMenuItemConvertToFolder,
            this.toolStripMenuItemGroupFolder,
            this.expandAllToolStripMenuItem,
            this.collapseAllToolStripMenuItem,
            this.toolStripMenuItemPathEditor,
            this.toolStripSeparatorAdds,
            this.menuItemAdds,
            this.toolStripSeparatorFindReferences,
            this.findTestModuleReferencesMenuItem,
            this.findReferencesMenuItem,
            this.toolStripSeparatorCopyPaste,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.toolStripSeparatorProps,
            this.showPropertiesMenuItem});
            this.contextMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // clearErrorToolStripMenuItem
            // 
            this.clearErrorToolStripMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.clearErrorToolStripMenuItem.Name = "clearErrorToolStripMenuItem";
            this.clearErrorToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.clearErrorToolStripMenuItem, "clearErrorToolStripMenuItem");
            this.clearErrorToolStripMenuItem.Click += new System.EventHandler(this.clearErrorToolStripMenuItem_Click);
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
            // optimizeFolderPathToolStripMenuItem
            // 
            this.optimizeFolderPathToolStripMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.optimizeFolderPathToolStripMenuItem.Name = "optimizeFolderPathToolStripMenuItem";
            this.optimizeFolderPathToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.optimizeFolderPathToolStripMenuItem, "optimizeFolderPathToolStripMenuItem");
            this.optimizeFolderPathToolStripMenuItem.Click += new System.EventHandler(this.optimizeFolderPathToolStripMenuItem_Click);
            // 
            // toolStripMenuItemUpdateScreenshot
            // 
            this.toolStripMenuItemUpdateScreenshot.Image = global::Ranorex.Controls.Images.Repo_UpdateScreenshot16;
            this.toolStripMenuItemUpdateScreenshot.Name = "toolStripMenuItemUpdateScreenshot";
            resources.ApplyResources(this.toolStripMenuItemUpdateScreenshot, "toolStripMenuItemUpdateScreenshot");
            this.toolStripMenuItemUpdateScreenshot.Click += new System.EventHandler(this.itemImageBox_RequestUpdateImage);
            // 
            // addScreenshotToolStripMenuItem
            // 
            this.addScreenshotToolStripMenuItem.Image = global::Ranorex.Controls.Images.Recorder_AddScreenshot16;
            this.addScreenshotToolStripMenuItem.Name = "addScreenshotToolStripMenuItem";
            resources.ApplyResources(this.addScreenshotToolStripMenuItem, "addScreenshotToolStripMenuItem");
            this.addScreenshotToolStripMenuItem.Click += new System.EventHandler(this.addScreenshotToolStripMenuItem_Click);
            // 
            // saveScreenshotToolStripMenuItem
            // 
            this.saveScreenshotToolStripMenuItem.Image = global::Ranorex.Controls.Images.Spy_SaveSnapshot16;
            this.saveScreenshotToolStripMenuItem.Name = "saveScreenshotToolStripMenuItem";
            resources.ApplyResources(this.saveScreenshotToolStripMenuItem, "saveScreenshotToolStripMenuItem");
            this.saveScreenshotToolStripMenuItem.Click += new System.EventHandler(this.saveScreenshotToolStripMenuItem_Click);
            // 
            // toolStripMenuItemConvertToFolder
            // 
            this.toolStripMenuItemConvertToFolder.Image = global::Ranorex.Controls.Images.Repo_NewRooted16;
            this.toolStripMenuItemConvertToFolder.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripMenuItemConvertToFolder.Name = "toolStripMenuItemConvertToFolder";
            this.toolStripMenuItemConvertToFolder.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.toolStripMenuItemConvertToFolder, "toolStripMenuItemConvertToFolder");
            this.toolStripMenuItemConvertToFolder.Click += new System.EventHandler(this.toolStripMenuItemConvertToFolder_Click);
            // 
            // toolStripMenuItemGroupFolder
            // 
            this.toolStripMenuItemGroupFolder.Image = global::Ranorex.Controls.Images.Repo_NewRooted16;
            this.toolStripMenuItemGroupFolder.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripMenuItemGroupFolder.Name = "toolStripMenuItemGroupFolder";
            this.toolStripMenuItemGroupFolder.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.toolStripMenuItemGroupFolder, "toolStripMenuItemGroupFolder");
            this.toolStripMenuItemGroupFolder.Click += new System.EventHandler(this.toolStripMenuItemGroupFolder_Click);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            resources.ApplyResources(this.expandAllToolStripMenuItem, "expandAllToolStripMenuItem");
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            resources.ApplyResources(this.collapseAllToolStripMenuItem, "collapseAllToolStripMenuItem");
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItemPathEditor
            // 
            this.toolStripMenuItemPathEditor.Image = global::Ranorex.Controls.Images.Spy_Icon16;
            resources.ApplyResources(this.toolStripMenuItemPathEditor, "toolStripMenuItemPathEditor");
            this.toolStripMenuItemPathEditor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripMenuItemPathEditor.Name = "toolStripMenuItemPathEditor";
            this.toolStripMenuItemPathEditor.Click += new System.EventHandler(this.toolStripMenuItemPathEditor_Click);
            // 
            // toolStripSeparatorAdds
            // 
            this.toolStripSeparatorAdds.Name = "toolStripSeparatorAdds";
            resources.ApplyResources(this.toolStripSeparatorAdds, "toolStripSeparatorAdds");
            // 
            // menuItemAdds
            // 
            this.menuItemAdds.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAddAppFolder,
            this.menuItemAddRootedFolder,
            this.menuItemAddSimpleFolder,
            this.menuItemAddItem});
            this.menuItemAdds.Image = global::Ranorex.Controls.Images.TestSuite_AddRun16;
            this.menuItemAdds.Name = "menuItemAdds";
            resources.ApplyResources(this.menuItemAdds, "menuItemAdds");
            // 
            // menuItemAddAppFolder
            // 
            this.menuItemAddAppFolder.Image = global::Ranorex.Controls.Images.Recorder_NewApplication16;
            this.menuItemAddAppFolder.Name = "menuItemAddAppFolder";
            resources.ApplyResources(this.menuItemAddAppFolder, "menuItemAddAppFolder");
            this.menuItemAddAppFolder.Click += new System.EventHandler(this.menuItemAddAppFolder_Click);
            // 
            // menuItemAddRootedFolder
            // 
            this.menuItemAddRootedFolder.Image = global::Ranorex.Controls.Images.Repo_NewRooted16;
            this.menuItemAddRootedFolder.Name = "menuItemAddRootedFolder";
            resources.ApplyResources(this.menuItemAddRootedFolder, "menuItemAddRootedFolder");
            this.menuItemAddRootedFolder.Click += new System.EventHandler(this.menuItemAddRootedFolder_Click);
            // 
            // menuItemAddSimpleFolder
            // 
            this.menuItemAddSimpleFolder.Image = global::Ranorex.Controls.Images.Repo_New16;
            this.menuItemAddSimpleFolder.Name = "menuItemAddSimpleFolder";
            resources.ApplyResources(this.menuItemAddSimpleFolder, "menuItemAddSimpleFolder");
            this.menuItemAddSimpleFolder.Click += new System.EventHandler(this.menuItemAddSimpleFolder_Click);
            // 
            // menuItemAddItem
            // 
            this.menuItemAddItem.Image = global::Ranorex.Controls.Images.Repo_NewItem16;
            this.menuItemAddItem.Name = "menuItemAddItem";
            resources.ApplyResources(this.menuItemAddItem, "menuItemAddItem");
            this.menuItemAddItem.Click += new System.EventHandler(this.menuItemAddItem_Click);
            // 
            // toolStripSeparatorFindReferences
            // 
            this.toolStripSeparatorFindReferences.Name = "toolStripSeparatorFindReferences";
            resources.ApplyResources(this.toolStripSeparatorFindReferences, "toolStripSeparatorFindReferences");
            // 
            // findTestModuleReferencesMenuItem
            // 
            this.findTestModuleReferencesMenuItem.Name = "findTestModuleReferencesMenuItem";
            resources.ApplyResources(this.findTestModuleReferencesMenuItem, "findTestModuleReferencesMenuItem");
            // 
            // findReferencesMenuItem
            // 
            this.findReferencesMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findUserCodeReferencesMenuItem,
            this.findAllReferencesMenuItem});
            this.findReferencesMenuItem.Name = "findReferencesMenuItem";
            resources.ApplyResources(this.findReferencesMenuItem, "findReferencesMenuItem");
            // 
            // findUserCodeReferencesMenuItem
            // 
            this.findUserCodeReferencesMenuItem.Name = "findUserCodeReferencesMenuItem";
            resources.ApplyResources(this.findUserCodeReferencesMenuItem, "findUserCodeReferencesMenuItem");
            // 
            // findAllReferencesMenuItem
            // 
            this.findAllReferencesMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.findAllReferencesMenuItem.Name = "findAllReferencesMenuItem";
            this.findAllReferencesMenuItem.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.findAllReferencesMenuItem, "findAllReferencesMenuItem");
            // 
            // toolStripSeparatorCopyPaste
            // 
            this.toolStripSeparatorCopyPaste.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripSeparatorCopyPaste.Name = "toolStripSeparatorCopyPaste";
            resources.ApplyResources(this.toolStripSeparatorCopyPaste, "toolStripSeparatorCopyPaste");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = global::Ranorex.Controls.Images.IconCut16;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Ranorex.Controls.Images.IconCopy16;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Ranorex.Controls.Images.IconPaste16;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::Ranorex.Controls.Images.IconDelete16;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // toolStripSeparatorProps
            // 
            this.toolStripSeparatorProps.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripSeparatorProps.Name = "toolStripSeparatorProps";
            resources.ApplyResources(this.toolStripSeparatorProps, "toolStripSeparatorProps");
            // 
            // showPropertiesMenuItem
            // 
            this.showPropertiesMenuItem.Image = global::Ranorex.Controls.Images.Properties16;
            this.showPropertiesMenuItem.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.showPropertiesMenuItem.Name = "showPropertiesMenuItem";
            this.showPropertiesMenuItem.Padding = new System.Windows.Forms.Padding(0);
            resources.ApplyResources(this.showPropertiesMenuItem, "showPropertiesMenuItem");
            this.showPropertiesMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.Color.FromArgb(((int)(byte)(240)), ((int)(byte)(240)), ((int)(byte)(240)));
            this.toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonAddItem,
            this.toolStripButtonTrack,
            this.toolStripSeparatorAdd,
            this.toolStripButtonLoad,
            this.toolStripButtonSave,
            this.toolStripButtonSaveAs,
            this.toolStripSeparatorLoadSave,
            this.toolStripButtonCut,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonDel,
            this.toolStripSeparator9,
            this.toolStripButtonUndo,
            this.toolStripButtonRedo,
            this.toolStripSeparator1,
            this.toolStripButtonHighlight,
            this.toolStripSeparatorRepoSelect,
            this.repoSelectionDropDown,
            this.toolStripSplitButtonGenCode,
            this.toolStripButtonProperties,
            this.toolStripSeparator2,
            this.toolStripItemSearchOptions,
            this.toolStripTextBoxSearch,
            this.toolStripButtonFilter,
            this.toolStripButtonSearchNext,
            this.toolStripButtonSearchPrev,
            this.toolStripButtonCloseSearch,
            this.toolStripButtonVars,
            this.toolStripButtonCleanUp,
            this.toolStripDropDownButtonColSelect});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
            // 
            // toolStripDropDownButtonAddItem
            // 
            this.toolStripDropDownButtonAddItem.DropDown = this.contextMenuStripNew;
            this.toolStripDropDownButtonAddItem.Image = global::Ranorex.Controls.Images.TestSuite_AddRun16;
            this.toolStripDropDownButtonAddItem.Name = "toolStripDropDownButtonAddItem";
            resources.ApplyResources(this.toolStripDropDownButtonAddItem, "toolStripDropDownButtonAddItem");
            this.toolStripDropDownButtonAddItem.Click += new System.EventHandler(this.toolStripDropDownButtonAddItem_Click);
            // 
            // contextMenuStripNew
            // 
            this.contextMenuStripNew.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddAppFolder,
            this.toolStripMenuItemAddRootedFolder,
            this.toolStripMenuItemAddSimpleFolder,
            this.toolStripMenuItemAddItem});
            this.contextMenuStripNew.Name = "contextMenuStripNew";
            this.contextMenuStripNew.OwnerItem = this.toolStripDropDownButtonAddItem;
            resources.ApplyResources(this.contextMenuStripNew, "contextMenuStripNew");
            // 
            // toolStripMenuItemAddAppFolder
            // 
            this.toolStripMenuItemAddAppFolder.Image = global::Ranorex.Controls.Images.Recorder_NewApplication16;
            this.toolStripMenuItemAddAppFolder.Name = "toolStripMenuItemAddAppFolder";
            resources.ApplyResources(this.toolStripMenuItemAddAppFolder, "toolStripMenuItemAddAppFolder");
            this.toolStripMenuItemAddAppFolder.Click += new System.EventHandler(this.toolStripMenuItemAddAppFolder_Click);
            // 
            // toolStripMenuItemAddRootedFolder
            // 
            this.toolStripMenuItemAddRootedFolder.Image = global::Ranorex.Controls.Images.Repo_NewRooted16;
            this.toolStripMenuItemAddRootedFolder.Name = "toolStripMenuItemAddRootedFolder";
            resources.ApplyResources(this.toolStripMenuItemAddRootedFolder, "toolStripMenuItemAddRootedFolder");
            this.toolStripMenuItemAddRootedFolder.Click += new System.EventHandler(this.toolStripMenuItemAddRootedFolder_Click);
            // 
            // toolStripMenuItemAddSimpleFolder
            // 
            this.toolStripMenuItemAddSimpleFolder.Image = global::Ranorex.Controls.Images.Repo_New16;
            this.toolStripMenuItemAddSimpleFolder.Name = "toolStripMenuItemAddSimpleFolder";
            resources.ApplyResources(this.toolStripMenuItemAddSimpleFolder, "toolStripMenuItemAddSimpleFolder");
            this.toolStripMenuItemAddSimpleFolder.Click += new System.EventHandler(this.toolStripMenuItemAddSimpleFolder_Click);
            // 
            // toolStripMenuItemAddItem
            // 
            this.toolStripMenuItemAddItem.Image = global::Ranorex.Controls.Images.Repo_NewItem16;
            this.toolStripMenuItemAddItem.Name = "toolStripMenuItemAddItem";
            resources.ApplyResources(this.toolStripMenuItemAddItem, "toolStripMenuItemAddItem");
            this.toolStripMenuItemAddItem.Click += new System.EventHandler(this.toolStripMenuItemAddItem_Click);
            // 
            // toolStripButtonTrack
            // 
            this.toolStripButtonTrack.Image = global::Ranorex.Controls.Images.IconTracker16;
            resources.ApplyResources(this.toolStripButtonTrack, "toolStripButtonTrack");
            this.toolStripButtonTrack.Name = "toolStripButtonTrack";
            this.toolStripButtonTrack.Click += new System.EventHandler(this.toolStripButtonTrack_Click);
            // 
            // toolStripSeparatorAdd
            // 
            this.toolStripSeparatorAdd.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripSeparatorAdd.MergeIndex = 1;
            this.toolStripSeparatorAdd.Name = "toolStripSeparatorAdd";
            resources.ApplyResources(this.toolStripSeparatorAdd, "toolStripSeparatorAdd");
            // 
            // toolStripButtonLoad
            // 
            this.toolStripButtonLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLoad.Image = global::Ranorex.Controls.Images.Repo_Open16;
            resources.ApplyResources(this.toolStripButtonLoad, "toolStripButtonLoad");
            this.toolStripButtonLoad.Name = "toolStripButtonLoad";
            this.toolStripButtonLoad.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonLoad.Click += new System.EventHandler(this.toolStripButtonLoad_Click);
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSave.Image = global::Ranorex.Controls.Images.Repo_Save16;
            resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripButtonSaveAs
            // 
            this.toolStripButtonSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveAs.Image = global::Ranorex.Controls.Images.SaveAs16;
            resources.ApplyResources(this.toolStripButtonSaveAs, "toolStripButtonSaveAs");
            this.toolStripButtonSaveAs.Name = "toolStripButtonSaveAs";
            this.toolStripButtonSaveAs.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonSaveAs.Click += new System.EventHandler(this.toolStripButtonSaveAs_Click);
            // 
            // toolStripSeparatorLoadSave
            // 
            this.toolStripSeparatorLoadSave.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripSeparatorLoadSave.MergeIndex = 1;
            this.toolStripSeparatorLoadSave.Name = "toolStripSeparatorLoadSave";
            resources.ApplyResources(this.toolStripSeparatorLoadSave, "toolStripSeparatorLoadSave");
            // 
            // toolStripButtonCut
            // 
            this.toolStripButtonCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCut.Image = global::Ranorex.Controls.Images.IconCut16;
            resources.ApplyResources(this.toolStripButtonCut, "toolStripButtonCut");
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.toolStripButtonCut_Click);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
            this.toolStripButtonCopy.Image = global::Ranorex.Controls.Images.IconCopy16;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPaste.Image = global::Ranorex.Controls.Images.IconPaste16;
            resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.toolStripButtonPaste_Click);
            // 
            // toolStripButtonDel
            // 
            this.toolStripButtonDel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDel.Image = global::Ranorex.Controls.Images.IconDelete16;
            resources.ApplyResources(this.toolStripButtonDel, "toolStripButtonDel");
            this.toolStripButtonDel.Name = "toolStripButtonDel";
            this.toolStripButtonDel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonDel.Click += new System.EventHandler(this.toolStripButtonDel_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripSeparator9.MergeIndex = 1;
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // toolStripButtonUndo
            // 
            this.toolStripButtonUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonUndo, "toolStripButtonUndo");
            this.toolStripButtonUndo.Image = global::Ranorex.Controls.Images.IconUndo16;
            this.toolStripButtonUndo.Name = "toolStripButtonUndo";
            this.toolStripButtonUndo.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonUndo.Click += new System.EventHandler(this.toolStripButtonUndo_Click);
            // 
            // toolStripButtonRedo
            // 
            this.toolStripButtonRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRedo, "toolStripButtonRedo");
            this.toolStripButtonRedo.Image = global::Ranorex.Controls.Images.IconRedo16;
            this.toolStripButtonRedo.Name = "toolStripButtonRedo";
            this.toolStripButtonRedo.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonRedo.Click += new System.EventHandler(this.toolStripButtonRedo_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripSeparator1.MergeIndex = 1;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonHighlight
            // 
            this.toolStripButtonHighlight.CheckOnClick = true;
            this.toolStripButtonHighlight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHighlight.Image = global::Ranorex.Controls.Images.Spy_Highlight16;
            resources.ApplyResources(this.toolStripButtonHighlight, "toolStripButtonHighlight");
            this.toolStripButtonHighlight.Name = "toolStripButtonHighlight";
            this.toolStripButtonHighlight.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripButtonHighlight.CheckedChanged += new System.EventHandler(this.toolStripButtonHighlight_CheckedChanged);
            // 
            // toolStripSeparatorRepoSelect
            // 
            this.toolStripSeparatorRepoSelect.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripSeparatorRepoSelect.MergeIndex = 1;
            this.toolStripSeparatorRepoSelect.Name = "toolStripSeparatorRepoSelect";
            resources.ApplyResources(this.toolStripSeparatorRepoSelect, "toolStripSeparatorRepoSelect");
            // 
            // repoSelectionDropDown
            // 
            this.repoSelectionDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.repoSelectionSeparatorOpen,
            this.repoSelectionOpenFileMenuItem,
            this.repoSelectionEmbedMenuItem,
            this.repoSelectionSeparatorNew,
            this.repoSelectionNewRepoMenuItem});
            this.repoSelectionDropDown.Image = global::Ranorex.Controls.Images.IconRepository16;
            resources.ApplyResources(this.repoSelectionDropDown, "repoSelectionDropDown");
            this.repoSelectionDropDown.Name = "repoSelectionDropDown";
            this.repoSelectionDropDown.TextChanged += new System.EventHandler(this.repoSelectionDropDown_TextChanged);
            // 
            // repoSelectionSeparatorOpen
            // 
            this.repoSelectionSeparatorOpen.Name = "repoSelectionSeparatorOpen";
            resources.ApplyResources(this.repoSelectionSeparatorOpen, "repoSelectionSeparatorOpen");
            // 
            // repoSelectionOpenFileMenuItem
            // 
            this.repoSelectionOpenFileMenuItem.Image = global::Ranorex.Controls.Images.Repo_Open16;
            this.repoSelectionOpenFileMenuItem.Name = "repoSelectionOpenFileMenuItem";
            resources.ApplyResources(this.repoSelectionOpenFileMenuItem, "repoSelectionOpenFileMenuItem");
            this.repoSelectionOpenFileMenuItem.Click += new System.EventHandler(this.repoSelectionOpenFileMenuItem_Click);
            // 
            // repoSelectionEmbedMenuItem
            // 
            this.repoSelectionEmbedMenuItem.Name = "repoSelectionEmbedMenuItem";
            resources.ApplyResources(this.repoSelectionEmbedMenuItem, "repoSelectionEmbedMenuItem");
            this.repoSelectionEmbedMenuItem.Click += new System.EventHandler(this.repoSelectionEmbedMenuItem_Click);
            // 
            // repoSelectionSeparatorNew
            // 
            this.repoSelectionSeparatorNew.Name = "repoSelectionSeparatorNew";
            resources.ApplyResources(this.repoSelectionSeparatorNew, "repoSelectionSeparatorNew");
            // 
            // repoSelectionNewRepoMenuItem
            // 
            this.repoSelectionNewRepoMenuItem.Name = "repoSelectionNewRepoMenuItem";
            resources.ApplyResources(this.repoSelectionNewRepoMenuItem, "repoSelectionNewRepoMenuItem");
            // 
            // toolStripSplitButtonGenCode
            // 
            this.toolStripSplitButtonGenCode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemGenCSharp,
            this.toolStripMenuItemGenVB,
            this.toolStripSeparator7,
            this.viewCodeToolStripMenuItem});
            this.toolStripSplitButtonGenCode.Image = global::Ranorex.Controls.Images.Recorder_SourceCode16;
            resources.ApplyResources(this.toolStripSplitButtonGenCode, "toolStripSplitButtonGenCode");
            this.toolStripSplitButtonGenCode.Name = "toolStripSplitButtonGenCode";
            this.toolStripSplitButtonGenCode.DropDownOpening += new System.EventHandler(this.toolStripSplitButtonGenCode_DropDownOpening);
            // 
            // toolStripMenuItemGenCSharp
            // 
            this.toolStripMenuItemGenCSharp.Image = global::Ranorex.Controls.Images.CSharpFile16;
            this.toolStripMenuItemGenCSharp.Name = "toolStripMenuItemGenCSharp";
            resources.ApplyResources(this.toolStripMenuItemGenCSharp, "toolStripMenuItemGenCSharp");
            this.toolStripMenuItemGenCSharp.Click += new System.EventHandler(this.toolStripMenuItemGenCSharp_Click);
            // 
            // toolStripMenuItemGenVB
            // 
            this.toolStripMenuItemGenVB.Image = Ranorex.Controls.Images.IconVBNetFile16;
            this.toolStripMenuItemGenVB.Name = "toolStripMenuItemGenVB";
            resources.ApplyResources(this.toolStripMenuItemGenVB, "toolStripMenuItemGenVB");
            this.toolStripMenuItemGenVB.Click += new System.EventHandler(this.toolStripMenuItemGenVB_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // viewCodeToolStripMenuItem
            // 
            this.viewCodeToolStripMenuItem.Image = global::Ranorex.Controls.Images.Action_UserCodeMenu16;
            this.viewCodeToolStripMenuItem.Name = "viewCodeToolStripMenuItem";
            resources.ApplyResources(this.viewCodeToolStripMenuItem, "viewCodeToolStripMenuItem");
            // 
            // toolStripButtonProperties
            // 
            this.toolStripButtonProperties.CheckOnClick = true;
            this.toolStripButtonProperties.Image = global::Ranorex.Controls.Images.Properties16;
            resources.ApplyResources(this.toolStripButtonProperties, "toolStripButtonProperties");
            this.toolStripButtonProperties.Name = "toolStripButtonProperties";
            this.toolStripButtonProperties.CheckedChanged += new System.EventHandler(this.toolStripButtonProperties_CheckedChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.toolStripSeparator2.MergeIndex = 1;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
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
            this.toolStripItemSearchOptions.Image = Ranorex.Controls.Images.IconSearch16;
            this.toolStripItemSearchOptions.Name = "toolStripItemSearchOptions";
            this.toolStripItemSearchOptions.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // searchNameToolStripMenuItem
            // 
            this.searchNameToolStripMenuItem.CheckOnClick = true;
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
            this.searchAllToolStripMenuItem.Checked = true;
            this.searchAllToolStripMenuItem.CheckOnClick = true;
            this.searchAllToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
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
            this.toolStripButtonFilter.Image = Ranorex.Controls.Images.GenericImage16;
            resources.ApplyResources(this.toolStripButtonFilter, "toolStripButtonFilter");
            this.toolStripButtonFilter.Name = "toolStripButtonFilter";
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
            // toolStripButtonSearchPrev
            // 
            this.toolStripButtonSearchPrev.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSearchPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearchPrev.Image = global::Ranorex.Controls.Images.Recorder_MoveUp16;
            resources.ApplyResources(this.toolStripButtonSearchPrev, "toolStripButtonSearchPrev");
            this.toolStripButtonSearchPrev.Name = "toolStripButtonSearchPrev";
            this.toolStripButtonSearchPrev.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // toolStripButtonCloseSearch
            // 
            this.toolStripButtonCloseSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonCloseSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCloseSearch.Image = global::Ranorex.Controls.Images.Spy_RXPathEditModeExit16;
            resources.ApplyResources(this.toolStripButtonCloseSearch, "toolStripButtonCloseSearch");
            this.toolStripButtonCloseSearch.Name = "toolStripButtonCloseSearch";
            this.toolStripButtonCloseSearch.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // toolStripButtonVars
            // 
            this.toolStripButtonVars.Image = global::Ranorex.Controls.Images.Variables_Icon16;
            resources.ApplyResources(this.toolStripButtonVars, "toolStripButtonVars");
            this.toolStripButtonVars.Name = "toolStripButtonVars";
            this.toolStripButtonVars.Click += new System.EventHandler(this.toolStripButtonVars_Click);
            // 
            // toolStripButtonCleanUp
            // 
            this.toolStripButtonCleanUp.Image = global::Ranorex.Controls.Images.IconRepoCleanup16;
            resources.ApplyResources(this.toolStripButtonCleanUp, "toolStripButtonCleanUp");
            this.toolStripButtonCleanUp.Name = "toolStripButtonCleanUp";
            this.toolStripButtonCleanUp.Click += new System.EventHandler(this.toolStripButtonCleanUp_Click);
            // 
            // toolStripDropDownButtonColSelect
            // 
            this.toolStripDropDownButtonColSelect.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripDropDownButtonColSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonColSelect.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemShowPathCol,
            this.toolStripMenuItemShowCommentCol,
            this.toolStripMenuItemShowScreenshots});
            this.toolStripDropDownButtonColSelect.Image = global::Ranorex.Controls.Images.Columns16;
            resources.ApplyResources(this.toolStripDropDownButtonColSelect, "toolStripDropDownButtonColSelect");
            this.toolStripDropDownButtonColSelect.Name = "toolStripDropDownButtonColSelect";
            // 
            // toolStripMenuItemShowPathCol
            // 
            this.toolStripMenuItemShowPathCol.CheckOnClick = true;
            this.toolStripMenuItemShowPathCol.Name = "toolStripMenuItemShowPathCol";
            resources.ApplyResources(this.toolStripMenuItemShowPathCol, "toolStripMenuItemShowPathCol");
            this.toolStripMenuItemShowPathCol.CheckStateChanged += new System.EventHandler(this.toolStripMenuItemShowPathCol_Checked);
            // 
            // toolStripMenuItemShowCommentCol
            // 
            this.toolStripMenuItemShowCommentCol.CheckOnClick = true;
            this.toolStripMenuItemShowCommentCol.Name = "toolStripMenuItemShowCommentCol";
            resources.ApplyResources(this.toolStripMenuItemShowCommentCol, "toolStripMenuItemShowCommentCol");
            this.toolStripMenuItemShowCommentCol.CheckStateChanged += new System.EventHandler(this.toolStripMenuItemShowCommentCol_Checked);
            // 
            // toolStripMenuItemShowScreenshots
            // 
            this.toolStripMenuItemShowScreenshots.CheckOnClick = true;
            this.toolStripMenuItemShowScreenshots.Name = "toolStripMenuItemShowScreenshots";
            resources.ApplyResources(this.toolStripMenuItemShowScreenshots, "toolStripMenuItemShowScreenshots");
            this.toolStripMenuItemShowScreenshots.CheckStateChanged += new System.EventHandler(this.toolStripMenuItemShowScreenshots_CheckedChanged);
            // 
            // tvRepo
            // 
            this.tvRepo.AllowDrop = true;
            this.tvRepo.AutoRowHeight = true;
            this.tvRepo.BackColor = System.Drawing.SystemColors.Window;
            this.tvRepo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvRepo.Columns.Add(this.treeColumn1);
            this.tvRepo.Columns.Add(this.treeColumn2);
            this.tvRepo.Columns.Add(this.treeColumn3);
            this.tvRepo.ContextMenuStrip = this.contextMenuStrip;
            this.tvRepo.DefaultToolTipProvider = null;
            this.tvRepo.DisplayDraggingNodes = true;
            resources.ApplyResources(this.tvRepo, "tvRepo");
            this.tvRepo.DragDropMarkColor = System.Drawing.Color.Black;
            this.tvRepo.FirstVisibleRow = 0;
            this.tvRepo.FullRowSelect = true;
            this.tvRepo.GridLineStyle = Aga.Controls.Tree.GridLineStyle.None;
            this.tvRepo.LineColor = System.Drawing.Color.FromArgb(((int)(byte)(216)), ((int)(byte)(216)), ((int)(byte)(216)));
            this.tvRepo.Model = null;
            this.tvRepo.Name = "tvRepo";
            this.tvRepo.NodeControls.Add(this.nodeIconError);
            this.tvRepo.NodeControls.Add(this.nodeIcon1);
            this.tvRepo.NodeControls.Add(this.nodeTextBoxLabel);
            this.tvRepo.NodeControls.Add(this.nodeIconEditInSpy);
            this.tvRepo.NodeControls.Add(this.nodeTextBoxPath);
            this.tvRepo.NodeControls.Add(this.nodeTextBoxComment);
            this.tvRepo.RowHeight = 24;
            this.tvRepo.ScrollPosition = new System.Drawing.Point(0, 0);
            this.tvRepo.SelectedNode = null;
            this.tvRepo.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.tvRepo.SelectionStart = null;
            this.tvRepo.ShowNodeToolTips = true;
            this.tvRepo.UseColumns = true;
            this.tvRepo.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvRepo_ItemDrag);
            this.tvRepo.NodeMouseClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.tvRepo_NodeMouseClick);
            this.tvRepo.NodeMouseDoubleClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.tvRepo_NodeMouseDoubleClick);
            this.tvRepo.SelectionChanged += new System.EventHandler(this.tvRepo_SelectionChanged);
            this.tvRepo.Collapsing += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this.tvRepo_Collapsing);
            this.tvRepo.Expanding += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this.tvRepo_Expanding);
            this.tvRepo.RowDraw += new System.EventHandler<Aga.Controls.Tree.TreeViewRowDrawEventArgs>(this.tvRepo_RowDraw);
            this.tvRepo.ClientSizeChanged += new System.EventHandler(this.tvRepo_ClientSizeChanged);
            this.tvRepo.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvRepo_DragDrop);
            this.tvRepo.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvRepo_DragEnter);
            this.tvRepo.DragOver += new System.Windows.Forms.DragEventHandler(this.tvRepo_DragOver);
            this.tvRepo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvRepo_KeyDown);
            this.tvRepo.Leave += new System.EventHandler(this.tvRepo_Leave);
            this.tvRepo.Resize += new System.EventHandler(this.tvRepo_Resize);
            // 
            // treeColumn3
            // 
            resources.ApplyResources(this.treeColumn3, "treeColumn3");
            this.treeColumn3.SortOrder = System.Windows.Forms.SortOrder.None;
            // 
            // nodeIconError
            // 
            this.nodeIconError.DataPropertyName = "ErrorIcon";
            this.nodeIconError.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nodeIconError.LeftMargin = 4;
            this.nodeIconError.ParentColumn = this.treeColumn1;
            this.nodeIconError.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Fit;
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
            this.nodeTextBoxLabel.EditEnabled = true;
            this.nodeTextBoxLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nodeTextBoxLabel.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nodeTextBoxLabel.IncrementalSearchEnabled = true;
            this.nodeTextBoxLabel.LeftMargin = 3;
            this.nodeTextBoxLabel.ParentColumn = this.treeColumn1;
            this.nodeTextBoxLabel.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            // 
            // nodeIconEditInSpy
            // 
            this.nodeIconEditInSpy.DataPropertyName = "EditInSpyIcon";
            this.nodeIconEditInSpy.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.nodeIconEditInSpy.LeftMargin = 8;
            this.nodeIconEditInSpy.ParentColumn = this.treeColumn1;
            this.nodeIconEditInSpy.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
            // 
            // nodeTextBoxPath
            // 
            this.nodeTextBoxPath.DataPropertyName = "PathText";
            this.nodeTextBoxPath.EditEnabled = true;
            this.nodeTextBoxPath.EditOnClick = true;
            this.nodeTextBoxPath.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nodeTextBoxPath.IncrementalSearchEnabled = true;
            this.nodeTextBoxPath.LeftMargin = 3;
            this.nodeTextBoxPath.ParentColumn = this.treeColumn2;
            this.nodeTextBoxPath.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.nodeTextBoxPath.UseCompatibleTextRendering = true;
            // 
            // nodeTextBoxComment
            // 
            this.nodeTextBoxComment.DataPropertyName = "CommentText";
            this.nodeTextBoxComment.EditEnabled = true;
            this.nodeTextBoxComment.Font = new System.Drawing.Font("Segoe UI", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nodeTextBoxComment.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nodeTextBoxComment.IncrementalSearchEnabled = true;
            this.nodeTextBoxComment.LeftMargin = 3;
            this.nodeTextBoxComment.ParentColumn = this.treeColumn3;
            this.nodeTextBoxComment.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.nodeTextBoxComment.TrimMultiLine = true;
            // 
            // itemProps
            // 
            this.itemProps.CommandsVisibleIfAvailable = false;
            resources.ApplyResources(this.itemProps, "itemProps");
            this.itemProps.LineColor = System.Drawing.Color.Gainsboro;
            this.itemProps.Name = "itemProps";
            this.itemProps.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.itemProps.ToolbarVisible = false;
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tvRepo);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.tabControlRepo);
            this.splitContainer.Panel2Collapsed = true;
            // 
            // tabControlRepo
            // 
            this.tabControlRepo.Controls.Add(this.tabPageProps);
            this.tabControlRepo.Controls.Add(this.tabPageScreenshot);
            resources.ApplyResources(this.tabControlRepo, "tabControlRepo");
            this.tabControlRepo.Name = "tabControlRepo";
            this.tabControlRepo.SelectedIndex = 0;
            // 
            // tabPageProps
            // 
            this.tabPageProps.Controls.Add(this.itemProps);
            resources.ApplyResources(this.tabPageProps, "tabPageProps");
            this.tabPageProps.Name = "tabPageProps";
            this.tabPageProps.UseVisualStyleBackColor = true;
            // 
            // tabPageScreenshot
            // 
            resources.ApplyResources(this.tabPageScreenshot, "tabPageScreenshot");
            this.tabPageScreenshot.Name = "tabPageScreenshot";
            this.tabPageScreenshot.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip);
            this.Name = "RepositoryEditor";
            this.Load += new System.EventHandler(this.RepositoryEditor_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.contextMenuStripNew.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.tabControlRepo.ResumeLayout(false);
            this.tabPageProps.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
