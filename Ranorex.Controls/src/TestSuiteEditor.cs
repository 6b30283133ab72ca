/*
 * Hosts the editor control for one test suite: a multi-column tree with toolbar buttons, context
 * menus, run-configuration selection, property dialogs and file load/save. The testSuite field
 * holds the model. RefreshModel wraps it in a fresh TestSuiteTreeModel bound to tvTestSuite. Tree
 * edits raise TreeModelChanged, which funnels into OnTestSuiteChanged; that method records undo
 * state, re-enables toolbar buttons, refreshes data bindings and the property grid, and raises
 * TestSuiteChanged. Selection changes rebuild the toolbar state first and then the context menu
 * through ContextMenuBuilder. Data caches load in the background through DataCacheService, whose
 * IDataCacheView callbacks marshal back to the UI thread with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Process;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Controls.Components.Controls;
using Ranorex.Controls.Data;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.Data.Views;
using Ranorex.Controls.Services;
using Ranorex.Controls.Testing;
using Ranorex.Controls.ToolTipProviders;
using Ranorex.Controls.Utils;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs.LightInject;
using static Ranorex.Libs.Services;
using Ranorex.Libs.Xml;
using SWF = System.Windows.Forms;

namespace Ranorex.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
	using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
	/// <summary>
	/// Editor control for a single test suite. It also serves as the view that DataCacheService
	/// reports background cache loads to. The Loaded flag stays false until the Load event has run,
	/// and handlers that depend on a fully built UI check it first.
	/// </summary>
	internal sealed class TestSuiteEditor : TestingEditorBase, IReadOnlyCapable, IDataCacheView
	{
		#region Fields

		private static readonly NLog.Logger logger;
		private static readonly string defaultInitialDirectory;

		/// <summary>
		/// Prototype entries used only as samples. They are passed to insertion checks such as
		/// GetInsertionInfo and IsInsertChildHierarchyAllowed to ask whether that kind of entry may
		/// go at a position. They are never inserted themselves.
		/// </summary>
		private readonly TestModuleLeaf moduleLeaf;
		private readonly ModuleGroupLeaf moduleGroup;
		private readonly TestCaseNode testCaseNode;
		/// <summary>
		/// Typed as TestCaseNode but holding a SmartFolderNode, so SmartFolderNode is a
		/// TestCaseNode subtype. The same fact makes "is TestCaseNode" checks elsewhere in this
		/// class also match smart folders.
		/// </summary>
		private readonly TestCaseNode smartFolderNode;
		private readonly SetupNode setupNode;
		private readonly RunContextObserver runContextObserver;
		private readonly IScrolly treeScrolly;
		/// <summary>
		/// Text of the last combo box item. Choosing it opens the run configuration form instead of
		/// selecting a configuration. It is appended only when the editor is not read-only.
		/// </summary>
		private readonly string RunComboEditItem;
		private readonly IIdeService ideService;
		/// <summary>
		/// Index of the last real run configuration chosen in comboBoxRun, or -1 before any. It is
		/// kept so the form opened by the edit item can start at it and the selection can be
		/// restored afterwards.
		/// </summary>
		private int runComboSelectedIndex;
		private TestSuiteTreeModel treeModel;
		private TestSuite testSuite;
		private RanorexSearchHelper searchHelper;
		private bool isReadOnly;
		/// <summary>
		/// Mirrors imageButtonPlay.Enabled. ContextMenuBuilder also reads it to decide whether the
		/// Play entries appear.
		/// </summary>
		private bool playEnabled;
		private bool runConfigChangeable;

		private System.ComponentModel.IContainer components;
		private SWF.ContextMenuStrip contextMenuStrip;
		private TreeColumn treeColumnItem;
		private TreeColumn treeColumnTestData;
		private TreeColumn treeColumnComment;
		private NodeIcon nodeIcon;
		private NodeIcon nodeConditionIcon;
		private NodeIcon nodeIntegrationIcon;
		private NodeCheckBox nodeCheckBox;
		private NodeTextEditorAdv nodeTextBoxComment;
		private SWF.ToolStripMenuItem contextMenuItemDelete;
		private SWF.ToolStrip toolStripBar;
		private SWF.ToolStripButton toolStripButtonNewTestSuite;
		private SWF.ToolStripButton toolStripButtonLoad;
		private SWF.ToolStripButton toolStripButtonSave;
		private SWF.ToolStripSeparator toolStripSeparatorLoadSave;
		private SWF.ToolStripButton toolStripButtonUndo;
		private SWF.ToolStripButton toolStripButtonRedo;
		private SWF.ToolStripSeparator toolStripSeparatorUndoRedo;
		private SWF.ToolStripButton toolStripButtonDelete;
		private SWF.ToolStripSeparator toolStripSeparatorMove;
		private TestSuiteTreeView tvTestSuite;
		private SWF.PictureBox pictureBoxRanorexLogo;
		private SWF.ToolStripButton toolStripButtonSaveAs;
		private ExpandingIcon nodeExpandingIcon;
		private ImageButtonNewDropDown imageButtonNew;
		private SWF.ContextMenuStrip contextMenuStripNew;
		private SWF.ToolStripMenuItem contextMenuNewTestCase;
		private SWF.ToolStripMenuItem contextMenuNewSmartFolderNode;
		private SWF.ToolStripMenuItem newMenuItemAddRecordModule;
		private SWF.ToolStripMenuItem newMenuItemAddCodeModule;
		private SWF.ToolStripMenuItem newMenuItemAddExistingModule;
		private SWF.ToolStripMenuItem contextMenuItemAdd;
		private SWF.ToolStripSeparator contextMenuSeparatorNew;
		private SWF.ToolStripMenuItem contextMenuItemNewTestCase;
		private SWF.ToolStripMenuItem contextMenuItemNewSmartFolderNode;
		private SWF.ToolStripMenuItem contextMenuItemMoveToSetup;
		private SWF.ToolStripMenuItem contextMenuItemMoveToTeardown;
		private SWF.ToolStripMenuItem contextMenuItemMoveToParent;
		private ImageButton imageButtonPlay;
		private RunConfigComboBox comboBoxRun;
		private SWF.ToolStripButton toolStripButtonCut;
		private SWF.ToolStripButton toolStripButtonPaste;
		private SWF.ToolStripButton toolStripButtonCopy;
		private SWF.ToolStripMenuItem contextMenuItemCut;
		private SWF.ToolStripMenuItem contextMenuItemCopy;
		private SWF.ToolStripMenuItem contextMenuItemPaste;
		private NodeTextBox nodeTextBoxLabel;
		private NodeDataBindingTextBox nodeTestData;
		private SWF.ToolStripMenuItem contextMenuItemProperties;
		private SWF.ToolStripMenuItem contextMenuItemDataSource;
		private SWF.ToolStripMenuItem contextMenuItemDataBinding;
		private SWF.ToolStripMenuItem contextMenuItemConditionalExecution;
		private SWF.ToolStripButton toolStripButtonDataSource;
		private ImageButton imageButtonManageDataSource;
		private SWF.ToolStripSeparator toolStripSeparatorCopyPaste;
		private SWF.ToolStripMenuItem contextMenuItemConvertSmartFolderToTestCase;
		private SWF.ToolStripMenuItem contextMenuItemNewCode;
		private SWF.ToolStripMenuItem contextMenuItemNewRecord;
		private SWF.ToolStripMenuItem contextMenuItemNewGroup;
		private SWF.ToolStripMenuItem contextMenuItemGroupModules;
		private SWF.ToolStripMenuItem contextMenuItemPlay;
		private SWF.ToolStripMenuItem contextMenuItemPlayUntil;
		private SWF.ToolStripMenuItem contextMenuItemFindReferences;
		private SWF.ToolStripMenuItem contextMenuItemOpen;
		private SWF.ToolStripMenuItem contextMenuExistingModule;
		private SWF.ToolStripMenuItem contextMenuItemEnable;
		private SWF.ToolStripMenuItem contextMenuItemDisable;
		private SWF.ToolStripMenuItem contextMenuItemRename;
		private SWF.ToolStripMenuItem contextMenuItemExpand;
		private SWF.ToolStripMenuItem contextMenuItemCollapse;
		private SWF.ToolStripMenuItem contextMenuItemReportLevel;
		private SWF.ToolStripMenuItem contextMenuItemErrorBehavior;
		private SWF.ToolStripTextBox toolStripTextBoxSearch;
		private SWF.ToolStripButton toolStripButtonSearch;
		private SWF.ToolStripButton toolStripButtonPrev;
		private SWF.ToolStripButton toolStripButtonNext;
		private SWF.ToolStripButton toolStripButtonClose;
		private SWF.ToolStripMenuItem newMenuItemAddGroup;
		private ImageButton imageButtonSettings;
		private SWF.ToolStripMenuItem contextMenuItemSetup;
		private SWF.ToolStripMenuItem contextMenuItemTeardown;
		private SWF.ToolStripButton toolStripButtonFilter;
		private ImageCheckBoxControl maintenanceModeCheckBox;
		private SWF.PictureBox maintenanceModeBanner;

		#endregion

		#region Constructors

		/// <summary>
		/// Default names given to newly created test cases and smart folders before the user
		/// renames them inline.
		/// </summary>
		private const string NewTestCaseName = "TestCase";
		private const string NewSmartFolderNodeName = "SmartFolder";
		private const string NewFolderName = "Folder";

		/// <summary>
		/// Runs once before any instance exists. It registers a config factory and a name provider
		/// for each of the four data connector kinds, so their configurations can be created by
		/// serialization key while a suite loads.
		/// </summary>
		static TestSuiteEditor()
		{
			logger = NLog.LogManager.GetCurrentClassLogger();
			// Start folder for the load dialog when the current suite has no file name.
			// ShowLoadTestSuiteDialog creates it if it is missing.
			defaultInitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Ranorex\\TestSuites");

			DataConnectorConfigFactory.RegisterNameForConfig(SimpleDataConnector.FactorySerializationKey,
				() => new SimpleDataConnectorConfig(), () => typeof(SimpleDataConnector).Name);
			DataConnectorConfigFactory.RegisterNameForConfig(CsvDataConnector.FactorySerializationKey,
				() => new CsvConnectorConfig(), () => typeof(CsvDataConnector).Name);
			DataConnectorConfigFactory.RegisterNameForConfig(SqlDataConnector.FactorySerializationKey,
				() => new SqlConnectorConfig(), () => typeof(SqlDataConnector).Name);
			DataConnectorConfigFactory.RegisterNameForConfig(ExcelDataConnector.FactorySerializationKey,
				() => new ExcelConnectorConfig(), () => typeof(ExcelDataConnector).Name);
		}

		/// <summary>
		/// The order of steps matters here. Services and plugins are set up before
		/// InitializeComponent creates the controls. RefreshModel needs tvTestSuite, so it runs
		/// after InitializeComponent. Handlers that the control setup does not attach are wired
		/// afterwards, and theming is applied last so it covers every created control.
		/// </summary>
		public TestSuiteEditor()
		{
			moduleLeaf = new TestModuleLeaf();
			moduleGroup = new ModuleGroupLeaf();
			testCaseNode = new TestCaseNode();
			smartFolderNode = new SmartFolderNode { NameInternal = NewSmartFolderNodeName };
			setupNode = new SetupNode();

			this.runContextObserver = new RunContextObserver();
			this.RunComboEditItem = Properties.Resources.ManageRunConfigurationsText;
			this.ideService = BaseServices.Ide;
			runComboSelectedIndex = -1;
			playEnabled = true;
			runConfigChangeable = true;

			// Created before the controls exist, with this editor as its IDataCacheView. Its
			// callbacks check Disposing and IsHandleCreated-related state before touching the UI.
			this.DataCacheService = new DataCacheService(this);

			PluginManager.Instance.LoadDefaultPlugins();

			InitializeComponent();
			// Stays false until TestSuiteEditor_Load. Until then UpdatePropertyGrid,
			// UpdateDataBindingPadView and comboBoxRun_SelectedIndexChanged do nothing.
			Loaded = false;

			// An empty unsaved suite, so the tree, the combo box and the handlers always have a
			// model to work on before any file is loaded.
			testSuite = new TestSuite("TestSuite");
			RefreshModel();

			// Handlers for the node controls. Visibility, edit permission and styling are answered
			// per node at paint time rather than stored on the nodes.
			nodeCheckBox.IsVisibleValueNeeded += nodeCheckBox_IsVisibleValueNeeded;
			nodeCheckBox.CheckStateChanged += nodeCheckBox_CheckStateChanged;
			nodeCheckBox.IsEditEnabledValueNeeded += nodeCheckBox_IsEditEnabledValueNeeded;

			nodeTextBoxLabel.IsEditEnabledValueNeeded += nodeTextBoxLabel_IsEditEnabledValueNeeded;
			nodeTextBoxLabel.LabelChanged += nodeTextBoxLabel_LabelChanged;
			nodeTextBoxLabel.DrawText += nodeTextBoxLabel_DrawText;

			nodeTextBoxComment.CreateEditorEvent += nodeTextBoxComment_CreateEditorEvent;
			nodeTextBoxComment.LabelChanged += nodeTextBoxDescription_LabelChanged;
			nodeTextBoxComment.DrawText += nodeTextBoxComment_DrawText;
			nodeTextBoxComment.ToolTipProvider = new TestSuiteCommentToolTipProvider();
			nodeTextBoxComment.IsEditEnabledValueNeeded += nodeTextBoxComment_IsEditEnabledValueNeeded;

			nodeTestData.IsEditEnabledValueNeeded += nodeTestData_IsEditEnabledValueNeeded;
			nodeTestData.DrawText += nodeTestData_DrawText;
			nodeTestData.ToolTipProvider = new NodeBindingToolTipProvider();

			nodeIcon.ValueNeeded += nodeIcon_ValueNeeded;
			nodeIntegrationIcon.ToolTipProvider = new IntegrationIconTooltipProvider();
			nodeIntegrationIcon.ValueNeeded += nodeIntegrationIcon_ValueNeeded;
			nodeConditionIcon.ValueNeeded += nodeConditionIcon_ValueNeeded;

			tvTestSuite.SelectionChanged += tvTestSuite_SelectionChanged;
			tvTestSuite.PlusMinusControl.IsVisibleValueNeeded += PlusMinusControl_IsVisibleValueNeeded;

			tvTestSuite.MouseDoubleClick += tvTestSuite_MouseDoubleClick;
			tvTestSuite.NodeMouseDoubleClick += tvTestSuite_NodeMouseDoubleClick;
			tvTestSuite.RowDraw += tvTestSuite_RowDraw;
			tvTestSuite.NodesInserted += TestTreeView_NodesInserted;

			contextMenuStripNew.Closed += contextMenuStripNew_Closed;

			// The search helper takes over the search, close, next, previous and filter toolbar
			// items together with the tree. It raises SearchUpdated whenever matches change, which
			// repaints the tree.
			searchHelper = new RanorexSearchHelper(
				toolStripButtonSearch,
				toolStripTextBoxSearch,
				toolStripButtonClose,
				toolStripButtonNext,
				toolStripButtonPrev,
				toolStripButtonFilter,
				tvTestSuite);
			this.searchHelper.SearchUpdated += searchHelper_SearchUpdated;

			// SetPlayButtonImages runs for each run-context notification, so the Play button art
			// follows the current run target.
			runContextObserver.Subscribe(SetPlayButtonImages);

			// Replaces the tree's scrollbars with themed ones. The theme colors for the background
			// and the drag-drop marker are assigned after Apply so they are not overwritten.
			WinFormsThemeManager.SetupScrolly(tvTestSuite, out treeScrolly);
			WinFormsThemeManager.Apply(this);
			WinFormsThemeManager.Apply(contextMenuStrip);
			WinFormsThemeManager.Apply(contextMenuStripNew);

			tvTestSuite.BackColor = WinFormsThemeManager.Get(ThemeColors.WorkspaceBackground).Color;
			tvTestSuite.DragDropMarkColor = WinFormsThemeManager.Get(ThemeColors.ControlForeground).Color;
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised at the end of OnTestSuiteChanged, after the toolbar, the bindings and the
		/// property grid have been updated.
		/// </summary>
		public event EventHandler TestSuiteChanged;
		public event EventHandler<TestCaseDialogOpeningEventArgs> TestCaseDialogOpening;
		public event EventHandler<DataSourceDialogSavingEventArgs> ManageDataSourceDialogSaving;
		public event EventHandler<TestSuiteSavedEventArgs> TestSuiteSaved;

		#endregion

		#region Properties

		public TestCasePropertyDialog TestCaseDialog { get; private set; }

		/// <summary>
		/// Null when the tree view's model is not a TestSuiteTreeModel. Internally the treeModel
		/// field is used instead.
		/// </summary>
		public TestSuiteTreeModel TreeModel => this.TvTestSuite.Model as TestSuiteTreeModel;

		public TestSuite TestSuite => testSuite;

		public TestSuiteTreeView TvTestSuite => tvTestSuite;

		public ImageButton ImageButtonPlay => imageButtonPlay;

		public SWF.ToolStripMenuItem NewMenuItemAddCodeModule => newMenuItemAddCodeModule;

		public SWF.ToolStripMenuItem NewMenuItemAddExistingModule => newMenuItemAddExistingModule;

		public SWF.ToolStripMenuItem NewMenuItemAddRecordModule => newMenuItemAddRecordModule;

		public SWF.ToolStripMenuItem NewMenuItemAddGroup => newMenuItemAddGroup;

		public SWF.ToolStripMenuItem ContextMenuItemConvertSmartFolderToTestCase => contextMenuItemConvertSmartFolderToTestCase;

		public SWF.ToolStripMenuItem ContextMenuItemNewCode => contextMenuItemNewCode;

		public SWF.ToolStripMenuItem ContextMenuItemNewRecord => contextMenuItemNewRecord;

		public SWF.ToolStripMenuItem ContextMenuItemNewGroup => contextMenuItemNewGroup;

		public SWF.ToolStripMenuItem ContextMenuItemGroupModules => contextMenuItemGroupModules;

		public SWF.ToolStripMenuItem ContextMenuItemPlay => contextMenuItemPlay;

		public SWF.ToolStripMenuItem ContextMenuItemPlayUntil => contextMenuItemPlayUntil;

		public SWF.ToolStripMenuItem ContextMenuItemFindReferences => contextMenuItemFindReferences;

		public SWF.ToolStripMenuItem ContextMenuItemOpen => contextMenuItemOpen;

		public SWF.ToolStripMenuItem ContextMenuExistingModule => contextMenuExistingModule;

		/// <summary>
		/// Converts the tree's primary selected node to its TestSuiteNode. With no selection this
		/// follows whatever ToTestSuiteNode returns for null.
		/// </summary>
		public TestSuiteNode SelectedNode => TestSuiteUtil.ToTestSuiteNode(tvTestSuite.SelectedNode);

		public override TestingTreeView TreeView => tvTestSuite;

		public override ITestSuiteEntryRoot Owner => testSuite;

		public override bool IsDirty => TestSuite.IsDirty;

		/// <summary>
		/// Besides storing the flag, the setter passes it to the suite and then rebuilds the
		/// toolbar, the context menu and the run combo box. Rebuilding the combo box drops or
		/// restores the edit item at its end.
		/// </summary>
		public bool IsReadOnly
        {
			get => isReadOnly;
			set
			{
				isReadOnly = value;

				if (testSuite != null)
					TestSuite.IsReadOnly = value;

				this.SetToolBarAppearance();
				this.SetContextMenuAppearance();
				this.ResetComboBoxRun();
			}
        }

		/// <summary>
		/// The setter disables the button immediately. LoadTestSuiteFromFile reapplies this value
		/// after a reload.
		/// </summary>
		public bool PlayEnabled
        {
			get => playEnabled;
			set
			{
				playEnabled = value;
				imageButtonPlay.Enabled = playEnabled;
			}
        }

		/// <summary>
		/// Enables or disables the run configuration combo box as a whole.
		/// </summary>
		internal bool RunConfigChangeable
        {
			get => runConfigChangeable;
			set
			{
				runConfigChangeable = value;
				comboBoxRun.Enabled = runConfigChangeable;
			}
		}

		internal NodeTextBox NodeTextBoxLabel => nodeTextBoxLabel;

		/// <summary>
		/// Background brushes for test case rows, read from the theme at each paint.
		/// tvTestSuite_RowDraw uses the first one for test cases directly under the model root and
		/// the second for nested ones.
		/// </summary>
		static Brush testSuiteBrush => WinFormsThemeManager.TestSuiteNodeBackground.Brush;
		static Brush testCaseBrush => WinFormsThemeManager.TestCaseNodeBackground.Brush;

		private bool Loaded { get; set; }

		private DataCacheService DataCacheService { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Rebinds the tree to the current testSuite. The old model's TreeModelChanged handler is
		/// removed so a replaced model cannot trigger OnTestSuiteChanged any more. A new model is
		/// built, set as the view's owner and model, and the memento states are refreshed.
		/// EndUpdate runs in finally so painting resumes even if building the model throws. Caches
		/// are loaded afterwards, outside the update bracket.
		/// </summary>
		public override void RefreshModel()
		{
			try
			{
				this.TvTestSuite.BeginUpdate();
				base.RefreshModel();
				if (this.treeModel != null)
					this.treeModel.TreeModelChanged -= treeModel_TreeModelChanged;

				this.treeModel = new TestSuiteTreeModel(this.testSuite);
				this.tvTestSuite.Owner = this.testSuite;
				this.tvTestSuite.Model = this.treeModel;
				this.treeModel.TreeModelChanged += treeModel_TreeModelChanged;
				this.TvTestSuite.RefreshMementoStates();
			}
			finally
			{
				this.TvTestSuite.EndUpdate();
			}

			this.DataCacheService.LoadCachesIfRequired(this.testSuite.DataConnectorCaches);
		}

		/// <summary>
		/// Asks the current tree model to refresh one node. It is used after dialogs change a
		/// single test case or its conditions.
		/// </summary>
		public void RefreshModel(RanorexTreeNode node)
		{
			this.treeModel.Update(node);
		}

		public override void EditSelectedNode()
		{
			// Starts inline label editing. Whether the edit actually opens is decided by
			// nodeTextBoxLabel_IsEditEnabledValueNeeded through IsRenameAllowed.
			if (this.TvTestSuite.SelectedNode != null)
				this.NodeTextBoxLabel.BeginEdit();
		}

		/// <summary>
		/// Reacts to property changes reported through the properties dictionary. If the
		/// update-bindings key is absent, bindings are refreshed. For a value change, the change
		/// event is raised only when the grid shows this suite, one of its entries, or the root
		/// test case wrapper. Otherwise the editor-changed flag decides. For example, a dictionary
		/// holding only the editor-changed key set to true calls OnTestSuiteChanged(true).
		/// </summary>
		public override void UpdateTestingEditor(IDictionary<string, object> properties)
		{
			bool updateBindings = true;

			if (properties.ContainsKey(PropertyUpdateBindingsName))
				updateBindings = (bool)properties[PropertyUpdateBindingsName];

			if (properties.ContainsKey(PropertyValueChangedName))
			{
				if (this.PropertyGrid != null
					&& (this.PropertyGrid.SelectedObject is TestSuite ||
						this.PropertyGrid.SelectedObject is TestSuiteEntry && ((TestSuiteEntry) this.PropertyGrid.SelectedObject).Root == this.TestSuite ||
						this.PropertyGrid.SelectedObject is RootTestCasePropertyWrapper wrapper && wrapper.testSuite != null))
					this.OnTestSuiteChanged(updateBindings);
			}
			else
			{
				var setModified = false;

				if (properties.ContainsKey(PropertyEditorChangedName))
					setModified = (bool)properties[PropertyEditorChangedName];

				if (setModified)
					this.OnTestSuiteChanged(updateBindings);
			}
		}

		public override void UpdatePropertyGrid()
		{
			// Does nothing until the control has loaded or while no property grid is attached.
			if (this.PropertyGrid == null || !this.Loaded)
				return;

			TestCaseNode selectedNode = TestSuiteUtil.ToTestSuiteEntry(this.tvTestSuite.SelectedNode) as TestCaseNode;
			// The root test case stands for the suite itself. The grid shows a wrapper with
			// suite-level report settings instead of the entry's own properties.
			if (selectedNode != null && selectedNode.IsRootTestCase)
			{
				var wrapper = new RootTestCasePropertyWrapper(selectedNode.TestSuite, selectedNode);
				this.PropertyGrid.SelectedObject = wrapper;
				return;
			}

			base.UpdatePropertyGrid();
		}

		/// <summary>
		/// Saving that shows a message box on failure instead of throwing.
		/// </summary>
		public string SaveTestSuiteFile(bool forceSaveAs, Stream stream)
		{
			return SaveTestSuiteFile(forceSaveAs, stream, true);
		}

		/// <summary>
		/// Returns the file name written, or null when nothing was saved or saving failed.
		/// OnTestSuiteSaved runs only on a non-null name. It disables the Save button and raises
		/// TestSuiteSaved. With catchErrors false the exception propagates to the caller instead of
		/// the message box being shown.
		/// </summary>
		public string SaveTestSuiteFile(bool forceSaveAs, Stream stream, bool catchErrors)
		{
			try
			{
				var fileName = testSuite.SaveToFile(stream, forceSaveAs);
				if (fileName != null) this.OnTestSuiteSaved(fileName);
				return fileName;
			}
			catch (Exception e)
			{
				if (!catchErrors) throw;

				MessageBox.Show(
					"An error occurred while saving test suite file '" + testSuite.FileName + "'. " + ExceptionHelper.GetExceptionFullMessage(e),
					"Saving test suite failed",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				return null;
			}
		}

		/// <summary>
		/// Offers to save unsaved changes first. Yes saves with forceSaveAs true, No continues
		/// without saving, and Cancel aborts the load. A null fileName skips loading after the
		/// prompt.
		/// </summary>
		public void LoadTestSuiteFromFile(string fileName)
		{
			if (IsDirty)
			{
				DialogResult dialogResult = ShowSaveChangesDialog();
				if (dialogResult == DialogResult.Yes)
					SaveTestSuiteFile(true, null);
				else if (dialogResult == DialogResult.Cancel)
					return;
			}

			if (fileName != null)
				LoadTestSuiteFromFile(fileName, true);
		}

		public bool LoadTestSuiteFromFile(string fileName, bool catchErrors)
		{
			return this.LoadTestSuiteFromFile(fileName, (Stream)null, catchErrors);
		}

		/// <summary>
		/// The steps run in a required order. Solution settings for the suite's folder are
		/// registered before deserializing, in runner mode only. RefreshModel binds the new suite.
		/// The undo stack is reset so the previous suite cannot be restored by Undo. The run combo
		/// box is rebuilt from the new suite's configurations. On success it returns true.
		/// </summary>
		public bool LoadTestSuiteFromFile(string fileName, Stream stream, bool catchErrors = true)
		{
			try
			{
				this.LoadSolutionSettingsIfStandaloneTestSuiteRunner(fileName);

				testSuite = TestSuite.DeserializationHelper.CreateFromFile(fileName, stream);

				RefreshModel();

				tvTestSuite.ResetUndoStack();
				ResetComboBoxRun();
				imageButtonPlay.Enabled = this.playEnabled;
				imageButtonManageDataSource.Enabled = true;
				return true;
			}
			catch (Exception e)
			{
				if (!catchErrors) throw;

				// A missing file gets its own message. Any other failure names the file and
				// includes the full exception text. In both cases false is returned instead of
				// rethrowing.
				if (e is FileNotFoundException)
					MessageBox.Show(String.Format(Localization.TestSuiteEditorFileNotFoundFailMessage1A, ExceptionHelper.GetExceptionFullMessage(e)),
						TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					MessageBox.Show(String.Format(Localization.TestSuiteEditorLoadingFailMessage2A, fileName, ExceptionHelper.GetExceptionFullMessage(e)),
						Localization.TestSuiteEditorLoadingFailHeader, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Read directly from the check box. UpdateMaintenanceModeBanner reacts to the same box by
		/// moving the layout.
		/// </summary>
		internal bool MaintenanceModeEnabled => maintenanceModeCheckBox.Checked;

		#endregion

		#region Methods - IDataCacheView

		bool IDataCacheView.LoadRowsRequired(DataConnectorConfigWrapper dataConfig)
		{
			// This view never asks DataCacheService to load the data rows of a connector.
			return false;
		}

		void IDataCacheView.OnBeforeLoadExecute(BackgroundJobContext context, DataCache dataCache, int remainingJobs)
		{
			// Cancels queued load jobs once the control is being torn down, so no job starts
			// against a disposed view.
			if (Disposing || IsDisposed)
				context.Cancel();
		}

		/// <summary>
		/// Null-safe chain. When either the suite or its data connector manager is missing, an
		/// empty sequence is returned.
		/// </summary>
		IEnumerable<string> IDataCacheView.DataFiles => testSuite?.DataConnectorManager?.UsedDataConnectorFiles ?? Enumerable.Empty<string>();

		/// <summary>
		/// Work that touches the UI goes through BeginInvoke so it runs on the UI thread. A
		/// canceled load only repaints. Otherwise the connectors are refreshed when a job took over
		/// one second or when it was the last job. For example, three 200 ms jobs skip the refresh
		/// for the first two and refresh on the third (remainingJobs 0). Only that final pass
		/// raises OnTestSuiteChanged, so bindings are recomputed once per batch.
		/// </summary>
		void IDataCacheView.OnLoadComplete(
			BackgroundJobContext context,
			DataCache dataCache,
			Exception loadException,
			long elapsedMilliseconds,
			int remainingJobs)
		{
			if (Disposing || IsDisposed)
				return;

			if (context.Canceled)
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					this.TvTestSuite.FullUpdate();
				}));
				return;
			}

			if (elapsedMilliseconds > 1000 || remainingJobs == 0)
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					//There might be DataConnectors that get removed because they do not point to existing files
					//(that would be null), or are cyclical includes.
					DataConnectorManager.RefreshTestCasesDataConnector(TestSuite);
					TvTestSuite.Invalidate();
					if (remainingJobs == 0)
						OnTestSuiteChanged(true);
				}));
			}
		}

		/// <summary>
		/// Reloads only the caches that read the given externally modified file.
		/// </summary>
		void IDataCacheView.OnReloadExternModifiedFileRequested(string fileName)
		{
			this.DataCacheService.LoadCachesByFileName(TestSuite.DataConnectorManager.DataConnectorCaches, fileName);
		}

		/// <summary>
		/// Explicit interface members that pass through the control's own state to
		/// DataCacheService.
		/// </summary>
		bool IDataCacheView.ContainsFocus => base.ContainsFocus;

		bool IDataCacheView.IsHandleCreated => base.IsHandleCreated;

		#endregion

		/// <summary>
		/// Replaces the selected sibling modules with one module group leaf placed at the position
		/// of the first one. The out list receives copies of the modules in index order. Each
		/// distinct data binding of the originals becomes one group variable named group name plus
		/// binding name; for example, group "Login" and binding "User" give "LoginUser". The
		/// variable is registered on moduleGroupNode together with every module variable that used
		/// the binding, and it is bound on the new leaf. Returns null, with an empty list, when no
		/// modules are selected.
		/// </summary>
		public ModuleGroupLeaf GroupSelectedModules(
			ModuleGroupNode moduleGroupNode,
			out IList<TestModuleLeaf> modules)
		{
			// Index order fixes both the insertion position and the order of the copies. Selection
			// mode MultiSameParent keeps all selected nodes under one parent.
			var selectedNodes = TestSuiteUtil.GetIndexSortedNodesAdv(tvTestSuite.SelectedNodes);
			var selectedEntries = TestSuiteUtil.GetTestSuiteEntries<TestModuleLeaf>(selectedNodes);
			modules = new List<TestModuleLeaf>();

			//should never happen TestSuiteNode_GroupSelectedModulesClick() is only called when all nodes are modules
			if (selectedEntries.Count <= 0)
				return null;

			// The parent and index come from the lowest-indexed selected entry. The group takes
			// the place of the first selected module.
			TestSuiteNode node = TestSuiteUtil.ToTestSuiteNode(selectedNodes[0].Parent);
			int index = selectedEntries[0].Index;

			var moduleGroupLeaf = new ModuleGroupLeaf
			{
				NameInternal = moduleGroupNode.Name,
				ModuleGuid = moduleGroupNode.Id
			};

			// Groups the module variables by binding, in selection order. A list's position
			// identifies which module a variable belongs to.
			var itemMap = new Dictionary<IDataBindingInfo, ModuleVarItemList>();
			foreach (TestModuleLeaf module in selectedEntries)
			{
				//create copy of each module, to retain proper order to be possibly undone
				var moduleCopy = (TestModuleLeaf)TestSuiteEntryUtil.CreateCopy(module, module.Root);

				//insert the new module copy into the list that is inserted into ModuleGroup
				modules.Add(moduleCopy);

				//change Id of moduleVarItem
				UpdateModuleVarItems(module.DataBindingMap, moduleCopy.Id);

				foreach (KeyValuePair<ModuleVarItem, IDataBindingInfo> pair in module.DataBindingMap)
				{
					if (!itemMap.ContainsKey(pair.Value))
						itemMap[pair.Value] = new ModuleVarItemList();

					//restore correct order for bindings
					itemMap[pair.Value].Add(pair.Key);
				}
			}

			foreach (KeyValuePair<IDataBindingInfo, ModuleVarItemList> pair in itemMap)
			{
				//the binding for one group variable can be applied to multiple module variables;
				//the index of each ModuleVarItem in the ModuleVarItemList for the variable defines the module
				var moduleGroupVar = new ModuleGroupVariable(
					moduleGroupNode.Name + pair.Key.Name,
					null,
					null,
					moduleGroupNode.Name,
					"ModuleGroupDefaultValue");

				// no binding id yet; module itself is not inserted yet;
				moduleGroupNode.ModuleGroupVariableBindings.Add(moduleGroupVar, pair.Value);


				//The value of ModuleVarItem module index is the address of a ModuleGroup or Module.
				//Explicitly setting ModuleIndex and ModuleId for consistency.
				var moduleVarItem = new ModuleVarItem(
					moduleGroupVar.Name,
					moduleGroupVar.Id,
					null,
					moduleGroupNode.Name,
					String.Empty,
					String.Empty);

				IDataBindingInfo binding = pair.Key;

				moduleGroupLeaf.AddDataBinding(moduleVarItem, binding);
			}

			// The group is inserted first and the original nodes are removed afterwards. Removal
			// does not move the group away from the position computed from the first selected
			// module.
			treeModel.InsertNode(moduleGroupLeaf, node, index, false);

			tvTestSuite.RemoveNodesAdv(selectedNodes.ToArray());
			TreeModel.OnTreeModelChanged();

			return moduleGroupLeaf;
		}

		/// <summary>
		///     Inserts a node, selects and expands its parent, makes it visible and enters rename mode.
		/// </summary>
		/// <param name="info">Where to insert the node.</param>
		/// <param name="nodeToInsert">The node to insert.</param>
		public void InsertNode(InsertionInfo info, TestSuiteEntry nodeToInsert)
		{
			// Expands the target parent so the new node is visible. Before insertion, the new
			// entry inherits the parent's check state: an unchecked parent gives Unchecked, and a
			// checked or indeterminate parent gives Checked. Nothing is copied when the parent or
			// the new entry is not checkable. After insertion the node is selected and put into
			// rename mode.
			nodeToInsert.CheckNotNull(nameof(nodeToInsert));

			TestingTreeView.ExpandNode(info.InsertionParent.TreeNodeAdv);

			// the checkstate to use for the parent
			var parentCheckState = (info.InsertionParent.TestSuiteEntry as ICheckableEntryHost)
				?.CheckableEntry?.CheckState;

			// get the host of the nodeToInsert
			var nodeToInsertHost = nodeToInsert as ICheckableEntryHost;

			// adjust check states
			if (nodeToInsertHost != null && parentCheckState.HasValue)
			{
				var checkState = parentCheckState.Value == CheckState.Unchecked
					? CheckState.Unchecked
					: CheckState.Checked;

				nodeToInsertHost.CheckableEntry.SetCheckState(checkState, true);
			}

			treeModel.InsertNode(nodeToInsert, info.InsertionParent.TestSuiteNode, info.InsertionIndex, true);
			SelectAndEditNode(nodeToInsert);
		}

		internal void OnManageDataSourceDialogSaving(DataSourceDialogSavingEventArgs args)
		{
			// Lets the host observe or alter the data source dialog before it saves.
			ManageDataSourceDialogSaving?.Invoke(this, args);
		}

		/// <summary>
		/// Does nothing until the pad exists and the editor has loaded, or while disposing. With
		/// nothing selected the pad shows an empty model. Otherwise it shows the selected entries
		/// with autobind options and a callback that opens the property dialog on tab 2.
		/// </summary>
		internal void UpdateDataBindingPadView()
		{
			if (!DataBindingViewService.IsDataBindingPadCreated || !this.Loaded || this.Disposing)
				return;

			if (this.TreeView.SelectedEntries.Count == 0)
			{
				DataBindingViewService.UpdateView(DataBindingPadViewModel.CreateEmptyDataBindingModel());
				return;
			}

			DataBindingViewService.UpdateView(
				DataBindingPadViewModel.CreateDataBindingModelForTestSuiteEntry(
					this.TreeView.SelectedEntries,
					() => this.OpenTestCasePropertyDialog(2),
					this.GetAutobindProperties(),
					this.CanAutoBindSelectedItems()));
		}

		/// <summary>
		/// Combo box items run in parallel with the run configuration list by index. The item is
		/// replaced and reselected so the new text shows. Reselecting raises SelectedIndexChanged.
		/// </summary>
		internal void RenameTestRunConfig(int index, string newName)
		{
			testSuite.rcm.GetConfigAt(index).Name = newName;
			comboBoxRun.Items.RemoveAt(index);
			comboBoxRun.Items.Insert(index, newName);
			comboBoxRun.SelectedIndex = index;
		}

		/// <summary>
		/// A new configuration goes just before the last combo item, where the edit item sits. For
		/// example, with two configurations and the edit item, Count is 3; the new name goes to
		/// index 2 and the edit item moves to 3. FireNodesChanged repaints the check states.
		/// </summary>
		internal int AddTestRunConfig(string runName)
		{
			var runConfig = new TestSuiteRunConfig(runName, testSuite);
			testSuite.rcm.AddRunConfig(runConfig);

			// insert before the edit item
			int index = comboBoxRun.Items.Count - 1;
			comboBoxRun.Items.Insert(index, runName);
			comboBoxRun.SelectedIndex = index;
			treeModel.FireNodesChanged();
			return index;
		}

		/// <summary>
		/// Removes the configuration and its combo item at the same index, keeping both lists
		/// aligned.
		/// </summary>
		internal void RemoveTestRunConfig(int index)
		{
			testSuite.rcm.RemoveRunConfigAt(index);
			comboBoxRun.Items.RemoveAt(index);
			treeModel.FireNodesChanged();
		}

		/// <summary>
		/// Icon values are resolved per node at paint time, because these NodeIcon controls run in
		/// VirtualMode.
		/// </summary>
		private static void nodeIcon_ValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			TestSuiteUtil.SetModuleGrayscaleIcon(e);
		}

		private static void nodeConditionIcon_ValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			TestSuiteUtil.SetModuleConditionIcon(e);
		}

		private static void nodeIntegrationIcon_ValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			TestSuiteUtil.SetModuleIntegrationIcon(e);
		}

		private static void nodeTestData_DrawText(object sender, DrawEventArgs e)
		{
			//debugging note: e.Model is null, because of MouseTrap.Invoke in WndProc
			//in TreeControl.cs(269)
			var dataBindingTextBox = e.Control as NodeDataBindingTextBox;
			if (dataBindingTextBox != null)
				TestSuiteUtil.SetModuleEnableDisableStyle(e, dataBindingTextBox);
		}

		/// <summary>
		/// Test data is never edited inline. Double-clicking that column opens the property dialog
		/// instead, through tvTestSuite_NodeMouseDoubleClick.
		/// </summary>
		private static void nodeTestData_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			e.Value = false;
		}

		/// <summary>
		/// Picks the font by entry kind: the module font (with enabled or disabled styling) for
		/// modules and containers, the test case font for test cases and smart folders, and the
		/// folder font for anything else. Selection text colors are applied last.
		/// </summary>
		private static void nodeTextBoxLabel_DrawText(object sender, DrawEventArgs e)
		{
			var node = TestSuiteUtil.ToTestSuiteEntry(e.Node);

			if (TestSuiteUtil.IsModuleOrContainer(node))
			{
				e.Font = TestingTreeView.ModuleFont;
				TestSuiteUtil.SetModuleEnableDisableStyle(e);
			}
			else if (node is TestCaseNode)
				e.Font = TestingTreeView.TestCaseFont;
			else
				e.Font = TestingTreeView.TestFolderFont;

			ControlsUtil.DrawTextSelectionColor(e);
		}

		/// <summary>
		/// Comments always use the comment font, dimmed in the same way as disabled modules.
		/// </summary>
		private static void nodeTextBoxComment_DrawText(object sender, DrawEventArgs e)
		{
			e.Font = ControlsUtil.CommentFont;
			TestSuiteUtil.SetModuleEnableDisableStyle(e);
		}

		private static int SiblingIndexForInsertAfter(ref TestSuiteNode node, ref TestSuiteEntry entry)
		{
			int index = entry.Index + 1;
			entry = entry.Parent;
			node = node.Parent;
			return index;
		}

		/// <summary>
		/// The keys are copied to a list first because the dictionary is modified during the loop.
		/// Each ModuleVarItem key is replaced by a new instance that carries newModuleId and keeps
		/// the same binding. GroupSelectedModules calls this on the original modules' maps with the
		/// copy's id, so the items gathered afterwards point at the copies.
		/// </summary>
		private static void UpdateModuleVarItems(IDictionary<ModuleVarItem, IDataBindingInfo> dataBindings, CaseInsensitiveString newModuleId)
		{
			var items = new ModuleVarItemList();
			foreach (KeyValuePair<ModuleVarItem, IDataBindingInfo> pair in dataBindings)
				items.Add(pair.Key);

			foreach (ModuleVarItem item in items)
			{
				IDataBindingInfo binding = dataBindings[item];
				dataBindings.Remove(item);
				var newItem = new ModuleVarItem(item.Name, item.Id, newModuleId, item.ModuleName, item.ModulePath, item.FullModuleName);
				dataBindings[newItem] = binding;
			}
		}

		private static void DescendToAppropriateEntry(ref TestSuiteNode node, ref TestSuiteEntry entry)
		{
			var container = entry as TestSuiteEntryContainer;
			var module = new TestModuleLeaf();
			while (container != null
				&& !container.IsInsertChildHierarchyAllowed(module, container.Children.Count).IsAllowed
				&& container.Children.Any()
				&& node.Nodes.Any())
			{
				entry = container.Children[0];
				node = (TestSuiteNode)node.Nodes[0];
				container = entry as TestSuiteEntryContainer;
			}
		}

		/// <summary>
		/// Used to decide whether Enable or Disable appear in the context menu. As soon as any
		/// selected node is neither a module nor a module container, both results stay false.
		/// Otherwise the modules and the descendant modules of containers are collected. A disabled
		/// one shows Enable and an enabled one shows Disable, so a mixed selection shows both.
		/// </summary>
		private static void IsEnableDisableVisible(IEnumerable<TreeNodeAdv> nodes, out bool enableVisible, out bool disableVisible)
		{
			enableVisible = disableVisible = false;
			var modules = new List<TestModuleLeaf>();
			foreach (TreeNodeAdv node in nodes)
			{
				var entry = TestSuiteUtil.ToTestSuiteEntry(node);
				if (entry is TestModuleLeaf || entry is ITestSuiteModuleContainer)
				{
					if (entry is TestModuleLeaf module)
						modules.Add(module);

					TestSuiteEntryHierarchy.AddDescendantEntries<TestModuleLeaf>(modules, entry as TestSuiteEntryContainer);
				}
				else
					return;
			}

			foreach (TestModuleLeaf module in modules)
			{
				if (module.Enabled)
					disableVisible = true;
				else
					enableVisible = true;
			}
		}

		/// <summary>
		/// When the node's parent entry is a module container, the container's own parent is
		/// returned instead. The move then targets the enclosing entry and not the container. The
		/// node must have a parent whose Tag is a TestSuiteNode.
		/// </summary>
		private static TreeNodeAdv GetCorrectParent(TreeNodeAdv node)
		{
			if (((TestSuiteNode)node.Parent.Tag).Entry is ITestSuiteModuleContainer)
				return node.Parent.Parent;

			return node.Parent;
		}

		private void nodeTextBoxComment_CreateEditorEvent(object sender, NodeTextEditorAdv.CreateEditorEventArgs e)
		{
			// Switches the comment editor to multi-line. IsSetTextAlreadyHandled stops the editor
			// control from setting the text a second time.
			TestSuiteUtil.SetMultiLineComment(e, tvTestSuite);
			e.IsSetTextAlreadyHandled = true;
		}

		private void nodeTextBoxComment_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			// Test case comments are not edited inline. Double-clicking them opens the property
			// dialog with the comment editor focused.
			e.Value = !this.IsReadOnly && !(TestSuiteUtil.ToTestSuiteEntry(e.Node) is TestCaseNode);
		}

		private void nodeCheckBox_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			e.Value = !this.IsReadOnly;
		}

		private void searchHelper_SearchUpdated(object sender, EventArgs e)
		{
			tvTestSuite.FullUpdate();
		}

		/// <summary>
		/// Dispatches a double-click by the column control that was hit. The integration icon opens
		/// the entry's navigation link in the default application when the overlay service has one.
		/// On test cases, test data opens tab 2, the comment opens tab 0 with the comment focused,
		/// and the condition icon opens tab 4. On other entries the comment is edited inline and a
		/// module's test data opens tab 2. Setting Handled stops the tree's default double-click
		/// behavior.
		/// </summary>
		private void tvTestSuite_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
		{
			var entry = TestSuiteUtil.ToTestSuiteEntry(e.Node);

			if (e.Control == nodeIntegrationIcon)
			{
				Opt<NavLink> maybeNavLink = Ranorex.Libs.Services.Locator.GetInstance<IAggregateOverlayService>().GetNavLink(entry);

				if (maybeNavLink.HasValue)
				{
					var processService = new ProcessService();
					processService.LaunchInDefaultApplication(maybeNavLink.Value.Uri);

					e.Handled = true;
				}
			}
			else if (entry is TestCaseNode)
			{
				if (e.Control.Equals(nodeTestData))
				{
					this.OpenTestCasePropertyDialog(2);
					e.Handled = true;
				}
				else if (e.Control.Equals(nodeTextBoxComment))
				{
					OpenTestCasePropertyDialog(0, true);
					e.Handled = true;
				}
				else if (e.Control == nodeConditionIcon)
				{
					OpenTestCasePropertyDialog(4);
					e.Handled = true;
				}
			}
			else
			{
				//node is module
				if (e.Control.Equals(nodeTextBoxComment))
				{
					nodeTextBoxComment.BeginEdit();
					e.Handled = true;
				}
				else if (entry is TestModuleLeaf && e.Control.Equals(nodeTestData))
				{
					OpenTestCasePropertyDialog(2);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Waits for pending background cache loads under a modal progress dialog, polling every 10
		/// ms. The first cancel by the user cancels the loads once. Any remaining loads are then
		/// canceled outright. File watching is off while the dialog is open and comes back on in
		/// finally, even on an exception. If the dialog changed data, the selected node and its
		/// condition-enabled descendants are refreshed, connectors and caches are rebuilt, and a
		/// change is raised with the modified ids. Otherwise the canceled caches are simply
		/// reloaded.
		/// </summary>
		private void OpenTestCasePropertyDialog(int tabIndex, bool focusCommentEditor = false)
		{
			if (this.SelectedNode == null)
				return;

			using (Utils.IBackgroundProgressDialog pd = ProgressDialogFactory.GetBackgroundThreadProgressDialog("Test suite", true, true, 2000))
			{
				var task = pd.ProgressTask;
				task.Text = "Pending load operation. Please wait...";
				var isCancelling = false;
				while (this.DataCacheService.IsBusy)
				{
					pd.WaitModal(10);
					if (task.Canceled && !isCancelling)
					{
						isCancelling = true;
						pd.UpdateProgress(
							"Canceling pending load operation. Please wait...",
							0,
							0);
						this.DataCacheService.CancelPendingDataLoad();
					}
				}
			}

			// testSuite is null after Cleanup. The control may have been torn down while this
			// method waited.
			if (this.testSuite == null)
				return;

			this.DataCacheService.CancelPendingDataLoad();

			IList<CaseInsensitiveString> deficitIds = null;

			IList<DataConnectorConfigWrapper> tempList = new List<DataConnectorConfigWrapper>();
			bool hasModifiedData;
			try
			{
				this.DataCacheService.FileWatchEnabled = false;
				using (var dialog = new TestCasePropertyDialog(this.ideService, this, focusCommentEditor))
				{
					dialog.tabControlProperties.SelectedIndex = tabIndex;

					OnTestCaseDialogOpening(dialog);
					dialog.ShowDialog(this);

					hasModifiedData = dialog.HasModifiedData;

					if (hasModifiedData)
					{
						// A copy of the dialog's configurations is taken before the dialog is
						// disposed at the end of the using block.
						tempList = TestSuiteUtil.CopyDataConnectorConfigList(dialog.DataConnectorConfigList, false);

						deficitIds = dialog.EffectiveModifiedDataIds;
					}
				}
			}
			finally
			{
				this.DataCacheService.FileWatchEnabled = true;
			}

			if (hasModifiedData)
			{
				// Conditions may refer to the changed data, so descendant nodes with conditions
				// enabled are refreshed as well as the selected node.
				this.RefreshModel(this.SelectedNode);
				this.SelectedNode.Nodes.Flatten(n => n.Nodes)
					.Where(n => n.Tag is IConditionContainer && ((IConditionContainer)n.Tag).IsConditionEnabled)
					.ForAll(n => this.RefreshModel(n));

				// we have to set the DataConnectors from the corresponding DataConnectorConfigs at least,
				// because reloading might have thrown an exception
				TestSuiteUtil.SetDataConnectors(tempList, this.TestSuite);
				//Reload caches as there might be a new database connection to take data from
				DataConnectorManager.RefreshTestCasesDataConnector(TestSuite);
				this.DataCacheService.LoadConfigsIfRequired(tempList);

				this.UpdatePropertyGrid();
				this.UpdateDataBindingPadView();
				OnTestSuiteChanged(true, deficitIds);
			}
			else
			{
				this.DataCacheService.LoadCachesIfRequired(this.testSuite.DataConnectorManager.DataConnectorCaches);
			}
		}

		/// <summary>
		/// Every structural change from the model counts as a suite change that also refreshes data
		/// bindings.
		/// </summary>
		private void treeModel_TreeModelChanged(object sender, EventArgs e)
		{
			OnTestSuiteChanged(true);
		}

		/// <summary>
		/// Widens the row rectangle by the horizontal scroll offset so the fill spans the
		/// scrolled-out columns too. Only entries whose exact type is TestCaseNode are filled;
		/// smart folders are a subtype and stay unfilled. A test case directly under the model root
		/// gets the suite brush, and nested ones get the test case brush. Grid lines and search
		/// highlighting are drawn over the fill.
		/// </summary>
		private void tvTestSuite_RowDraw(object sender, TreeViewRowDrawEventArgs e)
		{
			Rectangle rowRect = e.RowRect;
			rowRect.Width = tvTestSuite.Width + tvTestSuite.OffsetX;

			TestSuiteNode node = TestSuiteUtil.ToTestSuiteNode(e.Node);
			if (node != null && node.Entry.GetType() == typeof(TestCaseNode))
			{
				if (ReferenceEquals(node.Parent, treeModel.Root))
					e.Graphics.FillRectangle(testSuiteBrush, rowRect);
				else
					e.Graphics.FillRectangle(testCaseBrush, rowRect);
			}

			ControlsUtil.DrawGridLinesInTreeView(e, TvTestSuite, this.ClientRectangle.Width);
			searchHelper.OnDrawRow(e, rowRect);
		}

		private void OnTestCaseDialogOpening(TestCasePropertyDialog dialog)
		{
			TestCaseDialogOpening?.Invoke(this, new TestCaseDialogOpeningEventArgs(dialog));
		}

		private void OnTestSuiteSaved(string fileName)
		{
			// After a successful save nothing is pending, so Save is greyed out until the next
			// change re-enables it.
			toolStripButtonSave.Enabled = false;
			TestSuiteSaved?.Invoke(this, new TestSuiteSavedEventArgs(fileName));
		}

		private void OnTestSuiteChanged(bool updateDataBindings)
		{
			OnTestSuiteChanged(updateDataBindings, null);
		}

		/// <summary>
		/// The undo state is recorded before anything else reads the suite. For the duration of the
		/// updates, the suite's working directory is set to its file's folder, and it is restored
		/// in finally even if an update throws. Data bindings, and any nodes with enabled
		/// conditions, are refreshed only when requested and the suite is dirty. effectiveDataIds
		/// limits that refresh when a dialog reports which data changed.
		/// </summary>
		private void OnTestSuiteChanged(bool updateDataBindings, IList<CaseInsensitiveString> effectiveDataIds)
		{
			var undoStack = tvTestSuite.UndoStack;
			undoStack.UpdateState(testSuite);
			UpdateDataBindingPadView();

			string previousWorkingDirectory = TestSuite.WorkingDirectory;
			TestSuite.WorkingDirectory = Path.GetDirectoryName(TestSuite.FileName);
			try
			{
				tvTestSuite.FullUpdate();

				toolStripButtonUndo.Enabled = undoStack.CanUndo && !this.IsReadOnly;
				toolStripButtonRedo.Enabled = undoStack.CanRedo && !this.IsReadOnly;
				toolStripButtonSave.Enabled = !this.IsReadOnly && IsDirty;
				toolStripButtonPaste.Enabled = !this.IsReadOnly && tvTestSuite.IsPasteAllowed();

				// Save As becomes available after the first change and is never disabled here
				// again.
				if (!toolStripButtonSaveAs.Enabled)
					toolStripButtonSaveAs.Enabled = true;

				if (updateDataBindings && IsDirty)
				{
					testSuite.DataBindingManager.RefreshDataBindingsTestSuiteChanged(effectiveDataIds);
					tvTestSuite.AllNodes
						.Select(n => TestSuiteUtil.ToTestSuiteNode(n))
						.Where(n => n.Tag is IConditionContainer && ((IConditionContainer)n.Tag).IsConditionEnabled)
						.ForAll(n => this.RefreshModel(n));
				}

				UpdatePropertyGrid();

				TestSuiteChanged?.Invoke(this, EventArgs.Empty);

				OnSelectedObjectsChanged();
			}
			finally
			{
				TestSuite.WorkingDirectory = previousWorkingDirectory;
			}
		}

		private void contextMenuStripNew_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// Clears the New button's pressed look when its drop-down closes, unless the mouse is
			// still over the button. Both the toolbar and the tree are repainted.
			if (!imageButtonNew.Bounds.Contains(this.PointToClient(Ranorex.Mouse.Position)) && imageButtonNew.Selected)
				imageButtonNew.Selected = false;

			toolStripBar.Invalidate();
			tvTestSuite.Invalidate();
		}

		/// <summary>
		/// Object shown in the property grid when the root test case is selected. It exposes
		/// suite-level report settings and the root test case's comment under the grid labels given
		/// by DisplayName. Properties without a setter appear read-only. PlaceScreenshotsInFolder
		/// always returns true.
		/// </summary>
		private class RootTestCasePropertyWrapper
        {
			/// <summary>
			/// Public so UpdateTestingEditor can check it to see whether a grid change belongs to a
			/// suite.
			/// </summary>
			public readonly TestSuite testSuite;
			private readonly TestCaseNode testCase;

			internal RootTestCasePropertyWrapper(TestSuite testSuite, TestCaseNode testCase)
			{
				this.testSuite = testSuite;
				this.testCase = testCase;
			}

			[DisplayName("Auto save interval (seconds)")]
			public uint ReportWriteIntervalSeconds
            {
				get => this.testSuite.ReportSettings.ReportWriteIntervalSeconds;
				set
				{
					this.testSuite.ReportSettings.ReportWriteIntervalSeconds = value;
				}
            }

			public string Description
            {
				get => this.testCase.Comment;
				set => this.testCase.Comment = value;
            }

			[DisplayName("Enable report")]
			public bool EnableReport
            {
				get => this.testSuite.ReportSettings.ReportEnabled;
				set => this.testSuite.ReportSettings.ReportEnabled = value;
            }

			[DisplayName("Place screenshots in folder")]
			public bool PlaceScreenshotsInFolder => true;

			[DisplayName("Report file")]
			public string ReportFormatString => this.testSuite.ReportSettings.ReportFormatString;

			[DisplayName("Report file directory")]
			public string ReportDirectoryName => this.testSuite.ReportSettings.ReportDirectoryName;

			[DisplayName("Report level")]
			[TypeConverter(typeof(TestSuiteReportLevelConverter))]
			public ReportLevel ReportLevel
            {
				get => this.testSuite.ReportLevel;
				set => this.testSuite.ReportLevel = value;
            }

			[DisplayName("Report template folder")]
			public string ReportTemplateFolder => this.testSuite.ReportSettings.ReportTemplateFolder;

			[DisplayName("Report timestamp")]
			public ReportTimeOption ReportTime
            {
				get => this.testSuite.ReportSettings.ReportTime;
				set => this.testSuite.ReportSettings.ReportTime = value;
            }

			[DisplayName("Show progress dialog")]
			public bool ShowProgressDialog
            {
				get => this.testSuite.ShowProgressDialog;
				set => this.testSuite.ShowProgressDialog = value;
            }

			[DisplayName("Warn for unbound variables")]
			[TypeConverter(typeof(WarnUnboundVariablesConverter))]
			public bool? WarnUnboundVariables
            {
				get => this.testSuite.WarnUnboundVariables;
				set => this.testSuite.WarnUnboundVariables = value;
            }

			[DisplayName("User run label")]
			public string UserRunLabel
            {
				get => this.testSuite.UserRunLabel;
				set => this.testSuite.UserRunLabel = value;
			}
		}

		/// <summary>
		/// Builds the context menu from a snapshot of the selection taken in the constructor.
		/// BuildMenu re-adds the editor's existing menu item instances to a menu that
		/// SetContextMenuAppearance has just cleared. Each Add step decides for itself whether its
		/// items apply and puts a separator before them.
		/// </summary>
		private class ContextMenuBuilder
		{
			public ContextMenuBuilder(TestSuiteEditor editor)
			{
				editor.CheckNotNull(nameof(editor));

				this.Editor = editor;
				this.SelectedNodes = this.Editor.tvTestSuite.SelectedNodes;
				this.SelectedNode = this.Editor.tvTestSuite.SelectedNode;
				this.SelectedEntry = TestSuiteUtil.ToTestSuiteEntry(this.SelectedNode);
				this.IsStudioMode = this.Editor.ideService.IsStudioMode;
				// Counts the enumerable, so multi-selection flags are computed once per build.
				this.IsExactlyOneNodeSelected = this.SelectedNodes.Count() == 1;
				this.IsSelectedNodeASmartFolder = this.IsExactlyOneNodeSelected && this.SelectedEntry is SmartFolderNode;
				this.IsSelectedNodeATestCase = this.IsExactlyOneNodeSelected && this.SelectedEntry is TestCaseNode;
				this.IsSelectedNodeATestModuleLeaf = this.IsExactlyOneNodeSelected && this.SelectedEntry is TestModuleLeaf;
				this.IsReadOnly = this.Editor.IsReadOnly;

				bool allNodesAreModules = TestSuiteUtil.IsAssignableFromAllNodes(this.SelectedNodes, typeof(TestModuleLeaf));
				// Grouping and moving to setup or teardown require an editable suite in studio
				// mode with only modules selected.
				this.IsModulesEditAllowed = !this.IsReadOnly && allNodesAreModules && this.IsStudioMode;
			}

			private TestSuiteEditor Editor { get; }

			private TreeNodeAdv SelectedNode { get; }

			private IEnumerable<TreeNodeAdv> SelectedNodes { get; }

			private TestSuiteEntry SelectedEntry { get; }

			private bool IsExactlyOneNodeSelected { get; }

			private bool IsSelectedNodeASmartFolder { get; }

			private bool IsSelectedNodeATestCase { get; }

			private bool IsSelectedNodeATestModuleLeaf { get; }

			private bool IsReadOnly { get; }

			private bool IsStudioMode { get; }

			private bool IsModulesEditAllowed { get; }

			private SWF.ToolStripItemCollection MenuStripItems => this.Editor.contextMenuStrip.Items;

			/// <summary>
			/// The calls run in display order; reordering them reorders the menu.
			/// </summary>
			public void BuildMenu()
			{
				this.AddRunEntires();
				this.AddOpenFindReferenceEntries();
				this.AddDataEntries();
				this.CreateAddNewContextMenu();
				this.CreateAddSetupTearDownEntries();
				this.AddExpandCollapseEntries();
				this.AddGrouModulesEntries();
				this.AddCutCopyPasteDeleteEntries();
				this.AddConvertSmartFolderToTestCaseEntry();
				this.AddRename();
				this.AddMoveToSetupTearDownEntries();
				this.AddEnableDisableEntries();
				this.AddReportEntries();
				this.AddPropertiesEntry();
			}

			private void AddRunEntires()
			{
				// The Run entries need play to be enabled, exactly one test case, smart folder or
				// module selected, and a suite saved to a file. The caption is chosen root first
				// and smart folder before test case, because a smart folder also passes the test
				// case check. Play Until is left out for the root, since nothing follows it.
				if (!this.Editor.playEnabled
					|| (!this.IsSelectedNodeATestCase && !this.IsSelectedNodeATestModuleLeaf)
					|| this.Editor.TestSuite.FileName == null)
					return;

				if (this.IsSelectedNodeATestCase || this.IsSelectedNodeATestModuleLeaf)
					this.MenuStripItems.Add(this.Editor.ContextMenuItemPlay);

				if (this.SelectedEntry == this.Editor.TestSuite.TestSuiteEntry)
					this.Editor.ContextMenuItemPlay.Text = Properties.Resources.RunTestSuiteText;
				else if (this.IsSelectedNodeASmartFolder)
					this.Editor.ContextMenuItemPlay.Text = Properties.Resources.RunSelectedSmartFolder;
				else if (this.IsSelectedNodeATestCase)
					this.Editor.ContextMenuItemPlay.Text = Properties.Resources.RunSelectedTestCaseText;
				else if (this.IsSelectedNodeATestModuleLeaf)
					this.Editor.ContextMenuItemPlay.Text = Properties.Resources.RunSelectedTestModuleText;

				if (this.SelectedEntry != this.Editor.testSuite.TestSuiteEntry)
					this.MenuStripItems.Add(this.Editor.ContextMenuItemPlayUntil);
			}

			private void AddOpenFindReferenceEntries()
			{
				if (this.IsSelectedNodeATestModuleLeaf && this.IsStudioMode)
				{
					this.Editor.AddMenuSeparator();
					this.MenuStripItems.Add(this.Editor.ContextMenuItemOpen);
					this.MenuStripItems.Add(this.Editor.ContextMenuItemFindReferences);
				}
			}

			private void AddDataEntries()
			{
				// Data Source and Conditional Execution appear only for a single non-root test
				// case. Data Binding appears for any single test case or module and is labelled
				// Global Parameters on the root. testCase is null for modules, which is why only
				// the root check guards it.
				bool showDataBinding = this.IsSelectedNodeATestCase || this.IsSelectedNodeATestModuleLeaf;
				var testCase = this.SelectedEntry as TestCaseNode;
				bool showTestCaseEntries = this.IsSelectedNodeATestCase && !testCase.IsRootTestCase;

				if (showDataBinding || showTestCaseEntries)
					this.Editor.AddMenuSeparator();

				if (showTestCaseEntries)
					this.MenuStripItems.Add(this.Editor.contextMenuItemDataSource);

				if (showDataBinding)
				{
					this.MenuStripItems.Add(this.Editor.contextMenuItemDataBinding);
					if (testCase != null && testCase.IsRootTestCase)
						this.Editor.contextMenuItemDataBinding.Text = Properties.Resources.GlobalParametersWithEllipsisText;
					else
						this.Editor.contextMenuItemDataBinding.Text = Properties.Resources.DataBindingText;
				}

				if (showTestCaseEntries)
					this.MenuStripItems.Add(this.Editor.contextMenuItemConditionalExecution);
			}

			/// <summary>
			/// Only in an editable suite in studio mode. The Add menu reads "Insert after" on a
			/// module. The module items share one insertion info computed with the module
			/// prototype. Group, test case and smart folder each get their own info, because each
			/// kind may be allowed at a different position. Click handlers later read the info back
			/// from the sender.
			/// </summary>
			private void CreateAddNewContextMenu()
			{
				if (!this.IsStudioMode || this.IsReadOnly)
					return;

				this.Editor.AddMenuSeparator();
				this.MenuStripItems.Add(this.Editor.contextMenuItemAdd);
				this.Editor.contextMenuItemAdd.Text = this.SelectedEntry is TestModuleLeaf
					? Properties.Resources.InsertAfterText
					: Properties.Resources.AddText;

				var nodeTrinity = NodeTrinity.CreateValidNodeTrinity(this.Editor.TreeView, this.Editor.TreeView.SelectedNode);
				var insertionInfo = InsertionInfoUtil.GetInsertionInfo(nodeTrinity, this.Editor.moduleLeaf, true);

				InsertionInfoUtil.SetInsertionInfo(this.Editor.ContextMenuItemNewRecord, insertionInfo);
				InsertionInfoUtil.SetInsertionInfo(this.Editor.ContextMenuItemNewCode, insertionInfo);
				InsertionInfoUtil.SetInsertionInfo(this.Editor.ContextMenuExistingModule, insertionInfo);

				InsertionInfoUtil.SetInsertionInfo(this.Editor.ContextMenuItemNewGroup, nodeTrinity, this.Editor.moduleGroup);

				InsertionInfoUtil.SetInsertionInfo(this.Editor.contextMenuItemNewTestCase, nodeTrinity, this.Editor.testCaseNode);
				InsertionInfoUtil.SetInsertionInfo(this.Editor.contextMenuItemNewSmartFolderNode, nodeTrinity, this.Editor.smartFolderNode);
			}

			/// <summary>
			/// Offered for containers only, not for modules, setup or teardown nodes, or an empty
			/// selection. Fresh SetupNode and TearDownNode instances serve as the prototypes for
			/// the insertion check.
			/// </summary>
			private void CreateAddSetupTearDownEntries()
			{
				if (!this.IsStudioMode || this.IsReadOnly)
					return;

				if (this.SelectedEntry == null
					|| this.SelectedEntry is TestModuleLeaf
					|| this.SelectedEntry is SetupNode
					|| this.SelectedEntry is TearDownNode)
					return;

				this.MenuStripItems.AddRange(new SWF.ToolStripItem[] { this.Editor.contextMenuItemSetup, this.Editor.contextMenuItemTeardown });

				var nodeTrinity = NodeTrinity.CreateValidNodeTrinity(this.Editor.TreeView, this.SelectedNode);
				InsertionInfoUtil.SetInsertionInfo(this.Editor.contextMenuItemSetup, InsertionInfoUtil.GetInsertionInfo(nodeTrinity, new SetupNode(), false));
				InsertionInfoUtil.SetInsertionInfo(this.Editor.contextMenuItemTeardown, InsertionInfoUtil.GetInsertionInfo(nodeTrinity, new TearDownNode(), false));
			}

			private void AddExpandCollapseEntries()
			{
				// Offered with no selection, in which case it acts on the whole tree, or when at
				// least one selected node has children.
				if (this.SelectedEntry == null || ContainsExpandableNode(this.SelectedNodes))
				{
					this.Editor.AddMenuSeparator();
					this.MenuStripItems.AddRange(new SWF.ToolStripItem[] { this.Editor.contextMenuItemExpand, this.Editor.contextMenuItemCollapse });
				}
			}

			private void AddGrouModulesEntries()
			{
				// Grouping needs a contiguous run of sibling modules; a single module also passes
				// HasConnectedIndices.
				if (this.IsModulesEditAllowed
					&& HasConnectedIndices(this.SelectedNodes)
					&& TestSuiteUtil.NodesAllFromType(this.SelectedNodes, typeof(TestModuleLeaf)))
				{
					this.Editor.AddMenuSeparator();
					this.MenuStripItems.Add(this.Editor.ContextMenuItemGroupModules);
				}
			}

			/// <summary>
			/// Cut and Delete are hidden on the suite root and in read-only mode. Paste is hidden
			/// only in read-only mode. Copy is hidden on the root. Enabled states are copied from
			/// the toolbar buttons, so SetToolBarAppearance must run before this on a selection
			/// change.
			/// </summary>
			private void AddCutCopyPasteDeleteEntries()
			{
				if (!this.IsStudioMode || this.SelectedEntry == null)
					return;

				this.Editor.AddMenuSeparator();

				bool isTestSuiteSelected = this.IsTestSuiteSelected();

				if (!this.IsReadOnly && !isTestSuiteSelected)
					this.MenuStripItems.Add(this.Editor.contextMenuItemCut);

				if (!isTestSuiteSelected)
					this.MenuStripItems.Add(this.Editor.contextMenuItemCopy);

				if (!this.IsReadOnly)
					this.MenuStripItems.Add(this.Editor.contextMenuItemPaste);

				if (!this.IsReadOnly && !isTestSuiteSelected)
					this.MenuStripItems.Add(this.Editor.contextMenuItemDelete);

				this.Editor.contextMenuItemCut.Enabled = this.Editor.toolStripButtonCut.Enabled;
				this.Editor.contextMenuItemCopy.Enabled = this.Editor.toolStripButtonCopy.Enabled;
				this.Editor.contextMenuItemPaste.Enabled = this.Editor.toolStripButtonPaste.Enabled;
				this.Editor.contextMenuItemDelete.Enabled = this.Editor.toolStripButtonDelete.Enabled;
			}

			/// <summary>
			/// The root test case represents the suite itself.
			/// </summary>
			private bool IsTestSuiteSelected()
			{
				if (this.SelectedEntry == null)
					return false;

				var testCase = this.SelectedEntry as TestCaseNode;
				if (testCase == null)
					return false;

				return testCase.IsRootTestCase;
			}

			private void AddConvertSmartFolderToTestCaseEntry()
			{
				if (!this.IsStudioMode || this.SelectedEntry == null)
					return;

				if (!this.IsSmartFolderSelected() || this.IsReadOnly)
					return;

				this.Editor.AddMenuSeparator();
				this.MenuStripItems.Add(this.Editor.ContextMenuItemConvertSmartFolderToTestCase);

				// The scenario goes into the item's Tag. The click handler reads it back to choose
				// which node to replace, and the item is disabled when conversion is impossible.
				var scenario = ConvertSmartFolderToTestCaseViaXml.IsConversionAllowed((SmartFolderNode)this.SelectedEntry);
				this.Editor.ContextMenuItemConvertSmartFolderToTestCase.Enabled = scenario != ConvertSmartFolderToTestCaseViaXml.ConversionScenarious.ConversionNotPossible;
				this.Editor.ContextMenuItemConvertSmartFolderToTestCase.Tag = scenario;
			}

			private bool IsSmartFolderSelected()
			{
				if (this.SelectedEntry == null)
					return false;

				return this.SelectedEntry is SmartFolderNode;
			}

			private void AddRename()
			{
				if (this.IsStudioMode && !this.IsReadOnly && this.IsExactlyOneNodeSelected && this.Editor.IsRenameAllowed(this.SelectedNode))
				{
					this.Editor.AddMenuSeparator();
					this.MenuStripItems.Add(this.Editor.contextMenuItemRename);
				}
			}

			/// <summary>
			/// Needs a parent test case that accepts modules. Setup is offered unless the module is
			/// already in setup, and Teardown unless it is already in teardown. Back to Parent is
			/// offered from either. For example, a module inside setup shows Teardown and Parent.
			/// </summary>
			private void AddMoveToSetupTearDownEntries()
			{
				var parentTestCase = TestSuiteEntryHierarchy.GetParentTestCase(this.SelectedEntry);
				if (!this.IsModulesEditAllowed
					|| parentTestCase == null
					|| !parentTestCase.IsInsertChildHierarchyAllowed(this.Editor.moduleLeaf, parentTestCase.Children.Count).IsAllowed)
					return;

				this.Editor.AddMenuSeparator();

				if (!(this.SelectedEntry.Parent is SetupNode))
					this.MenuStripItems.Add(this.Editor.contextMenuItemMoveToSetup);

				if (!(this.SelectedEntry.Parent is TearDownNode))
					this.MenuStripItems.Add(this.Editor.contextMenuItemMoveToTeardown);

				if (this.SelectedEntry.Parent is SetupNode || this.SelectedEntry.Parent is TearDownNode)
					this.MenuStripItems.Add(this.Editor.contextMenuItemMoveToParent);
			}

			private void AddEnableDisableEntries()
			{
				// Read-only hides both entries. Otherwise IsEnableDisableVisible decides from the
				// modules in the selection.
				bool enableVisible = !this.IsReadOnly;
				bool disableVisible = !this.IsReadOnly;

				if (!this.IsReadOnly)
					IsEnableDisableVisible(this.SelectedNodes, out enableVisible, out disableVisible);

				if (enableVisible || disableVisible)
				{
					this.Editor.AddMenuSeparator();

					if (enableVisible)
						this.MenuStripItems.Add(this.Editor.contextMenuItemEnable);

					if (disableVisible)
						this.MenuStripItems.Add(this.Editor.contextMenuItemDisable);
				}
			}

			private void AddReportEntries()
			{
				var testCase = this.SelectedEntry as TestCaseNode;

				// Report Level needs every selected node to be a test case, or every one to be a
				// smart folder. Error Behavior also requires the primary selected entry to be a
				// non-root test case.
				bool showReportLevel = !this.IsReadOnly
					&& (TestSuiteUtil.NodesAllFromType(this.SelectedNodes, typeof(TestCaseNode))
						|| TestSuiteUtil.NodesAllFromType(this.SelectedNodes, typeof(SmartFolderNode)));

				bool showErrorBehavior = !this.IsReadOnly
					&& testCase != null
					&& !testCase.IsRootTestCase
					&& (TestSuiteUtil.NodesAllFromType(this.SelectedNodes, typeof(TestCaseNode))
						|| TestSuiteUtil.NodesAllFromType(this.SelectedNodes, typeof(SmartFolderNode)));

				if (showReportLevel || showErrorBehavior)
				{
					this.Editor.AddMenuSeparator();

					if (showReportLevel)
						this.MenuStripItems.Add(this.Editor.contextMenuItemReportLevel);

					if (showErrorBehavior)
						this.MenuStripItems.Add(this.Editor.contextMenuItemErrorBehavior);
				}
			}

			private void AddPropertiesEntry()
			{
				if (this.SelectedEntry is TestCaseNode && this.IsExactlyOneNodeSelected)
				{
					this.Editor.AddMenuSeparator();
					this.MenuStripItems.Add(this.Editor.contextMenuItemProperties);
				}
			}
		}

		/// <summary>
		/// True as soon as one node's TestSuiteNode has children. A null sequence gives false.
		/// </summary>
		private static bool ContainsExpandableNode(IEnumerable<TreeNodeAdv> nodesAdv)
		{
			if (nodesAdv != null)
			{
				foreach (TreeNodeAdv nodeAdv in nodesAdv)
				{
					if (nodeAdv.ToTestSuiteNode().Nodes.Count > 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sorts the nodes by index and checks that the indices are consecutive. For example, 2,3,4
		/// gives true and 2,4 gives false. A null input or a single node gives true.
		/// </summary>
		private static bool HasConnectedIndices(IEnumerable<TreeNodeAdv> nodesAdv)
		{
			if(nodesAdv != null && nodesAdv.Count() > 1)
            {
				// sort the indices and check they are connected.
				var indexSortedNodes = TestSuiteUtil.GetIndexSortedNodesAdv(nodesAdv);
				int prevIndex = -1;
				foreach(var node in indexSortedNodes)
                {
					if (prevIndex > -1 && prevIndex + 1 != node.Index)
						return false;

					prevIndex = node.Index;
                }
            }

			return true;
		}

		private static void nodeCheckBox_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			var entry = TestSuiteUtil.ToTestSuiteEntry(e.Node);
			if (entry != null)
				e.Value = !TestSuiteUtil.IsModuleOrContainer(entry);
		}

		private void SelectAndEditNode(TestSuiteEntry entry)
		{
			// Selecting first makes the new entry the target of EditSelectedNode's inline rename.
			SelectTestingItem(this.tvTestSuite, entry, false);
			this.EditSelectedNode();
		}

		/// <summary>
		/// Rebuilds the combo box from the run configurations in order and appends the edit item
		/// when the suite is editable. It then selects the suite's current configuration by name,
		/// or otherwise the first entry. updateSelectedItem false keeps the combo box's own choice,
		/// as comboBoxRun_SelectedIndexChanged does after the form, and leaves the remembered index
		/// and the drop-down width alone.
		/// </summary>
		private void ResetComboBoxRun(bool updateSelectedItem = true)
		{
			comboBoxRun.Items.Clear();

			foreach (TestSuiteRunConfig testSuiteRunConfig in testSuite.rcm.RunConfigurations)
				comboBoxRun.Items.Add(testSuiteRunConfig.Name);

			if(!this.IsReadOnly)
				comboBoxRun.Items.Add(RunComboEditItem);

			if (updateSelectedItem)
			{
				if (testSuite.rcm.SelectedRunConfig != null)
				{
					comboBoxRun.SelectedItem = testSuite.rcm.SelectedRunConfig.Name;
				}
				else if (comboBoxRun.Items.Count > 0)
				{
					comboBoxRun.SelectedIndex = 0;
				}
				runComboSelectedIndex = comboBoxRun.SelectedIndex;

				comboBoxRun.DropDownWidth = TestSuiteUtil.GetDropDownWidth(comboBoxRun);
			}
		}

		private void NewTestSuite()
		{
			// Replaces the suite and clears undo history, so Undo cannot bring back the previous
			// suite. The change is raised without a binding refresh.
			testSuite = new TestSuite("TestSuite");
			RefreshModel();

			this.TvTestSuite.UndoStack.Clear();

			OnTestSuiteChanged(false);
		}

		private void toolStripButtonSave_Click(object sender, EventArgs e)
		{
			this.SaveTestSuiteFile(false, null);
		}

		private void toolStripButtonLoad_Click(object sender, EventArgs e)
		{
			this.LoadTestSuiteFromFile();
		}

		private void tvTestSuite_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Dragging is allowed only in editable studio mode. The tree view performs the copy or
			// move.
			if (!this.ideService.IsStudioMode || this.IsReadOnly)
				return;

			tvTestSuite.DoDragDropSelectedNodes(DragDropEffects.Copy | DragDropEffects.Move);
		}

		/// <summary>
		/// Shows a save dialog (if modifications are present) and creates a new test suite.
		/// </summary>
		private void toolStripButtonNewTestSuite_Click(object sender, EventArgs e)
		{
			// Prompts only when the undo stack holds more than one state. Yes saves via Save As
			// and Cancel keeps the current suite.
			if (tvTestSuite.UndoStack.Depth > 1)
			{
				DialogResult dialogResult = ShowSaveChangesDialog();
				if (dialogResult == DialogResult.Yes)
					SaveTestSuiteFile(true, null);
				else if (dialogResult == DialogResult.Cancel)
					return;
			}
			NewTestSuite();
		}

		private void toolStripButtonUndo_Click(object sender, EventArgs e)
		{
			// The tree view returns the restored suite instance, which replaces the field. The
			// rebuild runs inside a disable context so RefreshModel and ResetComboBoxRun record no
			// new undo states. The change is raised only after the context closes.
			testSuite = (TestSuite)tvTestSuite.Undo();
			using (tvTestSuite.UndoStack.CreateDisableContext())
			{
				RefreshModel();
				ResetComboBoxRun();
			}
			OnTestSuiteChanged(true);
		}

		private void toolStripButtonRedo_Click(object sender, EventArgs e)
		{
			testSuite = (TestSuite)tvTestSuite.Redo();
			using (tvTestSuite.UndoStack.CreateDisableContext())
			{
				RefreshModel();
				ResetComboBoxRun();
			}
			OnTestSuiteChanged(true);
		}

		private void toolStripButtonCut_Click(object sender, EventArgs e)
		{
			// Clipboard actions are refused in runner mode or read-only mode. Failures show a
			// message instead of throwing into the event loop. Toolbar and menu states are
			// recomputed because Paste may have become available.
			if (!this.ideService.IsStudioMode || this.IsReadOnly)
				return;
			try
			{
				var selectedNodes = this.tvTestSuite.GetSelectedNodesSortedByIndex();
				tvTestSuite.CutToClipboard(selectedNodes);
				nodeTextBoxLabel.EndEdit(true);
				SetToolBarAppearance();
				SetContextMenuAppearance();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Cut to Clipboard failed: " + ex, TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void toolStripButtonCopy_Click(object sender, EventArgs e)
		{
			if (!this.ideService.IsStudioMode || this.IsReadOnly)
				return;
			try
			{
				var selectedNodes = this.tvTestSuite.GetSelectedNodesSortedByIndex();
				// With nothing selected there is nothing to copy, and the clipboard is left as it
				// is.
				if (!selectedNodes.Any())
					return;
				tvTestSuite.CopyToClipboard(selectedNodes);
				nodeTextBoxLabel.EndEdit(true);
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
			if (!this.ideService.IsStudioMode || this.IsReadOnly)
				return;
			try
			{
				// Inline editing is ended before pasting so the tree is not changed under an open
				// editor.
				nodeTextBoxLabel.EndEdit(true);
				tvTestSuite.PasteFromClipboard();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Paste from Clipboard failed: " + ex.GetExceptionFullMessage(), TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The menu is rebuilt at each opening and canceled when no entry applies. For a test case,
		/// the Report Level and Error Behavior submenus are refilled with the current value
		/// checked, and the theme is reapplied to the new items.
		/// </summary>
		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			this.SetContextMenuAppearance();
			if (this.contextMenuStrip.Items.Count < 1)
				e.Cancel = true;

			var testCaseNode = TestSuiteUtil.ToTestSuiteEntry(this.TvTestSuite.SelectedNode) as TestCaseNode;
			if (testCaseNode != null)
			{
				this.SetReportLevelToolStripItems(testCaseNode);
				this.SetErrorBehaviorToolStripItems(testCaseNode);
				WinFormsThemeManager.Apply(this.contextMenuStrip);
			}
		}

		private void UpdateMaintenanceMode(object sender, EventArgs e)
		{
			UpdateMaintenanceModeBanner();
		}

		/// <summary>
		/// Moves the tree and toolbar down by the banner height and shows the banner when checked,
		/// and reverses this when unchecked. Each event shifts the layout once, so the shifts stay
		/// balanced only while events alternate with the check state.
		/// </summary>
		private void UpdateMaintenanceModeBanner()
        {
			if (maintenanceModeCheckBox.Checked)
			{
				tvTestSuite.Top += maintenanceModeBanner.Height;
				toolStripBar.Top += maintenanceModeBanner.Height;

				maintenanceModeBanner.Visible = true;
			}
			else
			{
				tvTestSuite.Top -= maintenanceModeBanner.Height;
				toolStripBar.Top -= maintenanceModeBanner.Height;

				maintenanceModeBanner.Visible = false;
			}
		}

		/// <summary>
		/// One checkable item per report level offered for this test case, with the level in Tag
		/// for the click handler. A separator follows Inherit, and the test case's current level is
		/// checked.
		/// </summary>
		private void SetReportLevelToolStripItems(TestCaseNode testCaseNode)
		{
			this.contextMenuItemReportLevel.DropDownItems.Clear();

			foreach (ReportLevel level in ReportSettings.GetAvailableReportLevels(testCaseNode))
			{
				var item = new SWF.ToolStripMenuItem
				{
					Text = level.ToString("h"),
					Tag = level,
					CheckOnClick = true
				};

				this.contextMenuItemReportLevel.DropDownItems.Add(item);
				if (level == ReportLevel.Inherit)
					this.contextMenuItemReportLevel.DropDownItems.Add(new SWF.ToolStripSeparator());

				if (testCaseNode.ReportLevel == level)
					item.Checked = true;
			}
		}

		/// <summary>
		/// Display names come from the converter's mapping. Keys are parsed back to ErrorBehavior
		/// values and stored in Tag, and the current behavior is checked.
		/// </summary>
		private void SetErrorBehaviorToolStripItems(TestCaseNode testCaseNode)
		{
			this.contextMenuItemErrorBehavior.DropDownItems.Clear();

			foreach (var pair in ErrorBehaviorTypeConverter.GetValueToDisplayNameMapping(typeof(ErrorBehavior)))
			{
				string errorBehaviorText = pair.Value;
				ErrorBehavior level = (ErrorBehavior)Enum.Parse(typeof(ErrorBehavior), pair.Key);
				var item = new SWF.ToolStripMenuItem
				{
					Text = errorBehaviorText,
					Tag = level,
					CheckOnClick = true
				};

				this.contextMenuItemErrorBehavior.DropDownItems.Add(item);
				if (testCaseNode.ErrorBehavior == level)
					item.Checked = true;
			}
		}

		private void contextMenuItemProperties_Click(object sender, EventArgs e)
		{
			OpenTestCasePropertyDialog(0);
		}

		/// <summary>
		/// The builder is constructed before Clear, so it snapshots the selection. The menu is then
		/// refilled and themed.
		/// </summary>
		private void SetContextMenuAppearance()
		{
			var builder = new ContextMenuBuilder(this);
			this.contextMenuStrip.Items.Clear();

			builder.BuildMenu();
			WinFormsThemeManager.Apply(this.contextMenuStrip);
		}

		private void AddMenuSeparator()
		{
			contextMenuStrip.Items.AddMenuSeparator();
		}

		private void contextMenuItemDelete_Click(object sender, EventArgs e)
		{
			tvTestSuite.RemoveSelectedNodes();
		}

		/// <summary>
		/// Starts in the current suite's folder with its file name preselected, or otherwise in the
		/// default folder, which is created if needed. Returns the chosen path, or null when the
		/// dialog is dismissed.
		/// </summary>
		private string ShowLoadTestSuiteDialog()
		{
			var openFileDialog = new OpenFileDialog
			{
				Filter = $"Ranorex TestSuite (*.{FileExtensions.TestSuiteExtension})| *.{ FileExtensions.TestSuiteExtension }",
				RestoreDirectory = true
			};

			using (openFileDialog)
			{
				if (!String.IsNullOrEmpty(testSuite.FileName))
				{
					openFileDialog.InitialDirectory = Path.GetDirectoryName(testSuite.FileName);
					openFileDialog.FileName = Path.GetFileName(testSuite.FileName);
				}
				else
					openFileDialog.InitialDirectory = defaultInitialDirectory;
				
				FileSystem.TryCreateDirectory(openFileDialog.InitialDirectory);

				if (openFileDialog.ShowDialog(this) == DialogResult.OK)
					return openFileDialog.FileName;
			}
			return null;
		}

		/// <summary>
		/// Toolbar load: the same save prompt as the public overload, then the file dialog. A
		/// dismissed dialog loads nothing.
		/// </summary>
		private void LoadTestSuiteFromFile()
		{
			if (IsDirty)
			{
				DialogResult dialogResult = ShowSaveChangesDialog();
				if (dialogResult == DialogResult.Yes)
					SaveTestSuiteFile(true, null);
				else if (dialogResult == DialogResult.Cancel)
					return;
			}
			string fileName = ShowLoadTestSuiteDialog();
			if (fileName != null)
				LoadTestSuiteFromFile(fileName, true);
		}

		private void toolStripButtonDelete_Click(object sender, EventArgs e)
		{
			tvTestSuite.RemoveSelectedNodes();
		}

		private enum SetupTearDown
		{
			Setup,
			TearDown
		};

		private void toolStripButtonSaveAs_Click(object sender, EventArgs e)
		{
			this.SaveTestSuiteFile(true, null);
		}

		private void contextMenuStripNew_Opening(object sender, CancelEventArgs e)
		{
			// Recomputes insertion targets for the New drop-down from the current selection each
			// time it opens, in the same way CreateAddNewContextMenu does for the context menu.
			var nodeTrinity = NodeTrinity.CreateValidNodeTrinity(this.tvTestSuite, this.tvTestSuite.SelectedNode);
			var insertionInfo = nodeTrinity.GetInsertionInfo(moduleLeaf, true);
			
			this.NewMenuItemAddRecordModule.SetInsertionInfo(insertionInfo);
			this.NewMenuItemAddCodeModule.SetInsertionInfo(insertionInfo);
			this.NewMenuItemAddExistingModule.SetInsertionInfo(insertionInfo);
			
			this.NewMenuItemAddGroup.SetInsertionInfo(nodeTrinity, moduleGroup);
			
			this.contextMenuNewTestCase.SetInsertionInfo(nodeTrinity, testCaseNode);
			this.contextMenuNewSmartFolderNode.SetInsertionInfo(nodeTrinity, smartFolderNode);
		}

		private void contextMenuItemMoveToSetup_Click(object sender, EventArgs e)
		{
			MoveTo(ModuleExecType.Setup);
		}

		private void contextMenuItemMoveToTeardown_Click(object sender, EventArgs e)
		{
			MoveTo(ModuleExecType.Teardown);
		}

		private void contextMenuItemMoveToParent_Click(object sender, EventArgs e)
		{
			MoveTo(ModuleExecType.Parent);
		}

		private void MoveTo(ModuleExecType type)
		{
			// Nodes are sorted by index so the modules keep their relative order in the
			// destination.
			if (this.tvTestSuite.SelectedNode == null)
				return;

			var selectedNodes = TestSuiteUtil.GetIndexSortedNodesAdv(this.TvTestSuite.SelectedNodes);
			this.MoveItemsModuleExecType(selectedNodes, type);
		}


		/// <summary>
		/// The destination container is derived from the first node through GetCorrectParent. Each
		/// module is detached from its current parent and appended to the container itself or to
		/// its setup or teardown node, which are created when missing. A non-module or parentless
		/// node throws InvalidOperationException. One structure-changed notification follows, and
		/// the container node is expanded.
		/// </summary>
		private void MoveItemsModuleExecType(IList<TreeNodeAdv> nodesToMove, ModuleExecType type)
		{
			TreeNodeAdv firstNode = TestSuiteEditor.GetCorrectParent(nodesToMove[0]);

			var parentContainer = (TestSuiteEntryContainer) ((TestSuiteNode) firstNode.Tag).Entry;
			foreach (TreeNodeAdv nodeAdv in nodesToMove)
			{
				var module = TestSuiteUtil.ToTestSuiteEntry(nodeAdv) as TestModuleLeaf;
				if (module == null)
					throw new InvalidOperationException("Node should be a TestModuleLeaf");

				if(module.Parent == null)
					throw new InvalidOperationException("Node must have a parent");

				module.Parent.RemoveChildInternal(module); //not undoable operation

				switch (type)
				{
					case ModuleExecType.Setup:
						parentContainer.CreateSetupNodeIfNull();
						parentContainer.SetupNode.AddChildInternal(module); //not undoable operation
						break;
					case ModuleExecType.Teardown:
						parentContainer.CreateTearDownNodeIfNull();
						parentContainer.TearDownNode.AddChildInternal(module); //not undoable operation
						break;
					case ModuleExecType.Parent:
						parentContainer.AddChildInternal(module); //not undoable operation
						break;
				}
			}
			treeModel.OnStructureChanged(firstNode.Tag as TestSuiteNode);

			firstNode.Expand(false);
		}

		private void comboBoxRun_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored until loaded, so filling the combo box during construction does not write
			// back to the suite.
			if (!Loaded)
				return;

			// The edit item opens the configuration form at the remembered index. After OK the
			// form's last selection is used. The reselection is posted with BeginInvoke so it runs
			// after this event returns. The index is clamped to the last real configuration: with
			// three configurations and the edit item, Count is 4 and the maximum is 2, so 5
			// becomes 2 and -1 becomes 0.
			if (comboBoxRun.SelectedItem == RunComboEditItem)
			{
				var newIndex = this.runComboSelectedIndex;
				var tsrcf = new TestSuiteRunConfigForm(TestSuite, newIndex);
				if (tsrcf.ShowDialog(this) == DialogResult.OK)
					newIndex = tsrcf.LastSelectedIndex;

				base.BeginInvoke(new System.Action(() =>
				{
					if (tsrcf.IsDirty)
						ResetComboBoxRun(false);

					newIndex = Math.Max(0, Math.Min(newIndex, comboBoxRun.Items.Count - 2));
					comboBoxRun.SelectedIndex = newIndex;
				}));
			}
			else
			{
				// A real configuration becomes the suite's selected run configuration. The tree
				// check states are then refreshed to match it.
				runComboSelectedIndex = comboBoxRun.SelectedIndex;

				testSuite.rcm.SelectedRunConfig = testSuite.rcm.GetConfigAt(runComboSelectedIndex);
				SetRunConfigGui(testSuite.rcm.SelectedRunConfig);
				TestSuite.RunConfigurationManager.RefreshRunConfigStates(this.TestSuite);
				OnTestSuiteChanged(false);
			}
		}

		/// <summary>
		/// Applies the configuration's selections to the tree check states and repaints the nodes.
		/// A null configuration changes nothing.
		/// </summary>
		private void SetRunConfigGui(TestSuiteRunConfig runConfig)
		{
			if (runConfig != null)
			{
				//updates the tree Model state
				runConfig.RefreshCheckStates();
				treeModel.FireNodesChanged();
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

		/// <summary>
		/// Initialization that needs the created handle runs once here. It resets undo, computes
		/// toolbar and menu states, and fills the run combo box. Drag preview and the settings
		/// button depend on studio mode; in runner mode the data source button moves left by the
		/// settings button width plus 5. Loaded is set before the caches load so their callbacks
		/// can update the UI.
		/// </summary>
		private void TestSuiteEditor_Load(object sender, EventArgs e)
		{
			tvTestSuite.ResetUndoStack();
			SetToolBarAppearance();
			SetContextMenuAppearance();
			ResetComboBoxRun();
			UpdateDataBindingPadView();

			tvTestSuite.DisplayDraggingNodes = ideService.IsStudioMode;

			imageButtonSettings.Visible = !ideService.IsStudioMode;
			if (!ideService.IsStudioMode)
				imageButtonManageDataSource.Left -= imageButtonSettings.Width + 5;

			Loaded = true;


			this.DataCacheService.LoadCachesIfRequired(testSuite.DataConnectorManager.DataConnectorCaches);
		}

		private void contextMenuItemDataSource_Click(object sender, EventArgs e)
		{
			this.OpenTestCasePropertyDialog(1);
		}

		private void contextMenuItemDataBinding_Click(object sender, EventArgs e)
		{
			OpenTestCasePropertyDialog(2);
		}

		private void contextMenuItemConditionalExecution_Click(object sender, EventArgs e)
		{
			OpenTestCasePropertyDialog(4);
		}

		private void toolStripButtonManageDataSources_Click(object sender, EventArgs e)
		{
			this.OpenTestCasePropertyDialog(1);
		}

		/// <summary>
		/// Applies the connector configurations from the dialog only when it reports modified data.
		/// A change is raised with the ids the dialog says were affected, and the tree is
		/// repainted.
		/// </summary>
		private void OpenManageDataSource()
		{
			using (
				var dsDialog = new ManageDataSourcesDialog(DataCacheService.GetDataConnectorConfigs(TestSuite, false), this, -1, ideService.IsStudioMode)
				)
			{
				dsDialog.StartPosition = FormStartPosition.CenterParent;
				dsDialog.ShowDialog(this);

				if (dsDialog.HasModifiedData)
				{
					var tempList = dsDialog.DataConnectorConfigList;

					TestSuiteUtil.SetDataConnectors(tempList, this.TestSuite);

					DataConnectorManager.RefreshTestCasesDataConnector(TestSuite);
					this.DataCacheService.LoadConfigsIfRequired(tempList);

					this.OnTestSuiteChanged(true, dsDialog.EffectiveModifiedDataIds);
					this.tvTestSuite.FullUpdate();
				}
			}
		}

		private void imageButtonManageDataSource_MouseClick(object sender, MouseEventArgs e)
		{
			// Only a left click on an enabled button opens the dialog.
			if (!this.imageButtonManageDataSource.Enabled || e.Button != MouseButtons.Left)
				return;
			this.OpenManageDataSource();
		}

		private void pictureBoxRanorexLogo_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			AboutBox.ShowModal(this, FormStartPosition.CenterParent);
		}

		private void contextMenuItemEnabled_Click(object sender, EventArgs e)
		{
			// A change is raised only when the helper reports that some module's state actually
			// changed.
			if (TestSuiteUtil.SetSelectedModulesEnableState(TvTestSuite.SelectedNodes, true))
				OnTestSuiteChanged(false);
		}

		private void contextMenuItemDisable_Click(object sender, EventArgs e)
		{
			if (TestSuiteUtil.SetSelectedModulesEnableState(TvTestSuite.SelectedNodes, false))
				OnTestSuiteChanged(false);
		}

		private void contextMenuItemRename_Click(object sender, EventArgs e)
		{
			EditSelectedNode();
		}

		private void contextMenuItemExpand_Click(object sender, EventArgs e)
		{
			// Expand and Collapse act on the root's children when nothing is selected or the root
			// itself is selected, and otherwise on the selected nodes only.
			var nodesToExpand = TvTestSuite.SelectedNodes;

			// If no node of the test suite tree is selected, or the root node is selected => expand all nodes
			if (nodesToExpand.Count == 0 || TvTestSuite.SelectedNode == TvTestSuite.TestingRootNodeAdv)
				nodesToExpand = TvTestSuite.TestingRootNodeAdv.Children;

			foreach (TreeNodeAdv node in nodesToExpand)
				node.Expand(false);
		}

		private void contextMenuItemCollapse_Click(object sender, EventArgs e)
		{
			var nodesToCollapse = TvTestSuite.SelectedNodes;

			// If no node of the test suite tree is selected, or the root node is selected => collapse all nodes
			if (nodesToCollapse.Count == 0 || TvTestSuite.SelectedNode == TvTestSuite.TestingRootNodeAdv)
				nodesToCollapse = TvTestSuite.TestingRootNodeAdv.Children;

			foreach (TreeNodeAdv node in nodesToCollapse)
				node.Collapse(false);
		}

		/// <summary>
		/// Separator clicks are ignored. The level from the item's Tag is applied to every selected
		/// test case or smart folder, and other nodes are skipped.
		/// </summary>
		private void reportLevelToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var item = e.ClickedItem;
			if (item is SWF.ToolStripSeparator)
				return;

			var reportLevel = (ReportLevel)item.Tag;

			foreach (TreeNodeAdv node in TvTestSuite.SelectedNodes)
			{
				var testCase = node.ToTestSuiteEntry() as TestCaseNode;

				if (testCase != null)
					testCase.ReportLevel = reportLevel;
			}
			OnTestSuiteChanged(false);
		}

		/// <summary>
		/// Applies the behavior from the item's Tag to each selected test case. Other entries are
		/// skipped.
		/// </summary>
		private void contextMenuItemErrorBehavior_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var errorBehavior = (ErrorBehavior)e.ClickedItem.Tag;

			foreach (TreeNodeAdv node in TvTestSuite.SelectedNodes)
			{
				var testCase = node.ToTestSuiteEntry() as TestCaseNode;

				if (testCase != null)
					testCase.ErrorBehavior = errorBehavior;
			}
			OnTestSuiteChanged(false);
		}

		/// <summary>
		/// Only a left click opens the configuration dialog. Namespace editing is allowed only in
		/// studio mode.
		/// </summary>
		private void imageButtonSettings_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			using (var cfgDialog = new ConfigurationDialog())
			{
				cfgDialog.NameSpaceEditingEnabled = this.ideService.IsStudioMode;
				cfgDialog.Config = Configuration.Current;
				cfgDialog.ShowRecorderConfig = true;
				cfgDialog.ShowRepoConfig = true;
				cfgDialog.ShowDialog(this);
			}
		}

		private void contextMenuItemAddSetup_Click(object sender, EventArgs e)
		{
			this.AddSetupOrTearDown(TestSuiteTreeView.SetupTearDownNode.Setup);
		}

		private void contextMenuItemAddTeardown_Click(object sender, EventArgs e)
		{
			this.AddSetupOrTearDown(TestSuiteTreeView.SetupTearDownNode.TearDown);
		}

		/// <summary>
		/// Only containers accept setup or teardown. The node is expanded first so the added child
		/// is visible.
		/// </summary>
		private void AddSetupOrTearDown(TestSuiteTreeView.SetupTearDownNode st)
		{
			var selectedNode = this.tvTestSuite.SelectedNode;
			if (selectedNode.ToTestSuiteEntry() is TestSuiteEntryContainer)
			{
				selectedNode.Expand(true);
				if (st == TestSuiteTreeView.SetupTearDownNode.Setup)
					this.tvTestSuite.AddSetupOrTearDownIfNotNull(selectedNode, TestSuiteTreeView.SetupTearDownNode.Setup);
				else
					this.tvTestSuite.AddSetupOrTearDownIfNotNull(selectedNode, TestSuiteTreeView.SetupTearDownNode.TearDown);
			}
		}

		private void contextMenuItemNewTestCase_Click(object sender, EventArgs e)
		{
			// The insertion info was attached to the menu item when the menu was built or opened.
			// A disabled info means the position does not accept a test case. The data context is
			// set from the parent before insertion.
			var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);

			if (!insertionInfo.Enabled)
				return;

			var testCase = new TestCaseNode
			{
				NameInternal = NewTestCaseName
			};
			testCase.SetDataContext(null, (TestSuiteEntryContainer)insertionInfo.InsertionParent.TestSuiteEntry);
			InsertNode(insertionInfo, testCase);
		}

		private void LoadSolutionSettingsIfStandaloneTestSuiteRunner(string fileName)
		{
			// In runner mode the suite's folder is registered so solution settings are found
			// before the file is read. Studio mode skips this.
			if (!this.ideService.IsStudioMode)
			{
				var dir = AbsoluteDirPath.FromString(Path.GetDirectoryName(fileName));
				SolutionSettings.RegisterFolder(dir);
			}
		}

		private void contextMenuItemNewSmartFolderNode_Click(object sender, EventArgs e)
		{
			var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);

			if (!insertionInfo.Enabled)
				return;

			var node = new SmartFolderNode
			{
				NameInternal = NewSmartFolderNodeName
			};
			node.SetDataContext(null, (TestSuiteEntryContainer)insertionInfo.InsertionParent.TestSuiteEntry);
			InsertNode(insertionInfo, node);
		}

		/// <summary>
		/// The smart folder and its root are captured before anything is changed. The folder is
		/// converted to XML. When the parent is a test case, the parent node is the one replaced;
		/// otherwise the smart folder is. Selection is cleared, the old node removed, and the XML
		/// deserialized under the parent entry. The result is detached again so
		/// PerformInsertInUIAndBackend can insert it at the old index in both tree and model.
		/// Finally the node carrying the smart folder's id is selected.
		/// </summary>
		private void ContextMenuItemConvertSmartFolderToTestCase_Click(object sender, EventArgs e)
		{
			var scenario = (ConvertSmartFolderToTestCaseViaXml.ConversionScenarious)((SWF.ToolStripMenuItem)sender).Tag;
			// Important: this has to happen BEFORE we alter our Smart Folder
			TestSuiteEntry smartFolder = SelectedNode.ToTestSuiteEntry();
			ITestSuiteEntryRoot rootToSerializeTo = smartFolder.Root; 

			var xml = ConvertSmartFolderToTestCaseViaXml.Convert(smartFolder as SmartFolderNode, scenario);

			TreeNodeAdv nodeToReplace = PickParentOfSelectedNode(scenario)
				? tvTestSuite.SelectedNode.Parent
				: tvTestSuite.SelectedNode;
			int parentIndex = nodeToReplace.Index;

			TreeView.SelectedNode = null;
			TreeNodeAdv nodeOfTargetParent = nodeToReplace.Parent;
			var parentEntry = (TestSuiteEntryContainer)nodeOfTargetParent.ToTestSuiteEntry();
			TreeView.RemoveNodesAdv(nodeToReplace.ToEnumerable());

			var nodeToInsert = new TestSuiteEntryDeSerializer(true, rootToSerializeTo, true, false)
				.Create(xml, parentEntry);
			parentEntry.RemoveChildInternal(nodeToInsert);

			tvTestSuite.PerformInsertInUIAndBackend(nodeOfTargetParent.ToTestSuiteNode(), nodeToInsert, parentIndex);

			tvTestSuite.SelectedNode = TreeView.FindNodeAdvByEntryId(smartFolder.Id);
		}

		private bool PickParentOfSelectedNode(ConvertSmartFolderToTestCaseViaXml.ConversionScenarious scenario)
		{
			return scenario == ConvertSmartFolderToTestCaseViaXml.ConversionScenarious.ParentIsTestCase;
		}

		/// <summary>
		/// Later checks override earlier ones. For example, with LocalWithDebugger and Endpoint
		/// both set, the endpoint images and tag win. With no flag set, the plain run images stay.
		/// </summary>
		private void SetPlayButtonImages(RunContextInformation runContextInfo)
		{
			var overImage = Images.TestSuite_RunOver110x35;
			var disabledImage = Images.TestSuite_RunDisabled110x35;
			var inactiveImage = Images.TestSuite_RunInactive110x35;
			var playButtonTag = "Ranorex_TestSuite_Run";

			if (runContextInfo.LocalWithDebugger)
			{
				disabledImage = Images.TestSuite_RunWithDebuggerDisabled110x35;
				overImage = Images.TestSuite_RunWithDebuggerOver110x35;
				inactiveImage = Images.TestSuite_RunWithDebuggerInactive110x35;
				playButtonTag = "Ranorex_TestSuite_RunWithDebugger";
			}

			if (runContextInfo.Endpoint)
			{
				disabledImage = Images.TestSuite_RunEndpointDisabled110x35;
				overImage = Images.TestSuite_RunEndpointOver110x35;
				inactiveImage = Images.TestSuite_RunEndpointInactive110x35;
				playButtonTag = "Ranorex_TestSuite_RunEndpoint";
			}

			if (runContextInfo.EndpointWithDebugger)
			{
				disabledImage = Images.TestSuite_RunEndpointWithDebuggerDisabled110x35_DT;
				overImage = Images.TestSuite_RunEndpointWithDebuggerOver110x35;
				inactiveImage = Images.TestSuite_RunEndpointWithDebuggerInactive_110x35;
				playButtonTag = "Ranorex_TestSuite_RunEndpointWithDebugger";
			}

			imageButtonPlay.ImageDisabled = disabledImage;
			imageButtonPlay.ImageHover = overImage;
			imageButtonPlay.ImageSelected = overImage;
			imageButtonPlay.ImageStandard = inactiveImage;
			imageButtonPlay.Tag = playButtonTag;
		}

		/// <summary>
		/// The data cache service is closed before components and the base control are disposed.
		/// The remaining references and events are released afterwards in Cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			PreCleanup();
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
			Cleanup();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Disable scrollbar delivered by the AutoScroll property so that it overlay does not invalidate the whole form after 
			// the tree control was scrolled.
			base.AutoScrollMinSize = Size.Empty;
			this.AutoScroll = false;
		}

		protected override void PreCleanup()
		{
			this.DataCacheService.Close();
			base.PreCleanup();
		}

		/// <summary>
		/// Releases the search box and helper. The suite's data connectors are cleared before the
		/// field is nulled. Event fields are set to null so subscribers are no longer referenced by
		/// this control.
		/// </summary>
		protected override void Cleanup()
		{
			if (this.toolStripTextBoxSearch != null)
			{
				this.toolStripTextBoxSearch.Dispose();
				this.toolStripTextBoxSearch = null;
			}

			if (this.searchHelper != null)
			{
				this.searchHelper.SearchUpdated -= searchHelper_SearchUpdated;
				this.searchHelper.Cleanup();
				this.searchHelper = null;
			}

			if (this.testSuite != null)
			{
				// disposes all attached data connectors
				this.testSuite.DataConnectorManager.ClearDataConnectorsInternal();
				this.testSuite = null;
			}

			this.runContextObserver.Dispose();
			this.TestSuiteChanged = null;
			this.TestCaseDialogOpening = null;
			this.ManageDataSourceDialogSaving = null;
			this.TestSuiteSaved = null;
			base.Cleanup();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The search helper sees keys first; unhandled keys go to the base control.
			return this.searchHelper.ProcessCmdKey(keyData)
					|| base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// The suite root cannot be collapsed or deleted by key. Cut and Delete need the Delete
		/// button enabled, and Copy works on any entry except the root. Paste is checked for every
		/// selection. Undo, Redo and Save shortcuts act regardless of selection, and Ctrl+S saves
		/// only in runner mode with unsaved changes.
		/// </summary>
		private void tvTestSuite_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.tvTestSuite.SelectedNode != null)
			{
				var selectedNode = this.tvTestSuite.SelectedNode.ToTestSuiteNode();
				var selectedEntry = selectedNode.Tag as TestSuiteEntry;
				if (selectedNode != null && selectedNode.Tag as TestSuiteEntry == this.testSuite.TestSuiteEntry)
				{
					// suppress collapsing and deleting the root node
					if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Delete ||
					    e.KeyCode == Keys.Subtract)
					{
						e.SuppressKeyPress = true;
						return;
					}
				}
				// Don't allow cut and delete operation on the root node
				if (selectedEntry != this.testSuite.TestSuiteEntry)
				{
					if (e.KeyData == (Keys.Control | Keys.X) && this.toolStripButtonDelete.Enabled)
						this.toolStripButtonCut_Click(sender, e);
					else if (ControlsUtil.IsCopyShortcut(e))
						this.toolStripButtonCopy_Click(sender, e);
					else if (e.KeyCode == Keys.Delete && this.toolStripButtonDelete.Enabled)
						this.tvTestSuite.RemoveSelectedNodes();
				}
				if (ControlsUtil.IsPasteShortcut(e) && this.tvTestSuite.IsPasteAllowed())
					this.toolStripButtonPaste_Click(sender, e);
			}
			if (e.KeyData == (Keys.Control | Keys.Z) && this.tvTestSuite.UndoStack.CanUndo && !this.IsReadOnly)
				this.toolStripButtonUndo_Click(sender, e);
			else if (e.KeyData == (Keys.Control | Keys.Y) && this.tvTestSuite.UndoStack.CanRedo && !this.IsReadOnly)
				this.toolStripButtonRedo_Click(sender, e); 
			else if (e.KeyData == (Keys.Control | Keys.S) && !this.IsReadOnly && !this.ideService.IsStudioMode && this.IsDirty)
				this.SaveTestSuiteFile(false, null);
		}

		/// <summary>
		/// A double-click on the root keeps it expanded.
		/// </summary>
		private void tvTestSuite_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			TreeNodeAdv node = this.tvTestSuite.GetNodeAt(e.Location);

			if (node != null)
			{
				var jellyNode = node.ToTestSuiteNode();

				if (jellyNode != null && jellyNode.Entry == testSuite.TestSuiteEntry)
				{
					// resets the node selection after double click
					node.Expand();
				}
			}
		}

		private void PlusMinusControl_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			TestSuiteNode node = e.Node.ToTestSuiteNode();
			// The root has no expand or collapse button.
			if (node != null)
				e.Value = !(node.Entry == testSuite.TestSuiteEntry);
		}

		private void tvTestSuite_SelectionChanged(object sender, EventArgs e)
		{
			// The toolbar is computed first, because the context menu copies its enabled states.
			SetToolBarAppearance();
			SetContextMenuAppearance();
			UpdateDataBindingPadView();
		}

		/// <summary>
		/// Studio mode shows editing buttons and runner mode shows Load, Save and Save As. Delete,
		/// Cut and Copy share one rule: editable, studio mode, and a non-root selection. Paste also
		/// needs clipboard content the tree accepts. The data source button needs one non-root test
		/// case. In studio mode Play sits right after New, margins included; for example, New at
		/// 10, width 40, margins 3 and 3 gives 56. In runner mode Play takes New's place, and the
		/// run combo box follows Play.
		/// </summary>
		private void SetToolBarAppearance()
		{
			var selectedNode = tvTestSuite.SelectedNode;
			var selectedNodes = tvTestSuite.SelectedNodes.Count;

			TestSuiteNode testSuiteNode = null;
			if (selectedNode != null)
				testSuiteNode = selectedNode.ToTestSuiteNode();

			var selectedEntry = testSuiteNode?.Entry;
			
			nodeCheckBox.EditEnabled = !this.IsReadOnly;
			
			this.imageButtonManageDataSource.Enabled = !this.IsReadOnly;
			
			var isStudioMode = this.ideService.IsStudioMode;

			this.toolStripButtonLoad.Visible = !isStudioMode;
			this.toolStripButtonSave.Visible = !this.IsReadOnly && !isStudioMode;
			this.toolStripButtonSaveAs.Visible = !isStudioMode;
			this.toolStripSeparatorLoadSave.Visible = !isStudioMode;
			
			var deleteEnabled = !this.IsReadOnly && isStudioMode && selectedEntry != null && (selectedEntry != testSuite.TestSuiteEntry);
			toolStripButtonDelete.Enabled = deleteEnabled;

			var pasteResult = TestSuiteEntryClipboardCommand.GetFromClipboard();

			var cutAndCopyEnabled = deleteEnabled;
			toolStripButtonCut.Enabled = cutAndCopyEnabled;
			toolStripButtonCopy.Enabled = cutAndCopyEnabled;
			toolStripButtonPaste.Enabled = !this.IsReadOnly && selectedEntry != null && pasteResult.HasValue && this.tvTestSuite.IsPasteAllowed();

			toolStripButtonDataSource.Enabled = (selectedNodes == 1) && selectedEntry is TestCaseNode && ((TestCaseNode) selectedEntry).IsRootTestCase == false;

			toolStripButtonCopy.Visible = isStudioMode;
			toolStripButtonCut.Visible = isStudioMode;
			toolStripButtonPaste.Visible = isStudioMode;

			maintenanceModeCheckBox.Visible = isStudioMode;
			maintenanceModeCheckBox.Enabled = !this.isReadOnly;
			toolStripButtonDelete.Visible = isStudioMode;
			toolStripSeparatorCopyPaste.Visible = isStudioMode;

			imageButtonNew.Visible = isStudioMode;
			imageButtonNew.Enabled = !this.isReadOnly;

			this.imageButtonPlay.Left = isStudioMode
				? this.imageButtonNew.Left + this.imageButtonNew.Margin.Right + this.imageButtonNew.Width + this.imageButtonNew.Margin.Left
				: this.imageButtonNew.Left;

			this.comboBoxRun.Left = this.imageButtonPlay.Left + this.imageButtonPlay.Margin.Right + this.imageButtonPlay.Width + this.imageButtonPlay.Margin.Left;
		}

		/// <summary>
		/// Inline label and comment edits are plain suite changes with no binding refresh.
		/// </summary>
		private void nodeTextBoxDescription_LabelChanged(object sender, LabelEventArgs e)
		{
			OnTestSuiteChanged(false);
		}

		private void nodeTextBoxLabel_LabelChanged(object sender, LabelEventArgs e)
		{
			OnTestSuiteChanged(false);
		}

		private void SetSelectedTestRunFromTree()
		{
			TestSuite.RunConfigurationManager.RefreshRunConfigStates(testSuite);
		}

		private void nodeCheckBox_CheckStateChanged(object sender, TreePathEventArgs e)
		{
			// Check boxes select what runs, so run configuration states are refreshed from the
			// tree before the change is raised.
			SetSelectedTestRunFromTree();
			OnTestSuiteChanged(false);
		}

		private void nodeTextBoxLabel_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
		{
			e.Value = IsRenameAllowed(e.Node);
		}

		/// <summary>
		/// Renaming needs an editable suite in studio mode. The root, modules and module containers
		/// keep their names.
		/// </summary>
		private bool IsRenameAllowed(TreeNodeAdv node)
		{
			if (!isReadOnly)
			{
				var entry = node.ToTestSuiteEntry();
				if (entry != null)
				{
					return ideService.IsStudioMode
							   && !entry.Equals(testSuite.TestSuiteEntry)
							   && !(entry is TestModuleLeaf)
							   && !(entry is ITestSuiteModuleContainer);
				}
			}
			return false;
		}

		private DialogResult ShowSaveChangesDialog()
		{
			// Yes, No or Cancel; callers save on Yes and abort on Cancel.
			return MessageBox.Show(this, "File has been modified!\n\nDo you want to save the changes?",
								   TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Creates and configures every control between SuspendLayout and ResumeLayout. Node
		/// controls bind to entry properties through DataPropertyName. The icons use VirtualMode,
		/// so their values come from the ValueNeeded handlers attached in the constructor.
		/// MultiSameParent selection keeps multi-selections among siblings, which grouping and the
		/// index checks depend on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(TestSuiteEditor));
			this.treeColumnItem = new TreeColumn();
			this.treeColumnTestData = new TreeColumn();
			this.treeColumnComment = new TreeColumn();
			this.contextMenuStrip = new SWF.ContextMenuStrip(this.components);
			this.contextMenuItemPlay = new SWF.ToolStripMenuItem();
			this.contextMenuItemPlayUntil = new SWF.ToolStripMenuItem();
			this.contextMenuItemFindReferences = new SWF.ToolStripMenuItem();
			this.contextMenuItemOpen = new SWF.ToolStripMenuItem();
			this.contextMenuItemDataSource = new SWF.ToolStripMenuItem();
			this.contextMenuItemDataBinding = new SWF.ToolStripMenuItem();
			this.contextMenuItemConditionalExecution = new SWF.ToolStripMenuItem();
			this.contextMenuItemAdd = new SWF.ToolStripMenuItem();
			this.contextMenuItemNewRecord = new SWF.ToolStripMenuItem();
			this.contextMenuItemConvertSmartFolderToTestCase = new SWF.ToolStripMenuItem();
			this.contextMenuItemNewCode = new SWF.ToolStripMenuItem();
			this.contextMenuItemNewGroup = new SWF.ToolStripMenuItem();
			this.contextMenuExistingModule = new SWF.ToolStripMenuItem();
			this.contextMenuSeparatorNew = new SWF.ToolStripSeparator();
			this.contextMenuItemNewTestCase = new SWF.ToolStripMenuItem();
			this.contextMenuItemNewSmartFolderNode = new SWF.ToolStripMenuItem();
			this.contextMenuItemExpand = new SWF.ToolStripMenuItem();
			this.contextMenuItemCollapse = new SWF.ToolStripMenuItem();
			this.contextMenuItemGroupModules = new SWF.ToolStripMenuItem();
			this.contextMenuItemCut = new SWF.ToolStripMenuItem();
			this.contextMenuItemCopy = new SWF.ToolStripMenuItem();
			this.contextMenuItemPaste = new SWF.ToolStripMenuItem();
			this.contextMenuItemDelete = new SWF.ToolStripMenuItem();
			this.contextMenuItemRename = new SWF.ToolStripMenuItem();
			this.contextMenuItemSetup = new SWF.ToolStripMenuItem();
			this.contextMenuItemTeardown = new SWF.ToolStripMenuItem();
			this.contextMenuItemMoveToSetup = new SWF.ToolStripMenuItem();
			this.contextMenuItemMoveToTeardown = new SWF.ToolStripMenuItem();
			this.contextMenuItemMoveToParent = new SWF.ToolStripMenuItem();
			this.contextMenuItemEnable = new SWF.ToolStripMenuItem();
			this.contextMenuItemDisable = new SWF.ToolStripMenuItem();
			this.contextMenuItemReportLevel = new SWF.ToolStripMenuItem();
			this.contextMenuItemErrorBehavior = new SWF.ToolStripMenuItem();
			this.contextMenuItemProperties = new SWF.ToolStripMenuItem();
			this.toolStripBar = new SWF.ToolStrip();
			this.toolStripButtonNewTestSuite = new SWF.ToolStripButton();
			this.toolStripButtonLoad = new SWF.ToolStripButton();
			this.toolStripButtonSave = new SWF.ToolStripButton();
			this.toolStripButtonSaveAs = new SWF.ToolStripButton();
			this.toolStripSeparatorLoadSave = new SWF.ToolStripSeparator();
			this.toolStripButtonCut = new SWF.ToolStripButton();
			this.toolStripButtonCopy = new SWF.ToolStripButton();
			this.toolStripButtonPaste = new SWF.ToolStripButton();
			this.toolStripButtonDelete = new SWF.ToolStripButton();
			this.toolStripSeparatorCopyPaste = new SWF.ToolStripSeparator();
			this.toolStripButtonUndo = new SWF.ToolStripButton();
			this.toolStripButtonRedo = new SWF.ToolStripButton();
			this.toolStripSeparatorUndoRedo = new SWF.ToolStripSeparator();
			this.toolStripSeparatorMove = new SWF.ToolStripSeparator();
			this.toolStripButtonDataSource = new SWF.ToolStripButton();
			this.toolStripButtonSearch = new SWF.ToolStripButton();
			this.toolStripTextBoxSearch = new SWF.ToolStripTextBox();
			this.toolStripButtonFilter = new SWF.ToolStripButton();
			this.toolStripButtonNext = new SWF.ToolStripButton();
			this.toolStripButtonPrev = new SWF.ToolStripButton();
			this.toolStripButtonClose = new SWF.ToolStripButton();
			this.pictureBoxRanorexLogo = new SWF.PictureBox();
			this.contextMenuStripNew = new SWF.ContextMenuStrip(this.components);
			this.contextMenuNewTestCase = new SWF.ToolStripMenuItem();
			this.contextMenuNewSmartFolderNode = new SWF.ToolStripMenuItem();
			this.newMenuItemAddRecordModule = new SWF.ToolStripMenuItem();
			this.newMenuItemAddCodeModule = new SWF.ToolStripMenuItem();
			this.newMenuItemAddExistingModule = new SWF.ToolStripMenuItem();
			this.newMenuItemAddGroup = new SWF.ToolStripMenuItem();
			this.comboBoxRun = new RunConfigComboBox();
			this.imageButtonManageDataSource = new ImageButton();
			this.imageButtonPlay = new ImageButton();
			this.imageButtonNew = new ImageButtonNewDropDown();
			this.tvTestSuite = new TestSuiteTreeView();
			this.nodeCheckBox = new NodeCheckBox();
			this.nodeIcon = new NodeIcon();
			this.nodeIntegrationIcon = new NodeIcon();
			this.nodeConditionIcon = new NodeIcon();
			this.nodeTextBoxLabel = new NodeTextBox();
			this.nodeTextBoxComment = new NodeTextEditorAdv();
			this.nodeExpandingIcon = new ExpandingIcon();
			this.nodeTestData = new NodeDataBindingTextBox();
			this.imageButtonSettings = new ImageButton();
			this.maintenanceModeCheckBox = new ImageCheckBoxControl();
			this.maintenanceModeBanner = new SWF.PictureBox();
			this.contextMenuStrip.SuspendLayout();
			this.toolStripBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxRanorexLogo).BeginInit();
			this.contextMenuStripNew.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeColumnItem
			// 
			resources.ApplyResources(this.treeColumnItem, "treeColumnItem");
			this.treeColumnItem.MinColumnWidth = 250;
			this.treeColumnItem.SortOrder = SWF.SortOrder.None;
			// 
			// treeColumnTestData
			// 
			resources.ApplyResources(this.treeColumnTestData, "treeColumnTestData");
			this.treeColumnTestData.MinColumnWidth = 200;
			this.treeColumnTestData.SortOrder = SWF.SortOrder.None;
			// 
			// treeColumnComment
			// 
			resources.ApplyResources(this.treeColumnComment, "treeColumnComment");
			this.treeColumnComment.MinColumnWidth = 100;
			this.treeColumnComment.SortOrder = SWF.SortOrder.None;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new SWF.ToolStripItem[] {
				this.contextMenuItemPlay,
				this.contextMenuItemPlayUntil,
				this.contextMenuItemFindReferences,
				this.contextMenuItemOpen,
				this.contextMenuItemDataSource,
				this.contextMenuItemDataBinding,
				this.contextMenuItemConditionalExecution,
				this.contextMenuItemAdd,
				this.contextMenuItemExpand,
				this.contextMenuItemCollapse,
				this.contextMenuItemGroupModules,
				this.contextMenuItemCut,
				this.contextMenuItemCopy,
				this.contextMenuItemPaste,
				this.contextMenuItemDelete,
				this.contextMenuItemRename,
				this.contextMenuItemSetup,
				this.contextMenuItemTeardown,
				this.contextMenuItemMoveToSetup,
				this.contextMenuItemMoveToTeardown,
				this.contextMenuItemMoveToParent,
				this.contextMenuItemEnable,
				this.contextMenuItemDisable,
				this.contextMenuItemReportLevel,
				this.contextMenuItemErrorBehavior,
				this.contextMenuItemProperties});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.Opening += new CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// contextMenuItemPlay
			// 
			this.contextMenuItemPlay.Image = Images.Recording_PlayElement16;
			this.contextMenuItemPlay.Name = "contextMenuItemPlay";
			resources.ApplyResources(this.contextMenuItemPlay, "contextMenuItemPlay");
			// 
			// contextMenuItemPlayUntil
			// 
			this.contextMenuItemPlayUntil.Image = Images.Recording_PlayUntilHere16;
			this.contextMenuItemPlayUntil.Name = "contextMenuItemPlayUntil";
			resources.ApplyResources(this.contextMenuItemPlayUntil, "contextMenuItemPlayUntil");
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
			// contextMenuItemDataSource
			// 
			this.contextMenuItemDataSource.Image = Images.TestSuite_DataSource16;
			this.contextMenuItemDataSource.Name = "contextMenuItemDataSource";
			resources.ApplyResources(this.contextMenuItemDataSource, "contextMenuItemDataSource");
			this.contextMenuItemDataSource.Click += new EventHandler(this.contextMenuItemDataSource_Click);
			// 
			// contextMenuItemDataBinding
			// 
			this.contextMenuItemDataBinding.Name = "contextMenuItemDataBinding";
			resources.ApplyResources(this.contextMenuItemDataBinding, "contextMenuItemDataBinding");
			this.contextMenuItemDataBinding.Click += new EventHandler(this.contextMenuItemDataBinding_Click);
			// 
			// contextMenuItemConditionalExecution
			// 
			this.contextMenuItemConditionalExecution.Image = Images.TestSuite_ConditionalExecution16;
			this.contextMenuItemConditionalExecution.Name = "contextMenuItemConditionalExecution";
			resources.ApplyResources(this.contextMenuItemConditionalExecution, "contextMenuItemConditionalExecution");
			this.contextMenuItemConditionalExecution.Click += new EventHandler(this.contextMenuItemConditionalExecution_Click);
			// 
			// contextMenuItemAdd
			// 
			this.contextMenuItemAdd.DropDownItems.AddRange(new SWF.ToolStripItem[] {
				this.contextMenuItemNewTestCase,
				this.contextMenuItemNewSmartFolderNode,
				this.contextMenuItemNewRecord,
				this.contextMenuItemNewCode,
				this.contextMenuItemNewGroup,
				this.contextMenuSeparatorNew,
				this.contextMenuExistingModule});
			this.contextMenuItemAdd.Image = Images.Add16;
			this.contextMenuItemAdd.Name = "contextMenuItemAdd";
			resources.ApplyResources(this.contextMenuItemAdd, "contextMenuItemAdd");
			// 
			// contextMenuItemNewRecord
			// 
			this.contextMenuItemNewRecord.Image = Images.Recording_Icon16;
			this.contextMenuItemNewRecord.Name = "contextMenuItemNewRecord";
			resources.ApplyResources(this.contextMenuItemNewRecord, "contextMenuItemNewRecord");
			// 
			// contextMenuItemConvertSmartFolderToTestCase
			// 
			this.contextMenuItemConvertSmartFolderToTestCase.Image = Images.Convert_SmartFolderToTestCase16;
			this.contextMenuItemConvertSmartFolderToTestCase.Name = "contextMenuItemConvertSmartFolderToTestCase";
			resources.ApplyResources(this.contextMenuItemConvertSmartFolderToTestCase, "contextMenuItemConvertSmartFolderToTestCase");
			this.contextMenuItemConvertSmartFolderToTestCase.Click += new EventHandler(this.ContextMenuItemConvertSmartFolderToTestCase_Click);
			// 
			// contextMenuItemNewCode
			// 
			this.contextMenuItemNewCode.Image = Images.Action_UserCodeMenu16;
			this.contextMenuItemNewCode.Name = "contextMenuItemNewCode";
			resources.ApplyResources(this.contextMenuItemNewCode, "contextMenuItemNewCode");
			// 
			// contextMenuItemNewGroup
			// 
			this.contextMenuItemNewGroup.Image = Images.ModuleGroup16;
			this.contextMenuItemNewGroup.Name = "contextMenuItemNewGroup";
			resources.ApplyResources(this.contextMenuItemNewGroup, "contextMenuItemNewGroup");
			// 
			// contextMenuExistingModule
			// 
			this.contextMenuExistingModule.Name = "contextMenuExistingModule";
			resources.ApplyResources(this.contextMenuExistingModule, "contextMenuItemExistingModule");
			// 
			// contextMenuSeparatorNew
			// 
			this.contextMenuSeparatorNew.Name = "contextMenuSeparatorNew";
			resources.ApplyResources(this.contextMenuSeparatorNew, "contextMenuSeparatorNew");
			// 
			// contextMenuItemNewTestCase
			// 
			this.contextMenuItemNewTestCase.Image = Images.TestSuite_TestCase16;
			this.contextMenuItemNewTestCase.Name = "contextMenuItemNewTestCase";
			resources.ApplyResources(this.contextMenuItemNewTestCase, "contextMenuItemNewTestCase");
			this.contextMenuItemNewTestCase.Click += new EventHandler(this.contextMenuItemNewTestCase_Click);
			// 
			// contextMenuItemNewSmartFolderNode
			// 
			this.contextMenuItemNewSmartFolderNode.Image = Images.TestSuite_SmartFolder16;
			this.contextMenuItemNewSmartFolderNode.Name = "contextMenuItemNewSmartFolderNode";
			resources.ApplyResources(this.contextMenuItemNewSmartFolderNode, "contextMenuItemNewSmartFolderNode");
			this.contextMenuItemNewSmartFolderNode.Click += new EventHandler(this.contextMenuItemNewSmartFolderNode_Click);
			// 
			// contextMenuItemExpand
			// 
			this.contextMenuItemExpand.Name = "contextMenuItemExpand";
			resources.ApplyResources(this.contextMenuItemExpand, "contextMenuItemExpand");
			this.contextMenuItemExpand.Click += new EventHandler(this.contextMenuItemExpand_Click);
			// 
			// contextMenuItemCollapse
			// 
			this.contextMenuItemCollapse.Name = "contextMenuItemCollapse";
			resources.ApplyResources(this.contextMenuItemCollapse, "contextMenuItemCollapse");
			this.contextMenuItemCollapse.Click += new EventHandler(this.contextMenuItemCollapse_Click);
			// 
			// contextMenuItemGroupModules
			// 
			this.contextMenuItemGroupModules.Image = Images.ModuleGroup16;
			this.contextMenuItemGroupModules.Name = "contextMenuItemGroupModules";
			resources.ApplyResources(this.contextMenuItemGroupModules, "contextMenuItemGroupModules");
			// 
			// contextMenuItemCut
			// 
			this.contextMenuItemCut.Image = Images.IconCut16;
			this.contextMenuItemCut.Name = "contextMenuItemCut";
			resources.ApplyResources(this.contextMenuItemCut, "contextMenuItemCut");
			this.contextMenuItemCut.Click += new EventHandler(this.contextMenuItemCut_Click);
			// 
			// contextMenuItemCopy
			// 
			this.contextMenuItemCopy.Image = Images.IconCopy16;
			this.contextMenuItemCopy.Name = "contextMenuItemCopy";
			resources.ApplyResources(this.contextMenuItemCopy, "contextMenuItemCopy");
			this.contextMenuItemCopy.Click += new EventHandler(this.contextMenuItemCopy_Click);
			// 
			// contextMenuItemPaste
			// 
			this.contextMenuItemPaste.Image = Images.IconPaste16;
			this.contextMenuItemPaste.Name = "contextMenuItemPaste";
			resources.ApplyResources(this.contextMenuItemPaste, "contextMenuItemPaste");
			this.contextMenuItemPaste.Click += new EventHandler(this.contextMenuItemPaste_Click);
			// 
			// contextMenuItemDelete
			// 
			this.contextMenuItemDelete.Image = Images.IconDelete16;
			this.contextMenuItemDelete.Name = "contextMenuItemDelete";
			resources.ApplyResources(this.contextMenuItemDelete, "contextMenuItemDelete");
			this.contextMenuItemDelete.Click += new EventHandler(this.contextMenuItemDelete_Click);
			// 
			// contextMenuItemRename
			// 
			this.contextMenuItemRename.Name = "contextMenuItemRename";
			resources.ApplyResources(this.contextMenuItemRename, "contextMenuItemRename");
			this.contextMenuItemRename.Click += new EventHandler(this.contextMenuItemRename_Click);
			// 
			// contextMenuItemSetup
			// 
			this.contextMenuItemSetup.Name = "contextMenuItemSetup";
			resources.ApplyResources(this.contextMenuItemSetup, "contextMenuItemSetup");
			this.contextMenuItemSetup.Click += new EventHandler(this.contextMenuItemAddSetup_Click);
			// 
			// contextMenuItemTeardown
			// 
			this.contextMenuItemTeardown.Name = "contextMenuItemTeardown";
			resources.ApplyResources(this.contextMenuItemTeardown, "contextMenuItemTeardown");
			this.contextMenuItemTeardown.Click += new EventHandler(this.contextMenuItemAddTeardown_Click);
			// 
			// contextMenuItemMoveToSetup
			// 
			this.contextMenuItemMoveToSetup.Name = "contextMenuItemMoveToSetup";
			resources.ApplyResources(this.contextMenuItemMoveToSetup, "contextMenuItemMoveToSetup");
			this.contextMenuItemMoveToSetup.Click += new EventHandler(this.contextMenuItemMoveToSetup_Click);
			// 
			// contextMenuItemMoveToTeardown
			// 
			this.contextMenuItemMoveToTeardown.Name = "contextMenuItemMoveToTeardown";
			resources.ApplyResources(this.contextMenuItemMoveToTeardown, "contextMenuItemMoveToTeardown");
			this.contextMenuItemMoveToTeardown.Click += new EventHandler(this.contextMenuItemMoveToTeardown_Click);
			// 
			// contextMenuItemMoveToParent
			// 
			this.contextMenuItemMoveToParent.Name = "contextMenuItemMoveToParent";
			resources.ApplyResources(this.contextMenuItemMoveToParent, "contextMenuItemMoveToParent");
			this.contextMenuItemMoveToParent.Click += new EventHandler(this.contextMenuItemMoveToParent_Click);
			// 
			// contextMenuItemEnable
			// 
			this.contextMenuItemEnable.Name = "contextMenuItemEnable";
			resources.ApplyResources(this.contextMenuItemEnable, "contextMenuItemEnable");
			this.contextMenuItemEnable.Click += new EventHandler(this.contextMenuItemEnabled_Click);
			// 
			// contextMenuItemDisable
			// 
			this.contextMenuItemDisable.Name = "contextMenuItemDisable";
			resources.ApplyResources(this.contextMenuItemDisable, "contextMenuItemDisable");
			this.contextMenuItemDisable.Click += new EventHandler(this.contextMenuItemDisable_Click);
			// 
			// contextMenuItemReportLevel
			// 
			this.contextMenuItemReportLevel.Name = "contextMenuItemReportLevel";
			resources.ApplyResources(this.contextMenuItemReportLevel, "contextMenuItemReportLevel");
			this.contextMenuItemReportLevel.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.reportLevelToolStripMenuItem_DropDownItemClicked);
			// 
			// contextMenuItemErrorBehavior
			// 
			this.contextMenuItemErrorBehavior.Name = "contextMenuItemErrorBehavior";
			resources.ApplyResources(this.contextMenuItemErrorBehavior, "contextMenuItemErrorBehavior");
			this.contextMenuItemErrorBehavior.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuItemErrorBehavior_DropDownItemClicked);
			// 
			// contextMenuItemProperties
			// 
			this.contextMenuItemProperties.Image = Images.Properties16;
			this.contextMenuItemProperties.Name = "contextMenuItemProperties";
			resources.ApplyResources(this.contextMenuItemProperties, "contextMenuItemProperties");
			this.contextMenuItemProperties.Click += new EventHandler(this.contextMenuItemProperties_Click);
			// 
			// toolStripBar
			// 
			resources.ApplyResources(this.toolStripBar, "toolStripBar");
			this.toolStripBar.Items.AddRange(new SWF.ToolStripItem[] {
				this.toolStripButtonNewTestSuite,
				this.toolStripButtonLoad,
				this.toolStripButtonSave,
				this.toolStripButtonSaveAs,
				this.toolStripSeparatorLoadSave,
				this.toolStripButtonCut,
				this.toolStripButtonCopy,
				this.toolStripButtonPaste,
				this.toolStripButtonDelete,
				this.toolStripSeparatorCopyPaste,
				this.toolStripButtonUndo,
				this.toolStripButtonRedo,
				this.toolStripSeparatorUndoRedo,
				this.toolStripSeparatorMove,
				this.toolStripButtonDataSource,
				this.toolStripButtonSearch,
				this.toolStripTextBoxSearch,
				this.toolStripButtonFilter,
				this.toolStripButtonNext,
				this.toolStripButtonPrev,
				this.toolStripButtonClose});
			this.toolStripBar.Name = "toolStripBar";
			this.toolStripBar.Stretch = true;
			this.toolStripBar.BackColor = Color.Transparent;
			this.toolStripBar.GripStyle = SWF.ToolStripGripStyle.Hidden;
			// 
			// toolStripButtonNewTestSuite
			// 
			this.toolStripButtonNewTestSuite.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonNewTestSuite.Image = Images.Recorder_NewApplication16;
			resources.ApplyResources(this.toolStripButtonNewTestSuite, "toolStripButtonNewTestSuite");
			this.toolStripButtonNewTestSuite.Name = "toolStripButtonNewTestSuite";
			this.toolStripButtonNewTestSuite.Click += new EventHandler(this.toolStripButtonNewTestSuite_Click);
			// 
			// toolStripButtonLoad
			// 
			this.toolStripButtonLoad.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonLoad.Image = Images.Repo_Open16;
			resources.ApplyResources(this.toolStripButtonLoad, "toolStripButtonLoad");
			this.toolStripButtonLoad.Name = "toolStripButtonLoad";
			this.toolStripButtonLoad.Click += new EventHandler(this.toolStripButtonLoad_Click);
			// 
			// toolStripButtonSave
			// 
			this.toolStripButtonSave.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
			this.toolStripButtonSave.Image = Images.Repo_Save16;
			this.toolStripButtonSave.Name = "toolStripButtonSave";
			this.toolStripButtonSave.Click += new EventHandler(this.toolStripButtonSave_Click);
			// 
			// toolStripButtonSaveAs
			// 
			this.toolStripButtonSaveAs.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonSaveAs, "toolStripButtonSaveAs");
			this.toolStripButtonSaveAs.Image = Images.SaveAs16;
			this.toolStripButtonSaveAs.Name = "toolStripButtonSaveAs";
			this.toolStripButtonSaveAs.Click += new EventHandler(this.toolStripButtonSaveAs_Click);
			// 
			// toolStripSeparatorLoadSave
			// 
			this.toolStripSeparatorLoadSave.Name = "toolStripSeparatorLoadSave";
			resources.ApplyResources(this.toolStripSeparatorLoadSave, "toolStripSeparatorLoadSave");
			// 
			// toolStripButtonCut
			// 
			this.toolStripButtonCut.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCut.Image = Images.IconCut16;
			resources.ApplyResources(this.toolStripButtonCut, "toolStripButtonCut");
			this.toolStripButtonCut.Name = "toolStripButtonCut";
			this.toolStripButtonCut.Click += new EventHandler(this.toolStripButtonCut_Click);
			// 
			// toolStripButtonCopy
			// 
			this.toolStripButtonCopy.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCopy.Image = Images.IconCopy16;
			resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
			this.toolStripButtonCopy.Name = "toolStripButtonCopy";
			this.toolStripButtonCopy.Click += new EventHandler(this.toolStripButtonCopy_Click);
			// 
			// toolStripButtonPaste
			// 
			this.toolStripButtonPaste.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonPaste.Image = Images.IconPaste16;
			resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
			this.toolStripButtonPaste.Name = "toolStripButtonPaste";
			this.toolStripButtonPaste.Click += new EventHandler(this.toolStripButtonPaste_Click);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
			this.toolStripButtonDelete.Image = Images.IconDelete16;
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Click += new EventHandler(this.toolStripButtonDelete_Click);
			// 
			// toolStripSeparatorCopyPaste
			// 
			this.toolStripSeparatorCopyPaste.Name = "toolStripSeparatorCopyPaste";
			resources.ApplyResources(this.toolStripSeparatorCopyPaste, "toolStripSeparatorCopyPaste");
			// 
			// toolStripButtonUndo
			// 
			this.toolStripButtonUndo.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonUndo, "toolStripButtonUndo");
			this.toolStripButtonUndo.Image = Images.IconUndo16;
			this.toolStripButtonUndo.Name = "toolStripButtonUndo";
			this.toolStripButtonUndo.Click += new EventHandler(this.toolStripButtonUndo_Click);
			// 
			// toolStripButtonRedo
			// 
			this.toolStripButtonRedo.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonRedo, "toolStripButtonRedo");
			this.toolStripButtonRedo.Image = Images.IconRedo16;
			this.toolStripButtonRedo.Name = "toolStripButtonRedo";
			this.toolStripButtonRedo.Click += new EventHandler(this.toolStripButtonRedo_Click);
			// 
			// toolStripSeparatorUndoRedo
			// 
			this.toolStripSeparatorUndoRedo.Name = "toolStripSeparatorUndoRedo";
			resources.ApplyResources(this.toolStripSeparatorUndoRedo, "toolStripSeparatorUndoRedo");
			// 
			// toolStripSeparatorMove
			// 
			this.toolStripSeparatorMove.Name = "toolStripSeparatorMove";
			resources.ApplyResources(this.toolStripSeparatorMove, "toolStripSeparatorMove");
			// 
			// toolStripButtonDataSource
			// 
			this.toolStripButtonDataSource.Image = Images.TestSuite_DataSource16;
			resources.ApplyResources(this.toolStripButtonDataSource, "toolStripButtonDataSource");
			this.toolStripButtonDataSource.Name = "toolStripButtonDataSource";
			this.toolStripButtonDataSource.Click += new EventHandler(this.toolStripButtonManageDataSources_Click);
			// 
			// toolStripButtonSearch
			// 
			this.toolStripButtonSearch.Alignment = SWF.ToolStripItemAlignment.Right;
			this.toolStripButtonSearch.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSearch.Image = Images.IconSearch16;
			resources.ApplyResources(this.toolStripButtonSearch, "toolStripButtonSearch");
			this.toolStripButtonSearch.Name = "toolStripButtonSearch";
			// 
			// toolStripTextBoxSearch
			// 
			this.toolStripTextBoxSearch.Alignment = SWF.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.toolStripTextBoxSearch, "toolStripTextBoxSearch");
			this.toolStripTextBoxSearch.BorderStyle = SWF.BorderStyle.FixedSingle;
			this.toolStripTextBoxSearch.Name = "toolStripTextBoxSearch";
			// 
			// toolStripButtonFilter
			// 
			this.toolStripButtonFilter.Alignment = SWF.ToolStripItemAlignment.Right;
			this.toolStripButtonFilter.CheckOnClick = true;
			this.toolStripButtonFilter.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonFilter.Image = Images.GenericImage16;
			resources.ApplyResources(this.toolStripButtonFilter, "toolStripButtonFilter");
			this.toolStripButtonFilter.Name = "toolStripButtonFilter";
			// 
			// toolStripButtonNext
			// 
			this.toolStripButtonNext.Alignment = SWF.ToolStripItemAlignment.Right;
			this.toolStripButtonNext.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonNext.Image = Images.Recorder_MoveDown16;
			resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
			this.toolStripButtonNext.Name = "toolStripButtonNext";
			// 
			// toolStripButtonPrev
			// 
			this.toolStripButtonPrev.Alignment = SWF.ToolStripItemAlignment.Right;
			this.toolStripButtonPrev.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonPrev.Image = Images.Recorder_MoveUp16;
			resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
			this.toolStripButtonPrev.Name = "toolStripButtonPrev";
			// 
			// toolStripButtonClose
			// 
			this.toolStripButtonClose.Alignment = SWF.ToolStripItemAlignment.Right;
			this.toolStripButtonClose.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonClose.Image = Images.Spy_RXPathEditModeExit16;
			resources.ApplyResources(this.toolStripButtonClose, "toolStripButtonClose");
			this.toolStripButtonClose.Name = "toolStripButtonClose";
			// 
			// pictureBoxRanorexLogo
			// 
			resources.ApplyResources(this.pictureBoxRanorexLogo, "pictureBoxRanorexLogo");
			this.pictureBoxRanorexLogo.BackColor = Color.Transparent;
			this.pictureBoxRanorexLogo.Cursor = SWF.Cursors.Hand;
			this.pictureBoxRanorexLogo.Image = Images.Logo80x24;
			this.pictureBoxRanorexLogo.Name = "pictureBoxRanorexLogo";
			this.pictureBoxRanorexLogo.TabStop = false;
			this.pictureBoxRanorexLogo.MouseClick += new MouseEventHandler(this.pictureBoxRanorexLogo_MouseClick);
			// 
			// contextMenuStripNew
			// 
			this.contextMenuStripNew.BackColor = SystemColors.ButtonHighlight;
			this.contextMenuStripNew.Items.AddRange(new SWF.ToolStripItem[] {
				this.contextMenuNewTestCase,
				this.contextMenuNewSmartFolderNode,
				this.newMenuItemAddRecordModule,
				this.newMenuItemAddCodeModule,
				this.newMenuItemAddGroup,
				new SWF.ToolStripSeparator(),
				this.newMenuItemAddExistingModule});
			this.contextMenuStripNew.Name = "contextMenuStripNew";
			resources.ApplyResources(this.contextMenuStripNew, "contextMenuStripNew");
			this.contextMenuStripNew.Opening += new CancelEventHandler(this.contextMenuStripNew_Opening);
			// 
			// contextMenuNewTestCase
			// 
			this.contextMenuNewTestCase.Image = Images.TestSuite_TestCase16;
			this.contextMenuNewTestCase.Name = "contextMenuNewTestCase";
			resources.ApplyResources(this.contextMenuNewTestCase, "contextMenuNewTestCase");
			this.contextMenuNewTestCase.Click += new EventHandler(this.contextMenuItemNewTestCase_Click);
			// 
			// contextMenuNewSmartFolderNode
			// 
			this.contextMenuNewSmartFolderNode.Image = Images.TestSuite_SmartFolder16;
			this.contextMenuNewSmartFolderNode.Name = "contextMenuNewSmartFolderNode";
			resources.ApplyResources(this.contextMenuNewSmartFolderNode, "contextMenuNewSmartFolderNode");
			this.contextMenuNewSmartFolderNode.Click += new EventHandler(this.contextMenuItemNewSmartFolderNode_Click);
			// 
			// newMenuItemAddRecordModule
			// 
			this.newMenuItemAddRecordModule.Image = Images.Recording_Icon16;
			this.newMenuItemAddRecordModule.Name = "newMenuItemAddRecordModule";
			resources.ApplyResources(this.newMenuItemAddRecordModule, "newMenuItemAddRecordModule");
			// 
			// newMenuItemAddCodeModule
			// 
			this.newMenuItemAddCodeModule.Image = Images.Action_UserCodeMenu16;
			this.newMenuItemAddCodeModule.Name = "newMenuItemAddCodeModule";
			resources.ApplyResources(this.newMenuItemAddCodeModule, "newMenuItemAddCodeModule");
			// 
			// newMenuItemAddExistingModule
			// 
			this.newMenuItemAddExistingModule.Image = Images.Action_UserCodeMenu16;
			this.newMenuItemAddExistingModule.Name = "newMenuItemAddExistingModule";
			resources.ApplyResources(this.newMenuItemAddExistingModule, "newMenuItemAddExistingModule");
			// 
			// newMenuItemAddGroup
			// 
			this.newMenuItemAddGroup.Image = Images.ModuleGroup16;
			this.newMenuItemAddGroup.Name = "newMenuItemAddGroup";
			resources.ApplyResources(this.newMenuItemAddGroup, "newMenuItemAddGroup");
			// 
			// comboBoxRun
			// 
			this.comboBoxRun.BackColor = SystemColors.Window;
			this.comboBoxRun.DropDownStyle = SWF.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxRun, "comboBoxRun");
			this.comboBoxRun.ForeColor = SystemColors.WindowText;
			this.comboBoxRun.FormattingEnabled = true;
			this.comboBoxRun.Name = "comboBoxRun";
			this.comboBoxRun.SelectedIndexChanged += new EventHandler(this.comboBoxRun_SelectedIndexChanged);
			// 
			// imageButtonManageDataSource
			// 
			resources.ApplyResources(this.imageButtonManageDataSource, "imageButtonManageDataSource");
			this.imageButtonManageDataSource.BackColor = Color.Transparent;
			this.imageButtonManageDataSource.ImageDisabled = Images.ManageDataSourcesDisabled135x35;
			this.imageButtonManageDataSource.ImageHover = Images.ManageDataSourcesOver135x35;
			this.imageButtonManageDataSource.ImageSelected = Images.ManageDataSourcesInactive135x35;
			this.imageButtonManageDataSource.ImageStandard = Images.ManageDataSourcesInactive135x35;
			this.imageButtonManageDataSource.Name = "imageButtonManageDataSource";
			this.imageButtonManageDataSource.PreferSelectedOverHover = false;
			this.imageButtonManageDataSource.MouseClick += new MouseEventHandler(this.imageButtonManageDataSource_MouseClick);
			// 
			// imageButtonPlay
			// 
			resources.ApplyResources(this.imageButtonPlay, "imageButtonPlay");
			this.imageButtonPlay.BackColor = Color.Transparent;
			this.imageButtonPlay.ImageDisabled = Images.TestSuite_RunDisabled110x35;
			this.imageButtonPlay.ImageHover = Images.TestSuite_RunOver110x35;
			this.imageButtonPlay.ImageSelected = Images.TestSuite_RunOver110x35;
			this.imageButtonPlay.ImageStandard = Images.TestSuite_RunInactive110x35;
			this.imageButtonPlay.Name = "imageButtonPlay";
			this.imageButtonPlay.PreferSelectedOverHover = false;
			// 
			// imageButtonNew
			// 
			resources.ApplyResources(this.imageButtonNew, "imageButtonNew");
			this.imageButtonNew.BackColor = Color.Transparent;
			this.imageButtonNew.LeftClickContextMenu = this.contextMenuStripNew;
			this.imageButtonNew.Name = "imageButtonNew";
			// 
			// tvTestSuite
			// 
			this.tvTestSuite.AllowDrop = true;
			resources.ApplyResources(this.tvTestSuite, "tvTestSuite");
			this.tvTestSuite.BackColor = SystemColors.Window;
			this.tvTestSuite.BorderStyle = SWF.BorderStyle.FixedSingle;
			this.tvTestSuite.Columns.Add(this.treeColumnItem);
			this.tvTestSuite.Columns.Add(this.treeColumnTestData);
			this.tvTestSuite.Columns.Add(this.treeColumnComment);
			this.tvTestSuite.ContextMenuStrip = this.contextMenuStrip;
			this.tvTestSuite.DefaultToolTipProvider = null;
			this.tvTestSuite.DragDropMarkColor = Color.Black;
			this.tvTestSuite.FirstVisibleRow = 0;
			this.tvTestSuite.FullRowSelect = true;
			this.tvTestSuite.GridLineStyle = GridLineStyle.None;
			this.tvTestSuite.Indent = 32;
			this.tvTestSuite.LineColor = SystemColors.ControlDark;
			this.tvTestSuite.Model = null;
			this.tvTestSuite.Name = "tvTestSuite";
			this.tvTestSuite.NodeControls.Add(this.nodeCheckBox);
			this.tvTestSuite.NodeControls.Add(this.nodeIcon);
			this.tvTestSuite.NodeControls.Add(this.nodeIntegrationIcon);
			this.tvTestSuite.NodeControls.Add(this.nodeConditionIcon);
			this.tvTestSuite.NodeControls.Add(this.nodeTextBoxLabel);
			this.tvTestSuite.NodeControls.Add(this.nodeTextBoxComment);
			this.tvTestSuite.NodeControls.Add(this.nodeExpandingIcon);
			this.tvTestSuite.NodeControls.Add(this.nodeTestData);
			this.tvTestSuite.Owner = null;
			this.tvTestSuite.RowHeight = 19;
			this.tvTestSuite.ScrollPosition = new System.Drawing.Point(0, 0);
			this.tvTestSuite.SelectedNode = null;
			this.tvTestSuite.SelectionMode = TreeSelectionMode.MultiSameParent;
			this.tvTestSuite.SelectionStart = null;
			this.tvTestSuite.ShowNodeToolTips = true;
			this.tvTestSuite.UseColumns = true;
			this.tvTestSuite.ItemDrag += new ItemDragEventHandler(this.tvTestSuite_ItemDrag);
			this.tvTestSuite.KeyDown += new KeyEventHandler(this.tvTestSuite_KeyDown);
			// 
			// nodeCheckBox
			// 
			this.nodeCheckBox.DataPropertyName = "CheckState";
			this.nodeCheckBox.EditEnabled = true;
			this.nodeCheckBox.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeCheckBox.LeftMargin = 0;
			this.nodeCheckBox.ParentColumn = this.treeColumnItem;
			this.nodeCheckBox.ThreeState = true;
			// 
			// nodeIcon
			// 
			this.nodeIcon.DataPropertyName = "Image";
			this.nodeIcon.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeIcon.LeftMargin = 1;
			this.nodeIcon.ParentColumn = this.treeColumnItem;
			this.nodeIcon.ScaleMode = ImageScaleMode.Clip;
			this.nodeIcon.VirtualMode = true;
			// 
			// nodeConditionIcon
			// 
			this.nodeConditionIcon.DataPropertyName = "ConditionImage";
			this.nodeConditionIcon.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeConditionIcon.LeftMargin = 1;
			this.nodeConditionIcon.ParentColumn = this.treeColumnItem;
			this.nodeConditionIcon.ScaleMode = ImageScaleMode.Clip;
			this.nodeConditionIcon.VirtualMode = true;
			// 
			// nodeIntegrationIcon
			// 
			this.nodeIntegrationIcon.DataPropertyName = "IntegrationImage";
			this.nodeIntegrationIcon.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeIntegrationIcon.LeftMargin = 4;
			this.nodeIntegrationIcon.ParentColumn = this.treeColumnComment;
			this.nodeIntegrationIcon.ScaleMode = ImageScaleMode.Clip;
			this.nodeIntegrationIcon.VirtualMode = true;
			// 
			// nodeTextBoxLabel
			// 
			this.nodeTextBoxLabel.DataPropertyName = "Text";
			this.nodeTextBoxLabel.EditEnabled = true;
			this.nodeTextBoxLabel.Font = new Font("Segoe UI", 8.25F);
			this.nodeTextBoxLabel.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeTextBoxLabel.IncrementalSearchEnabled = true;
			this.nodeTextBoxLabel.LeftMargin = 3;
			this.nodeTextBoxLabel.ParentColumn = this.treeColumnItem;
			this.nodeTextBoxLabel.Trimming = StringTrimming.EllipsisCharacter;
			// 
			// nodeTextBoxComment
			// 
			this.nodeTextBoxComment.DataPropertyName = "Comment";
			this.nodeTextBoxComment.EditEnabled = true;
			this.nodeTextBoxComment.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeTextBoxComment.IncrementalSearchEnabled = true;
			this.nodeTextBoxComment.LeftMargin = 3;
			this.nodeTextBoxComment.ParentColumn = this.treeColumnComment;
			this.nodeTextBoxComment.Trimming = StringTrimming.EllipsisCharacter;
			this.nodeTextBoxComment.TrimMultiLine = true;
			// 
			// nodeExpandingIcon
			// 
			this.nodeExpandingIcon.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeExpandingIcon.LeftMargin = 0;
			this.nodeExpandingIcon.ParentColumn = this.treeColumnItem;
			// 
			// nodeTestData
			// 
			this.nodeTestData.DataPropertyName = "TestDataText";
			this.nodeTestData.EditEnabled = true;
			this.nodeTestData.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.nodeTestData.HorizontalAlignment = SWF.HorizontalAlignment.Left;
			this.nodeTestData.IncrementalSearchEnabled = true;
			this.nodeTestData.LeftMargin = 3;
			this.nodeTestData.ParentColumn = this.treeColumnTestData;
			this.nodeTestData.Trimming = StringTrimming.EllipsisCharacter;
			// 
			// imageButtonSettings
			// 
			resources.ApplyResources(this.imageButtonSettings, "imageButtonSettings");
			this.imageButtonSettings.BackColor = Color.Transparent;
			this.imageButtonSettings.ImageDisabled = Images.SettingsDisabled110x35;
			this.imageButtonSettings.ImageHover = Images.SettingsOver110x35;
			this.imageButtonSettings.ImageSelected = null;
			this.imageButtonSettings.ImageStandard = Images.SettingsInactive110x35;
			this.imageButtonSettings.Name = "imageButtonSettings";
			this.imageButtonSettings.PreferSelectedOverHover = false;
			this.imageButtonSettings.MouseClick += new MouseEventHandler(this.imageButtonSettings_MouseClick);
			// 
			// maintenanceModeCheckBox
			// 
			resources.ApplyResources(this.maintenanceModeCheckBox, "maintenanceModeCheckBox");
			this.maintenanceModeCheckBox.Name = "maintenanceModeCheckBox";
			this.maintenanceModeCheckBox.EnableChanged += new EventHandler(this.UpdateMaintenanceMode);
			// 
			// maintenanceModeBanner
			// 
			resources.ApplyResources(this.maintenanceModeBanner, "maintenanceModeBanner");
			this.maintenanceModeBanner.BackgroundImage = Images.MaintenanceMode_Banner124x60;
			this.maintenanceModeBanner.Name = "maintenanceModeBanner";
			this.maintenanceModeBanner.TabStop = false;
			// 
			// TestSuiteEditor
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = SWF.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = Images.TopAccentBackground4000x40;
			this.Controls.Add(this.maintenanceModeBanner);
			this.Controls.Add(this.maintenanceModeCheckBox);
			this.Controls.Add(this.imageButtonSettings);
			this.Controls.Add(this.imageButtonManageDataSource);
			this.Controls.Add(this.comboBoxRun);
			this.Controls.Add(this.imageButtonPlay);
			this.Controls.Add(this.imageButtonNew);
			this.Controls.Add(this.pictureBoxRanorexLogo);
			this.Controls.Add(this.tvTestSuite);
			this.Controls.Add(this.toolStripBar);
			this.Name = "TestSuiteEditor";
			this.Load += new EventHandler(this.TestSuiteEditor_Load);
			this.contextMenuStrip.ResumeLayout(false);
			this.toolStripBar.ResumeLayout(false);
			this.toolStripBar.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxRanorexLogo).EndInit();
			this.contextMenuStripNew.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.maintenanceModeBanner).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
