/*
 * Implements the dialog for editing a test case's properties, with tabs for general settings, data
 * source, data binding, reporting, CSV export and conditions. The constructor builds the designer
 * controls, restores the saved window size, applies the theme and wires tooltips and event
 * handlers. It also creates a DataCacheService and an UpdateContext that both receive this form.
 * As an IDataCacheView, the form takes callbacks from background cache loads and refreshes the
 * data source grid only when the loading connector is the one currently selected. Static helpers
 * map stored settings to combo box values and build path validation messages. Cleanup must run at
 * teardown: it unhooks events and disposes presenters, connector configs and the controls it
 * created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Humanizer;


using Ranorex.Controls.Services;
using Ranorex.Controls.Testing.View.Conditions;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.IO;
using Ranorex.Core.Validation;
using Button = System.Windows.Forms.Button;
using Clipboard = System.Windows.Forms.Clipboard;
using Control = System.Windows.Forms.Control;
using Label = System.Windows.Forms.Label;
using Path = System.IO.Path;
using ResourceResolver=Ranorex.Controls.Services.ResourceResolver;
using TextBox = System.Windows.Forms.TextBox;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using GenericValidationExtensions = Ranorex.Common.Validation.GenericValidationExtensions;

using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Controls
{
    using ComboBox = System.Windows.Forms.ComboBox;
    using RadioButton = System.Windows.Forms.RadioButton;
    using TabPage = System.Windows.Forms.TabPage;
    using ToolTip = System.Windows.Forms.ToolTip;
    using Form = System.Windows.Forms.Form;
    using CheckBox = System.Windows.Forms.CheckBox;
    using Button = System.Windows.Forms.Button;
    /// <summary>
    /// The test case property dialog.
    /// </summary>
    public partial class TestCasePropertyDialog : Form, IDataCacheView
    {
        /// <summary>
        /// Message for an invalid data range. Its examples accept comma-separated rows and
        /// hyphenated spans, and reject doubled hyphens, empty or trailing commas, and spans open
        /// at either end.
        /// </summary>
        private const string RangeValidationErrorMessage =
            @"An invalid range was specified.

Valid ranges: '1, 3,9', '1- 3,6- 9', '1-10, 5-20'.
Invalid ranges: '1--9', ',,', '1,2,3,4,', '1-10,', '-10', '10-'.
";

        /// <summary>
        /// Set only by the three-argument constructor; with the two-argument constructor it stays
        /// false.
        /// </summary>
        private readonly bool focusCommentEditor;

        /// <summary>
        /// The IDE service.
        /// </summary>
        [NotNull]
        private readonly IIdeService ideService;

        /// <summary>
        /// The test suite editor.
        /// </summary>
        [NotNull]
        private readonly TestSuiteEditor testSuiteEditor;

        /// <summary>
        /// The selected test suite node.
        /// </summary>
        [NotNull]
        private readonly TestSuiteNode selectedNode;

        /// <summary>
        /// Shared tooltip. The constructor gives it zero delays and ShowAlways, so the help on the
        /// video source combo box appears at once. The report field tooltips are instead delayed
        /// through ttTimer.
        /// </summary>
        private readonly ToolTip tt = new ToolTip();
        private readonly System.Windows.Forms.Timer ttTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// The data cache service.
        /// </summary>
        [NotNull]
        private readonly DataCacheService dataCacheService;

        /// <summary>
        /// Resolved from the service locator when the field is initialised, before any constructor
        /// body runs. SetFormName uses it to get the header icon.
        /// </summary>
        [NotNull] private readonly IResourceResolver resourceResolver=Ranorex.Libs.Services.Locator.GetInstance<IResourceResolver>();
        /// <summary>
        /// The update context.
        /// </summary>
        [NotNull]
        private readonly UpdateContext updateContext;

        /// <summary>
        /// Handed out only through EffectiveModifiedDataIds as a read-only wrapper, so callers
        /// cannot change the list.
        /// </summary>
        private readonly List<CaseInsensitiveString> effectiveModifiedDataIds = new List<CaseInsensitiveString>();

        /// <summary>
        /// Its DataModified event is hooked in the constructor and unhooked in UnregisterEvents.
        /// </summary>
        private readonly ToolStripDropDownTextBox editControl = new ToolStripDropDownTextBox();
        /// <summary>
        /// Replace this only through the DataConnectorConfigList setter, which deletes the config
        /// controls of the list being replaced.
        /// </summary>
        private List<DataConnectorConfigWrapper> dataConnectorConfigList = new List<DataConnectorConfigWrapper>();
        /// <summary>
        /// Keyed by connector id. OnLoadComplete removes an entry under lock(this), and only when
        /// the finishing context is the one stored for that connector.
        /// </summary>
        private IDictionary<Guid, BackgroundJobContext> activeRefreshJobs = new Dictionary<Guid, BackgroundJobContext>();
        private bool isDirty;
        private bool skipEventHandlerForCreateReportPdfCheckBox;
        private string oldDataConnectorName;
        private TestCaseNode testCaseNode;
        /// <summary>
        /// The config whose data is shown in the grid. Each IDataCacheView callback compares
        /// connector ids against it and ignores loads for other connectors.
        /// </summary>
        private DataConnectorConfigWrapper selectedConfig;
        private TestCaseNode testCaseNodeCopy;
        /// <summary>
        /// Supplies the data files and connector configs for this dialog. Cleanup clears its data
        /// connectors.
        /// </summary>
        private TestSuite testSuiteCopy;
        private List<string> exportedColumnsList = new List<string>();

        private IDataBindingPresenter variableBindingPresenter;
        private IDataBindingPresenter paramBindingPresenter;
        private IDataBindingModel bindingModel;

        private IContainer components;
        private TabPage tabPageGeneral;
        private TabPage tabPageDataSource;
        private TabPage tabPageDataBinding;
        private Button buttonApply;
        private Button buttonOk;
        private Button buttonCancel;
        private Label labelGeneralName;
        private TextBox textBoxGeneralName;
        private Label label3;
        private Label labelGeneralErrorBehavior;
        private Label labelGeneralDescription;
        private ComboBox comboBoxGeneralError;
        private ComboBox comboBoxGeneralReport;
        private CheckBox checkBoxShowProgress;
        private SplitButton buttonSourceNew;
        private Button buttonSourceDataSources;
        private ComboBox comboBoxSourceDataSource;
        private Button buttonSourcePrev;
        private Button buttonSourceRefresh;
        private GroupBox groupBoxSourceDataFilters;
        private GroupBox groupBoxSourceDataRange;
        private RadioButton radioButtonSourceAllRows;
        private RadioButton radioButtonRange;
        private Button buttonSourceCustomize;
        private Label labelSourceDataFilters;
        private GroupBox groupBoxBindingVariable;
        private ContextMenuStrip contextMenuNew;
        private ToolStripMenuItem toolStripMenuItem1;
        private Panel panelDataGrid;
        private DataBindingView dataGridViewBinding;
        private Label labelNoDataSource;
        private GroupBox groupBoxBindingParameters;
        private SplitContainer splitContainer;
        private ContextMenuStrip contextMenuParameters;
        private ToolStripMenuItem contextMenuItemParametersDelete;
        private ToolStripMenuItem contextMenuItemParametersCopy;
        private ToolStripMenuItem contextMenuItemParametersPaste;
        private ToolStripSeparator contextMenuParametersSeparator1;
        private Panel panelNoDataSource;
        private Label labelNoDataSourceInfo;
        private RanorexDataGrid connectorDataGrid;
        private ToolStripMenuItem contextMenuItemRange;
        private ToolStripSeparator contextMenuItemSeparator1;
        private Label topLabel;
        private ErrorProvider errorProviderReportFileName;
        private LinkLabel linkLabelParameterNote;
        private ErrorProvider errorProviderRangeError;
        private CheckBox checkBoxWarnUnbound;
        private CheckBox cbShowTestModuleFullPath;
        private DataBindingView dataParamView;
        private CueBannerTextBox textBoxRange;
        private TabPage ReportTab;
        private GroupBox groupBoxReport;
        private LinkLabel llTemplateHelp;
        private Button btnCreateCustomTemplate;
        private CheckBox checkBoxReportEnabled;
        private Button buttonreportTemplateBrowse;
        private Button buttonreportDirBrowse;
        private Label labelReportDir;
        private TextBox textBoxReportDir;
        private Label labelReportFileNamePreview;
        private Label labelReportIntervalInfo;
        private TextBox textBoxReportInterval;
        private Label labelReportInterval;
        private TextBox textBoxReportTemplateFolder;
        private Label labelReportTemplateFolder;
        private Label labelReportFormat;
        private TextBox textBoxReportFormat;
        private GroupBox groupBoxReportTemplate;
        private Label labelTimestamp;
        private ComboBox comboBoxTimeSettings;
        private Button btnChooseCustomTemplate;
        private Button btnResetToDefault;
        private GroupBox groupBoxScreenshotSettings;
        private GroupBox groupBoxVideoSettings;
        private Label labelScreenshotQuality;
        private ComboBox comboBoxScreenshotQuality;
        private Label labelVideoRecordingMode;
        private Label labelVideoRecordingSource;
        private Label labelVideoRecordingBitrate;
        private TextBox textBoxVideoRecordingBitrate;
        private Label labelVideoRecordingFps;
        private TextBox textBoxVideoRecordingFps;
        private ComboBox comboBoxVideoRecordingMode;
        private ComboBox comboBoxVideoRecordingSource;
        private Label labelTracingScreenshot;
        private ComboBox comboBoxTracingScreenshot;
        private PictureBox pictureBoxTracingScreenshotInfo;
        private CheckBox cbJUnitReport;
        private CheckBox cbAddTestIdToJUnitReport;
        private CheckBox cbShowTestData;
        private TabPage conditionTab;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ConditionHostView conditionHostView;
        private Ranorex.Controls.Editors.HtmlEditor.TrumbowygEditor htmlEditDescription;
        public CustomTabControl tabControlProperties;
        private Button buttonAutoGenerate;
        private CheckBox checkBoxCompress;
        private Label reportDisabledLabel;
        private PictureBox reportDisabledImage;
        private Panel reportDisabledPanel;
        private Label lblIncludeImagesRecordingsWarning;
        private CheckBox checkBoxIncludeImages;
        private CheckBox checkBoxOverwriteFile;
        private TextBox txtBoxExportPDFDirectory;
        private Label lblExportPDF;
        private CheckBox checkBoxIncludeRecordings;
        private TextBox txtBoxReportDescription;
        private Label labelReportDesc;
        private CheckBox checkBoxCreateIndividualReportPDF;
        private CheckBox checkBoxCreateSingleReportPDF;
        private Button buttonreportFilebrowse;
        private TabPage tabPageCSVExport;
        private GroupBox groupBoxCSVExportSettings;
        private CheckBox chbxEnableCSVExport;
        private Label lableExportedColumns;
        private CustomCheckedListBox chlbCSVExportColumns;
        private RadioButton rbExportSelected;
        private RadioButton rbCSVExportAll;
        private CheckedComboBox ComboFilterActions;
        private Label labelFilterActions;
        private Label labelFilterTestContainer;
        private CheckBox cbShowJUnitErrAfterStdOut;
        private CheckBox checkBoxBlocked;
        private CheckBox checkBoxFailed;
        private CheckBox checkBoxSuccess;

        /// <summary>
        /// Chains to the two-argument constructor, so all setup finishes before the focus flag is
        /// stored.
        /// </summary>
        internal TestCasePropertyDialog(
            [NotNull] IIdeService ideService,
            [NotNull] TestSuiteEditor testSuiteEditor,
            bool focusCommentEditor)
            : this(ideService, testSuiteEditor)
        {
            this.focusCommentEditor = focusCommentEditor;
        }

        internal TestCasePropertyDialog(
            [NotNull] IIdeService ideService,
            [NotNull] TestSuiteEditor testSuiteEditor)
        {
            // CheckNotNull rejects a null service. testSuiteEditor gets no such check, but it is
            // dereferenced further down when SelectedNode is read.
            this.ideService = GenericValidationExtensions.CheckNotNull(ideService, "ideService");
            // Both helpers get this form as their view, and they exist before InitializeComponent
            // runs.
            dataCacheService = new DataCacheService(this);
            updateContext = new UpdateContext(this);

            InitializeComponent();
            // Adding the timer to the designer container ties its disposal to the form's
            // components.
            components.Add(ttTimer);
            FillSettingsComboBoxesWithLocValues();

            // The saved size is applied only when it is non-empty and differs from the designer
            // size. A stored Size.Empty (0,0) keeps the default.
            var windowSize = Configuration.Current.TestCasePropertyDialog.DialogSize;

            if (windowSize != System.Drawing.Size.Empty && windowSize != Size)
            {
                Size = windowSize;
            }

            // Appends the separator and the range item after the grid's own row menu entries.
            // ContextMenuRow_Opening decides whether they are visible.
            connectorDataGrid.ContextMenuRow.Items.AddRange(new ToolStripItem[]
                {
                    contextMenuItemSeparator1,
                    contextMenuItemRange,
                });
            connectorDataGrid.ContextMenuRow.Opening += ContextMenuRow_Opening;

            buttonSourceNew.Click += buttonSourceNew_Click;
            editControl.DataModified += editControl_DataModified;

            // Focusing the report format or directory box schedules its help text through
            // ShowDelayedTooltip, and leaving the box hides it again.
            textBoxReportFormat.Enter += (s, e) => ShowDelayedTooltip(Properties.Resources.ReportFormatDescription);
            textBoxReportFormat.Leave += (s, e) => HideTooltip();

            textBoxReportDir.Enter += (s, e) => ShowDelayedTooltip(Properties.Resources.ReportFormatFileDirDescription);
            textBoxReportDir.Leave += (s, e) => HideTooltip();

            htmlEditDescription.HtmlChanged += htmlEditDescription_TextChangedEvent;

            // A new dialog starts with no modified data and not loaded.
            HasModifiedData = false;
            Loaded = false;
            this.testSuiteEditor = testSuiteEditor;
            // Captured once, so the dialog works on the node that was selected when it opened,
            // even if the editor's selection changes later.
            this.selectedNode = testSuiteEditor.SelectedNode;

            tt.InitialDelay = 0;
            tt.ReshowDelay = 0;
            tt.ShowAlways = true;

            // Built once here, so monitors attached after construction are not listed.
            tt.SetToolTip(comboBoxVideoRecordingSource, FormatVideoRecordingSourceHelpText());

            // Theming runs after InitializeComponent so every designer control exists. The range
            // radio button also gets custom painting.
            WinFormsThemeManager.Apply(this, true);
            WinFormsThemeManager.InstallCustomPaint(radioButtonRange);

            // The condition editor is a WPF view hosted in the WinForms tab through the
            // ElementHost.
            this.conditionHostView = new ConditionHostView();
            this.elementHost1.Child = this.conditionHostView;
        }

        #region Public methods
        /// <summary>
        /// Rebuilds the connector configs from testSuiteCopy, so that copy must already be set. The
        /// setter deletes the old configs' controls before the variable binding presenter is
        /// refreshed.
        /// </summary>
        internal void ReloadDataSourcesAndBindings()
        {
            this.DataConnectorConfigList =
                DataCacheService.GetDataConnectorConfigs(this.testSuiteCopy, true);
            this.RefreshVariableBindingPresenter();
        }

        internal void SelectDataSourceTab()
        {
            this.tabControlProperties.SelectTab(this.tabPageDataSource);
        }

        /// <summary>
        /// Acts only on the visible tab. On the binding tab the presenter recomputes its state; on
        /// the data source tab the button takes the binding model's flag. On any other tab nothing
        /// happens.
        /// </summary>
        internal void RefreshAutoGenerateButton()
        {
            if (this.tabControlProperties.SelectedTab == this.tabPageDataBinding)
            {
                this.variableBindingPresenter.Refresh();
            }
            else if (this.tabControlProperties.SelectedTab == this.tabPageDataSource)
            {
                this.buttonAutoGenerate.Enabled = this.bindingModel.AutoGenerateDataSourceEnabled;
            }
        }

        /// <summary>
        /// Builds one line per screen: number, resolution, origin, an optional PRIMARY marker and
        /// the device name. For example, a 1920x1080 primary screen at 0,0 produces "#1 1920x1080 @
        /// 0,0 PRIMARY (name)", with some extra spacing.
        /// </summary>
        private static string FormatVideoRecordingSourceHelpText()
        {
            var sb = new StringBuilder();
            var index = 1;
            foreach (var screen in Screen.AllScreens)
            {
                sb.AppendLine($"#{index} {screen.Bounds.Width}x{screen.Bounds.Height}" +
                              $" @ {screen.Bounds.X},{screen.Bounds.Y}" +
                              $" {(screen.Primary ? " PRIMARY " : "")}" +
                              $" ({screen.DeviceName})");
                index++;
                // After the fourth screen, index becomes 5 and the loop stops, so at most four
                // screens are listed.
                if (index > 4)
                {
                    break;
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Properties
        public bool HasModifiedData { get; private set; }

        internal List<DataConnectorConfigWrapper> DataConnectorConfigList
        {
            get
            {
                return this.dataConnectorConfigList;
            }

            // Old config controls are deleted only when a different list is assigned. Reassigning
            // the same list keeps them, and a null old list is skipped.
            private set
            {
                if (this.dataConnectorConfigList != null && !ReferenceEquals(this.dataConnectorConfigList, value))
                {
                    foreach (var dataConfig in this.dataConnectorConfigList)
                    {
                        dataConfig.DeleteConfigControl();
                    }
                }
                this.dataConnectorConfigList = value;
            }
        }

        internal IList<CaseInsensitiveString> EffectiveModifiedDataIds
        {
            get { return effectiveModifiedDataIds.AsReadOnly(); }
        }

        private bool Loaded { get; set; }

        private bool IsReadOnly
        {
            get
            {
                return this.testSuiteEditor.IsReadOnly;
            }
        }

        private bool StudioMode
        {
            get
            {
                return this.ideService.IsStudioMode;
            }
        }

        private TabPage SelectedTabPage
        {
            get
            {
                return this.tabControlProperties.SelectedTab;
            }
        }
        #endregion

        #region IDataCacheView Members

        /// <summary>
        /// Returns true when the given config is the selected one by connector id. It also returns
        /// true when both are file connectors with equal FileName, so a second connector on the
        /// same file also loads rows. With no selection it returns false; a null argument throws.
        /// </summary>
        bool IDataCacheView.LoadRowsRequired(DataConnectorConfigWrapper dataConfig)
        {
            if (dataConfig == null)
            {
                throw new ArgumentNullException("dataConfig");
            }
            if (this.selectedConfig != null)
            {
                var selectedConnector = this.selectedConfig.DataCache.Connector;
                var connector = dataConfig.DataCache.Connector;

                if ((selectedConnector.Id == connector.Id) ||
                    (selectedConnector is FileDataConnector &&
                    connector is FileDataConnector &&
                    (((FileDataConnector)selectedConnector).FileName == ((FileDataConnector)connector).FileName)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The null-conditional chain yields an empty sequence when the suite copy, its connector
        /// manager or its file list is null.
        /// </summary>
        IEnumerable<string> IDataCacheView.DataFiles
        {
            get
            {
                return this.testSuiteCopy?.DataConnectorManager?.UsedDataConnectorFiles
                    ?? Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Runs before a load job. A disposed form cancels the job. For the selected connector it
        /// shows the wait dialog, freezes grid painting and disables refresh until OnLoadComplete.
        /// </summary>
        void IDataCacheView.OnBeforeLoadExecute(BackgroundJobContext context, DataCache dataCache, int remainingJobs)
        {
            if (this.Disposing || this.IsDisposed)
            {
                context.Cancel();
            }
            if (this.selectedConfig != null && dataCache.Connector.Id == this.selectedConfig.DataCache.Connector.Id)
            {
                ShowWaitDialogIfRequired();

                // This is disabled to avoid in progress painting started by the worker loop thread.
                this.connectorDataGrid.BeginDataBindingUpdate();
                this.buttonSourceRefresh.Enabled = false;

                // If columns are loaded and data is loading, the data is modified.
                // So update the grid view according to the loaded data.
                if (dataCache.ColumnsLoaded)
                {
                    // Columns already loaded means the cache holds earlier data, so the grid shows
                    // it now rather than waiting for the load to finish.
                    RefreshUIWithLoadedCache(dataCache);
                }
            }
        }

        /// <summary>
        /// Runs after a load job and does nothing once the form is disposed. The active job entry
        /// is removed only if this context is still the registered one, so a newer refresh of the
        /// same connector stays tracked.
        /// </summary>
        void IDataCacheView.OnLoadComplete(BackgroundJobContext context, DataCache dataCache, Exception loadException,
            long elapsedMilliseconds, int remainingJobs)
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }

            lock (this)
            {
                if (ReferenceEquals(context, GetActiveRefreshJob(dataCache)))
                {
                    this.activeRefreshJobs.Remove(dataCache.Connector.Id);
                }
            }

            try
            {
                if (this.selectedConfig != null && dataCache.Connector.Id == this.selectedConfig.DataCache.Connector.Id)
                {
                    // Pairs with BeginDataBindingUpdate in OnBeforeLoadExecute. Refresh comes back
                    // only in studio mode.
                    this.connectorDataGrid.EndDataBindingUpdate();
                    this.buttonSourceRefresh.Enabled = this.StudioMode;

                    // A canceled job's exception is not reported; the grid is refreshed with
                    // whatever the cache holds.
                    if (loadException != null && !context.Canceled)
                    {
                        this.dataCacheService.ShowLoadDataCachesError(loadException, this.selectedConfig.DataCache.Connector);
                    }
                    else
                    {
                        this.RefreshUIWithLoadedCache(dataCache);
                    }
                    // The update context is exited on the normal path and in the catch block, so a
                    // failed refresh does not leave it entered.
                    this.updateContext.Exit();
                }
            }
            catch (Exception ex)
            {
                this.updateContext.Exit();
                this.dataCacheService.ShowLoadDataCachesError(ex, dataCache.Connector);
            }
        }

        /// <summary>
        /// Marks each config whose file connector resolves exactly to this path (plain string
        /// equality) as needing a reload. It then asks the service to load the configs for that
        /// file.
        /// </summary>
        void IDataCacheView.OnReloadExternModifiedFileRequested(string fileName)
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }

            foreach (var config in this.dataConnectorConfigList)
            {
                if (config.DataCache != null)
                {
                    var fileDataConnector = config.DataCache.Connector as FileDataConnector;
                    if (fileDataConnector != null &&
                        fileDataConnector.ResolvedFileName == fileName)
                    {
                        config.IsReloadDataRequired = true;
                    }
                }
            }
            this.dataCacheService.LoadConfigsByFilename(this.dataConnectorConfigList, fileName, null);
        }
        #endregion

        #region Events
        /// <summary>
        /// Loading the data source waits until the form is shown, so the wait dialog and the grid
        /// have a visible owner.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.RefreshDataSource();
        }

        /// <summary>
        /// Turning off CausesValidation on the name box before Escape is processed lets focus leave
        /// it without the box's validation running.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.textBoxGeneralName.CausesValidation = false;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Stopping the timer stops a pending tick from showing the tooltip after focus has left.
        /// </summary>
        private void HideTooltip()
        {
            this.tt.Hide(this.textBoxReportFormat);
            this.ttTimer.Stop();
        }

        /// <summary>
        /// Shows the text two seconds after focus. The tick handler places it below the middle of
        /// the format box, then stops the timer so it fires once.
        /// </summary>
        private void ShowDelayedTooltip(string text)
        {
            this.ttTimer.Interval = 2000;
            this.ttTimer.Tick += (s, o) =>
            {
                tt.Show(text, this.textBoxReportFormat, this.textBoxReportFormat.Width / 2,
                    this.textBoxReportFormat.Height);
                this.ttTimer.Stop();
            };
            this. ttTimer.Start();
        }

        /// <summary>
        /// Maps the nullable flag to a tri-state check box: null gives Indeterminate, true gives
        /// Checked, false gives Unchecked.
        /// </summary>
        private static CheckState GetWarnUnboundVariables(TestCaseNode testCaseNode)
        {
            return !testCaseNode.WarnForUnboundVariables.HasValue ? CheckState.Indeterminate :
                testCaseNode.WarnForUnboundVariables.Value ? CheckState.Checked : CheckState.Unchecked;
        }

        /// <summary>
        /// Disabled tracing screenshots give "Off" whatever the mode; otherwise the mode's enum
        /// name is used.
        /// </summary>
        private static string GetTracingScreenshotSetting(bool enableTracingScreenshots, TestReport.ScreenshotMode mode)
        {
            if (!enableTracingScreenshots)
            {
                return "Off";
            }
            return mode.ToString();
        }

        /// <summary>
        /// Buckets: below 30 is Low, 30–49 Medium, 50–74 High, 75–99 Very High. Values of 100 and
        /// above come back as digits. For example, 60 maps to "High", and MapQualityStringToValue
        /// turns that into 70, so a round trip moves a value to its bucket's fixed value.
        /// </summary>
        private static string MapQualityValueToString(int value)
        {
            if (value < 30)
                return "Low";
            if (value >= 30 && value < 50)
                return "Medium";
            if (value >= 50 && value < 75)
                return "High";
            if (value >= 75 && value < 100)
                return "Very High";
            return value.ToString();
        }

        /// <summary>
        /// Named levels give fixed values; any other text goes to int.Parse, which throws on
        /// non-numeric input. For example, "100" gives 100.
        /// </summary>
        private static int MapQualityStringToValue(string value)
        {
            switch (value)
            {
                case "Low":
                    return 20;
                case "Medium":
                    return 40;
                case "High":
                    return 70;
                case "Very High":
                    return 95;
                default:
                    return int.Parse(value);
            }
        }

        /// <summary>
        /// Appends to whatever items the combo box already has and does not clear it first.
        /// </summary>
        private static void SetReportLevelComboBox(ComboBox reportLevelComboBox, TestCaseNode testCaseNode)
        {
            var availableReportLevels = ReportSettings.GetAvailableReportLevels(testCaseNode);
            foreach (var level in availableReportLevels)
            {
                reportLevelComboBox.Items.Add(level);
            }
        }

        /// <summary>
        /// Only a selected ReportLevel is written back. A null or other selection leaves the node's
        /// level unchanged.
        /// </summary>
        private static void SetReportLevelFromGui(ComboBox reportLevelComboBox, TestCaseNode testCaseNode)
        {
            var item = reportLevelComboBox.SelectedItem;
            if (item is ReportLevel level)
            {
                testCaseNode.ReportLevel = level;
            }
        }

        /// <summary>
        /// Replaces every "%X" with "status" for the preview; for example, "%X_report" becomes
        /// "status_report".
        /// </summary>
        private static string ResolveStatusPreview(string str)
        {
            return str.Replace("%X", "status");
        }

        /// <summary>
        /// Returns an empty string when the path is valid. Otherwise it returns the message filled
        /// with the list of invalid path characters.
        /// </summary>
        private static string GetInvalidPathCharMessage(string text, string errorMessage)
        {
            return !FileSystem.IsValidPath(text) ?
                GetInvalidCharMessage(errorMessage, Path.GetInvalidPathChars) : string.Empty;
        }

        private static string GetInvalidFileNameCharMessage(string text, string errorMessage)
        {
            return !FileSystem.IsValidFilename(text) ?
                GetInvalidCharMessage(errorMessage, Path.GetInvalidFileNameChars) : string.Empty;
        }

        /// <summary>
        /// errorFormatMessage needs a {0} slot, which receives a list such as "(&lt;, &gt;, |)".
        /// </summary>
        private static string GetInvalidCharMessage(string errorFormatMessage, Func<char[]> invalidFunc)
        {
            string invalidPathChars = ToReadableList(invalidFunc());
            return String.Format(errorFormatMessage, invalidPathChars);
        }

        private static string ToReadableList(char[] chars)
        {
            // Control characters are dropped so the list in the message contains only visible
            // characters.
            return ToReadableList((from c in chars where !char.IsControl(c) select c).ToList());
        }

        /// <summary>
        /// Joins items with ", " inside parentheses. For example, a, b, c gives "(a, b, c)", and an
        /// empty list gives "()".
        /// </summary>
        private static string ToReadableList<T>(List<T> list)
        {
            var sb = new StringBuilder();
            sb.Append("(");
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(list[i]);
                if (i != list.Count - 1)
                {
                    sb.Append(", ");
                }
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Finds "%X" in the directory part by removing it and comparing directory names. For
        /// "dir%X\file", the directories "dir" and "dir%X" differ, so an error is returned. For
        /// "dir\%X_file", both are "dir", so no error. Paths that throw ArgumentException give an
        /// empty string.
        /// </summary>
        private static string GetTestResultPlaceholderError(string fileName)
        {
            string fileNameWithoutTestResultPlaceholder = fileName.Replace("%X", string.Empty);
            try
            {
                if (!String.IsNullOrEmpty(fileNameWithoutTestResultPlaceholder) &&
                    Path.GetDirectoryName(fileNameWithoutTestResultPlaceholder) != Path.GetDirectoryName(fileName))
                {
                    return "Report directory names must not contain the '%X Test Result' placeholder";
                }
            }
            catch (ArgumentException)
            {
                // ignore --  we'll find out later whether the path is valid
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts from all configs and removes each one whose connector Name is already the
        /// DataSource of an ancestor or descendant test case. The inner loop stops at the first
        /// match. Configs with no DataCache are always kept.
        /// </summary>
        private static List<DataConnectorConfigWrapper> GetAvailableDataConnectors(
            IList<DataConnectorConfigWrapper> connectorConfigs, TestCaseNode testCaseNode)
        {
            IList<TestCaseNode> ancestorTestCaseNodes = testCaseNode.GetAncestorTestCases();
            var descendants = testCaseNode.GetDescendantTestCases();
            foreach(var descendant in descendants)
                ancestorTestCaseNodes.Add(descendant);
            var availableDataConnectors = new List<DataConnectorConfigWrapper>(connectorConfigs);

            foreach (DataConnectorConfigWrapper dataConnectorConfig in connectorConfigs)
            {
                foreach (TestCaseNode ancestorTestCaseNode in ancestorTestCaseNodes)
                {
                    if (ancestorTestCaseNode.DataSource != null
                            && dataConnectorConfig.DataCache != null
                            && ancestorTestCaseNode.DataSource.Name == dataConnectorConfig.DataCache.Connector.Name)
                    {
                        availableDataConnectors.Remove(dataConnectorConfig);
                        break;
                    }
                }
            }

            return availableDataConnectors;
        }


        /// <summary>
        /// Cleanup code.
        /// </summary>
        private void Cleanup()
        {
            // Events are unhooked first so no handler runs on objects that are disposed further
            // down.
            this.UnregisterEvents();
            this.dataCacheService.Close();
            this.updateContext.Exit();

            if (this.paramBindingPresenter != null)
            {
                // Each presenter is unsubscribed, disposed and set to null, so a later call skips
                // it.
                this.paramBindingPresenter.EventDirtyChanged -= OnIsDirtyChanged;
                this.paramBindingPresenter.Dispose();
                this.paramBindingPresenter = null;
            }
            if (this.variableBindingPresenter != null)
            {
                this.variableBindingPresenter.EventDirtyChanged -= OnIsDirtyChanged;
                this.variableBindingPresenter.Dispose();
                this.variableBindingPresenter = null;
            }
            
            if (this.testSuiteCopy != null)
            {
                // Clears the connectors held by the suite copy before the config wrappers around
                // them are disposed.
                this.testSuiteCopy.DataConnectorManager.ClearDataConnectorsInternal();
            }
            if (this.dataConnectorConfigList != null)
            {
                foreach (var dataConnectorConfig in this.dataConnectorConfigList)
                {
                    dataConnectorConfig.Dispose();
                }
            }

            // These controls are disposed explicitly and set to null; the null checks here and in
            // UnregisterEvents then skip them.
            if (this.connectorDataGrid != null)
            {
                this.connectorDataGrid.Dispose();
                this.connectorDataGrid = null;
            }
            if (this.buttonSourceNew != null)
            {
                this.buttonSourceNew.Dispose();
                this.buttonSourceNew = null;
            }
            if (this.htmlEditDescription != null)
            {
                this.htmlEditDescription.HtmlChanged -= htmlEditDescription_TextChangedEvent;
                this.htmlEditDescription.Dispose();
                this.htmlEditDescription = null;
            }
        }

        /// <summary>
        /// Also removes the grid's change and column-rename handlers. Each removal is guarded so
        /// controls already released by Cleanup are skipped.
        /// </summary>
        private void UnregisterEvents()
        {
            if (this.buttonSourceNew != null)
            {
                this.buttonSourceNew.Click -= buttonSourceNew_Click;
            }
            if (this.editControl != null)
            {
                this.editControl.DataModified -= editControl_DataModified;
            }
            if (this.connectorDataGrid != null)
            {
                this.connectorDataGrid.ContextMenuRow.Opening -= ContextMenuRow_Opening;
                this.connectorDataGrid.RxDataGridChanged -= connectorDataGrid_RxDataGridChanged;
                this.connectorDataGrid.RxColumnRenamed -= connectorDataGrid_RxColumnRenamed;
            }
        }

        /// <summary>
        /// Rebuilds and re-themes the menu on each click, then opens it at the button's bottom-left
        /// corner.
        /// </summary>
        private void buttonSourceNew_Click(object sender, EventArgs e)
        {
            TestSuiteUtil.SetNewDataConnectorContextMenu(this.contextMenuNew);
            WinFormsThemeManager.Apply(this.contextMenuNew, true);
            this.contextMenuNew.Show(this.buttonSourceNew, new Point(0, this.buttonSourceNew.Height));
        }

        /// <summary>
        /// The range item and its separator are shown only when a row is selected and either the
        /// grid is read-only or the selected row is not the last row.
        /// </summary>
        private void ContextMenuRow_Opening(object sender, CancelEventArgs e)
        {
            var opensAboveSeparators = this.connectorDataGrid.SelectedRows.Count > 0 &&
                                       (this.connectorDataGrid.ReadOnly || this.connectorDataGrid.SelectedRows[0].Index != this.connectorDataGrid.Rows.Count - 1);

            this.contextMenuItemSeparator1.Visible = opensAboveSeparators;
            this.contextMenuItemRange.Visible = opensAboveSeparators;
        }

        private void SetFormName()
        {
            // Title is "<name> properties". The leading spaces on the top label keep its text
            // clear of the icon set as the label's image.
            Text = this.testCaseNode.Name + @" properties";
            topLabel.Text = @"        " + this.testCaseNode.Name;
            topLabel.Image = resourceResolver.GetIcon(this.testCaseNode);
        }

        #endregion
    }
}
