using System;

namespace Ranorex.Controls
{
  public partial class TestCasePropertyDialog : System.Windows.Forms.Form, Ranorex.Controls.IDataCacheView, System.ComponentModel.ISynchronizeInvoke
  {
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestCasePropertyDialog));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      this.splitContainer = new System.Windows.Forms.SplitContainer();
      this.groupBoxBindingVariable = new System.Windows.Forms.GroupBox();
      this.dataGridViewBinding = new Ranorex.Controls.DataBindingView();
      this.groupBoxBindingParameters = new System.Windows.Forms.GroupBox();
      this.linkLabelParameterNote = new System.Windows.Forms.LinkLabel();
      this.dataParamView = new Ranorex.Controls.DataBindingView();
      this.tabControlProperties = new System.Windows.Forms.CustomTabControl();
      this.tabPageGeneral = new System.Windows.Forms.TabPage();
      this.htmlEditDescription = new Ranorex.Controls.Editors.HtmlEditor.TrumbowygEditor();
      this.checkBoxWarnUnbound = new System.Windows.Forms.CheckBox();
      this.cbShowTestModuleFullPath = new System.Windows.Forms.CheckBox();
      this.labelGeneralErrorBehavior = new System.Windows.Forms.Label();
      this.comboBoxGeneralError = new System.Windows.Forms.ComboBox();
      this.checkBoxShowProgress = new System.Windows.Forms.CheckBox();
      this.comboBoxGeneralReport = new System.Windows.Forms.ComboBox();
      this.textBoxGeneralName = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.labelGeneralDescription = new System.Windows.Forms.Label();
      this.labelGeneralName = new System.Windows.Forms.Label();
      this.tabPageDataSource = new System.Windows.Forms.TabPage();
      this.panelNoDataSource = new System.Windows.Forms.Panel();
      this.buttonAutoGenerate = new System.Windows.Forms.Button();
      this.labelNoDataSource = new System.Windows.Forms.Label();
      this.labelNoDataSourceInfo = new System.Windows.Forms.Label();
      this.groupBoxSourceDataRange = new System.Windows.Forms.GroupBox();
      this.textBoxRange = new CueBannerTextBox();
      this.radioButtonRange = new System.Windows.Forms.RadioButton();
      this.radioButtonSourceAllRows = new System.Windows.Forms.RadioButton();
      this.buttonSourcePrev = new System.Windows.Forms.Button();
      this.buttonSourceRefresh = new System.Windows.Forms.Button();
      this.buttonSourceDataSources = new System.Windows.Forms.Button();
      this.groupBoxSourceDataFilters = new System.Windows.Forms.GroupBox();
      this.labelSourceDataFilters = new System.Windows.Forms.Label();
      this.buttonSourceCustomize = new System.Windows.Forms.Button();
      this.buttonSourceNew = new SplitButton();
      this.panelDataGrid = new System.Windows.Forms.Panel();
      this.connectorDataGrid = new Ranorex.Controls.RanorexDataGrid();
      this.comboBoxSourceDataSource = new System.Windows.Forms.ComboBox();
      this.tabPageDataBinding = new System.Windows.Forms.TabPage();
      this.ReportTab = new System.Windows.Forms.TabPage();
      this.groupBoxScreenshotSettings = new System.Windows.Forms.GroupBox();
      this.pictureBoxTracingScreenshotInfo = new System.Windows.Forms.PictureBox();
      this.labelScreenshotQuality = new System.Windows.Forms.Label();
      this.comboBoxScreenshotQuality = new System.Windows.Forms.ComboBox();
      this.labelTracingScreenshot = new System.Windows.Forms.Label();
      this.comboBoxTracingScreenshot = new System.Windows.Forms.ComboBox();
      this.groupBoxVideoSettings = new System.Windows.Forms.GroupBox();
      this.labelVideoRecordingMode = new System.Windows.Forms.Label();
      this.labelVideoRecordingSource = new System.Windows.Forms.Label();
      this.labelVideoRecordingBitrate = new System.Windows.Forms.Label();
      this.labelVideoRecordingFps = new System.Windows.Forms.Label();
      this.comboBoxVideoRecordingMode = new System.Windows.Forms.ComboBox();
      this.comboBoxVideoRecordingSource = new System.Windows.Forms.ComboBox();
      this.textBoxVideoRecordingBitrate = new System.Windows.Forms.TextBox();
      this.textBoxVideoRecordingFps = new System.Windows.Forms.TextBox();
      this.groupBoxReportTemplate = new System.Windows.Forms.GroupBox();
      this.btnResetToDefault = new System.Windows.Forms.Button();
      this.btnChooseCustomTemplate = new System.Windows.Forms.Button();
      this.llTemplateHelp = new System.Windows.Forms.LinkLabel();
      this.btnCreateCustomTemplate = new System.Windows.Forms.Button();
      this.labelReportTemplateFolder = new System.Windows.Forms.Label();
      this.textBoxReportTemplateFolder = new System.Windows.Forms.TextBox();
      this.buttonreportTemplateBrowse = new System.Windows.Forms.Button();
      this.groupBoxReport = new System.Windows.Forms.GroupBox();
      this.checkBoxBlocked = new System.Windows.Forms.CheckBox();
      this.checkBoxFailed = new System.Windows.Forms.CheckBox();
      this.checkBoxSuccess = new System.Windows.Forms.CheckBox();
      this.cbShowJUnitErrAfterStdOut = new System.Windows.Forms.CheckBox();
      this.ComboFilterActions = new Ranorex.Controls.CheckedComboBox();
      this.labelFilterActions = new System.Windows.Forms.Label();
      this.labelFilterTestContainer = new System.Windows.Forms.Label();
      this.buttonreportFilebrowse = new System.Windows.Forms.Button();
      this.txtBoxReportDescription = new System.Windows.Forms.TextBox();
      this.labelReportDesc = new System.Windows.Forms.Label();
      this.checkBoxCreateSingleReportPDF = new System.Windows.Forms.CheckBox();
      this.checkBoxCreateIndividualReportPDF = new System.Windows.Forms.CheckBox();
      this.checkBoxIncludeRecordings = new System.Windows.Forms.CheckBox();
      this.lblIncludeImagesRecordingsWarning = new System.Windows.Forms.Label();
      this.checkBoxIncludeImages = new System.Windows.Forms.CheckBox();
      this.checkBoxOverwriteFile = new System.Windows.Forms.CheckBox();
      this.txtBoxExportPDFDirectory = new System.Windows.Forms.TextBox();
      this.lblExportPDF = new System.Windows.Forms.Label();
      this.cbJUnitReport = new System.Windows.Forms.CheckBox();
      this.cbAddTestIdToJUnitReport = new System.Windows.Forms.CheckBox();
      this.cbShowTestData = new System.Windows.Forms.CheckBox();
      this.checkBoxCompress = new System.Windows.Forms.CheckBox();
      this.labelTimestamp = new System.Windows.Forms.Label();
      this.comboBoxTimeSettings = new System.Windows.Forms.ComboBox();
      this.buttonreportDirBrowse = new System.Windows.Forms.Button();
      this.labelReportDir = new System.Windows.Forms.Label();
      this.textBoxReportDir = new System.Windows.Forms.TextBox();
      this.labelReportFileNamePreview = new System.Windows.Forms.Label();
      this.labelReportIntervalInfo = new System.Windows.Forms.Label();
      this.textBoxReportInterval = new System.Windows.Forms.TextBox();
      this.labelReportInterval = new System.Windows.Forms.Label();
      this.labelReportFormat = new System.Windows.Forms.Label();
      this.textBoxReportFormat = new System.Windows.Forms.TextBox();
      this.checkBoxReportEnabled = new System.Windows.Forms.CheckBox();
      this.reportDisabledPanel = new System.Windows.Forms.Panel();
      this.reportDisabledLabel = new System.Windows.Forms.Label();
      this.reportDisabledImage = new System.Windows.Forms.PictureBox();
      this.conditionTab = new System.Windows.Forms.TabPage();
      this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
      this.tabPageCSVExport = new System.Windows.Forms.TabPage();
      this.groupBoxCSVExportSettings = new System.Windows.Forms.GroupBox();
      this.lableExportedColumns = new System.Windows.Forms.Label();
      this.chlbCSVExportColumns = new Ranorex.Controls.CustomCheckedListBox();
      this.rbExportSelected = new System.Windows.Forms.RadioButton();
      this.rbCSVExportAll = new System.Windows.Forms.RadioButton();
      this.chbxEnableCSVExport = new System.Windows.Forms.CheckBox();
      this.contextMenuNew = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.topLabel = new System.Windows.Forms.Label();
      this.contextMenuParameters = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.contextMenuItemParametersDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.contextMenuParametersSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.contextMenuItemParametersCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.contextMenuItemParametersPaste = new System.Windows.Forms.ToolStripMenuItem();
      this.buttonApply = new System.Windows.Forms.Button();
      this.buttonOk = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.contextMenuItemRange = new System.Windows.Forms.ToolStripMenuItem();
      this.contextMenuItemSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.errorProviderReportFileName = new System.Windows.Forms.ErrorProvider(this.components);
      this.errorProviderRangeError = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.groupBoxBindingVariable.SuspendLayout();
      this.groupBoxBindingParameters.SuspendLayout();
      this.tabControlProperties.SuspendLayout();
      this.tabPageGeneral.SuspendLayout();
      this.tabPageDataSource.SuspendLayout();
      this.panelNoDataSource.SuspendLayout();
      this.groupBoxSourceDataRange.SuspendLayout();
      this.groupBoxSourceDataFilters.SuspendLayout();
      this.panelDataGrid.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.connectorDataGrid)).BeginInit();
      this.tabPageDataBinding.SuspendLayout();
      this.ReportTab.SuspendLayout();
      this.groupBoxScreenshotSettings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTracingScreenshotInfo)).BeginInit();
      this.groupBoxVideoSettings.SuspendLayout();
      this.groupBoxReportTemplate.SuspendLayout();
      this.groupBoxReport.SuspendLayout();
      this.reportDisabledPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.reportDisabledImage)).BeginInit();
      this.conditionTab.SuspendLayout();
      this.tabPageCSVExport.SuspendLayout();
      this.groupBoxCSVExportSettings.SuspendLayout();
      this.contextMenuNew.SuspendLayout();
      this.contextMenuParameters.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderReportFileName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderRangeError)).BeginInit();
      this.SuspendLayout();
      // 
      // splitContainer
      // 
      resources.ApplyResources(this.splitContainer, "splitContainer");
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.groupBoxBindingVariable);
      this.splitContainer.Panel1.Cursor = System.Windows.Forms.Cursors.Default;
      resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.groupBoxBindingParameters);
      resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
      // 
      // groupBoxBindingVariable
      // 
      this.groupBoxBindingVariable.Controls.Add(this.dataGridViewBinding);
      this.groupBoxBindingVariable.Cursor = System.Windows.Forms.Cursors.Default;
      resources.ApplyResources(this.groupBoxBindingVariable, "groupBoxBindingVariable");
      this.groupBoxBindingVariable.Name = "groupBoxBindingVariable";
      this.groupBoxBindingVariable.TabStop = false;
      // 
      // dataGridViewBinding
      // 
      this.dataGridViewBinding.AllowAddColumn = false;
      this.dataGridViewBinding.AllowAddRow = false;
      resources.ApplyResources(this.dataGridViewBinding, "dataGridViewBinding");
      this.dataGridViewBinding.Name = "dataGridViewBinding";
      this.dataGridViewBinding.ReadonlyRowFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.dataGridViewBinding.ReadOnlyRowForeColor = System.Drawing.SystemColors.ControlText;
      this.dataGridViewBinding.RowHeadersVisible = false;
      // 
      // groupBoxBindingParameters
      // 
      this.groupBoxBindingParameters.Controls.Add(this.linkLabelParameterNote);
      this.groupBoxBindingParameters.Controls.Add(this.dataParamView);
      resources.ApplyResources(this.groupBoxBindingParameters, "groupBoxBindingParameters");
      this.groupBoxBindingParameters.Name = "groupBoxBindingParameters";
      this.groupBoxBindingParameters.TabStop = false;
      // 
      // linkLabelParameterNote
      // 
      this.linkLabelParameterNote.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
      resources.ApplyResources(this.linkLabelParameterNote, "linkLabelParameterNote");
      this.linkLabelParameterNote.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
      this.linkLabelParameterNote.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.linkLabelParameterNote.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
      this.linkLabelParameterNote.Name = "linkLabelParameterNote";
      this.linkLabelParameterNote.TabStop = true;
      this.linkLabelParameterNote.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
      this.linkLabelParameterNote.Click += new System.EventHandler(this.linkLabelParameterNote_Click);
      // 
      // dataParamView
      // 
      this.dataParamView.AllowAddColumn = false;
      this.dataParamView.AllowAddRow = false;
      resources.ApplyResources(this.dataParamView, "dataParamView");
      this.dataParamView.Name = "dataParamView";
      this.dataParamView.ReadonlyRowFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic);
      this.dataParamView.ReadOnlyRowForeColor = System.Drawing.Color.Gray;
      this.dataParamView.RowHeadersVisible = false;
      // 
      // tabControlProperties
      // 
      resources.ApplyResources(this.tabControlProperties, "tabControlProperties");
      this.tabControlProperties.Controls.Add(this.tabPageGeneral);
      this.tabControlProperties.Controls.Add(this.tabPageDataSource);
      this.tabControlProperties.Controls.Add(this.tabPageDataBinding);
      this.tabControlProperties.Controls.Add(this.ReportTab);
      this.tabControlProperties.Controls.Add(this.conditionTab);
      this.tabControlProperties.Controls.Add(this.tabPageCSVExport);
      this.tabControlProperties.DisplayStyleProvider.BorderColor = System.Drawing.SystemColors.ControlDark;
      this.tabControlProperties.DisplayStyleProvider.BorderColorHot = System.Drawing.SystemColors.ControlDark;
      this.tabControlProperties.DisplayStyleProvider.BorderColorSelected = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
      this.tabControlProperties.DisplayStyleProvider.CloserColor = System.Drawing.Color.Empty;
      this.tabControlProperties.DisplayStyleProvider.FocusTrack = true;
      this.tabControlProperties.DisplayStyleProvider.HotTrack = true;
      this.tabControlProperties.DisplayStyleProvider.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.tabControlProperties.DisplayStyleProvider.Opacity = 1F;
      this.tabControlProperties.DisplayStyleProvider.Overlap = 0;
      this.tabControlProperties.DisplayStyleProvider.Padding = new System.Drawing.Point(6, 3);
      this.tabControlProperties.DisplayStyleProvider.ShowTabCloser = false;
      this.tabControlProperties.DisplayStyleProvider.TextColor = System.Drawing.SystemColors.ControlText;
      this.tabControlProperties.DisplayStyleProvider.TextColorDisabled = System.Drawing.SystemColors.ControlDark;
      this.tabControlProperties.DisplayStyleProvider.TextColorSelected = System.Drawing.SystemColors.ControlText;
      this.tabControlProperties.HotTrack = true;
      this.tabControlProperties.Name = "tabControlProperties";
      this.tabControlProperties.SelectedIndex = 0;
      this.tabControlProperties.SelectedIndexChanged += new System.EventHandler(this.tabControlProperties_SelectedIndexChanged);
      // 
      // tabPageGeneral
      // 
      this.tabPageGeneral.BackColor = System.Drawing.SystemColors.Window;
      this.tabPageGeneral.Controls.Add(this.htmlEditDescription);
      this.tabPageGeneral.Controls.Add(this.checkBoxWarnUnbound);
      this.tabPageGeneral.Controls.Add(this.cbShowTestModuleFullPath);
      this.tabPageGeneral.Controls.Add(this.labelGeneralErrorBehavior);
      this.tabPageGeneral.Controls.Add(this.comboBoxGeneralError);
      this.tabPageGeneral.Controls.Add(this.checkBoxShowProgress);
      this.tabPageGeneral.Controls.Add(this.comboBoxGeneralReport);
      this.tabPageGeneral.Controls.Add(this.textBoxGeneralName);
      this.tabPageGeneral.Controls.Add(this.label3);
      this.tabPageGeneral.Controls.Add(this.labelGeneralDescription);
      this.tabPageGeneral.Controls.Add(this.labelGeneralName);
      resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
      this.tabPageGeneral.Name = "tabPageGeneral";
      // 
      // htmlEditDescription
      // 
      resources.ApplyResources(this.htmlEditDescription, "htmlEditDescription");
      this.htmlEditDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.htmlEditDescription.Html = "";
      this.htmlEditDescription.Name = "htmlEditDescription";
      // 
      // checkBoxWarnUnbound
      // 
      resources.ApplyResources(this.checkBoxWarnUnbound, "checkBoxWarnUnbound");
      this.checkBoxWarnUnbound.Name = "checkBoxWarnUnbound";
      this.checkBoxWarnUnbound.ThreeState = true;
      this.checkBoxWarnUnbound.UseVisualStyleBackColor = true;
      this.checkBoxWarnUnbound.CheckStateChanged += new System.EventHandler(this.checkBoxWarnUnbound_CheckStateChanged);
      // 
      // cbShowTestModuleFullPath
      // 
      resources.ApplyResources(this.cbShowTestModuleFullPath, "cbShowTestModuleFullPath");
      this.cbShowTestModuleFullPath.Name = "cbShowTestModuleFullPath";
      this.cbShowTestModuleFullPath.UseVisualStyleBackColor = true;
      this.cbShowTestModuleFullPath.CheckedChanged += new System.EventHandler(this.cbTestModuleFullPath_CheckedChanged);
      // 
      // labelGeneralErrorBehavior
      // 
      resources.ApplyResources(this.labelGeneralErrorBehavior, "labelGeneralErrorBehavior");
      this.labelGeneralErrorBehavior.Name = "labelGeneralErrorBehavior";
      // 
      // comboBoxGeneralError
      // 
      resources.ApplyResources(this.comboBoxGeneralError, "comboBoxGeneralError");
      this.comboBoxGeneralError.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxGeneralError.FormattingEnabled = true;
      this.comboBoxGeneralError.Name = "comboBoxGeneralError";
      this.comboBoxGeneralError.SelectedIndexChanged += new System.EventHandler(this.comboBoxGeneralError_SelectedIndexChanged);
      // 
      // checkBoxShowProgress
      // 
      resources.ApplyResources(this.checkBoxShowProgress, "checkBoxShowProgress");
      this.checkBoxShowProgress.Name = "checkBoxShowProgress";
      this.checkBoxShowProgress.UseVisualStyleBackColor = true;
      this.checkBoxShowProgress.CheckedChanged += new System.EventHandler(this.checkBoxShowProgress_CheckedChanged);
      // 
      // comboBoxGeneralReport
      // 
      resources.ApplyResources(this.comboBoxGeneralReport, "comboBoxGeneralReport");
      this.comboBoxGeneralReport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxGeneralReport.FormattingEnabled = true;
      this.comboBoxGeneralReport.Name = "comboBoxGeneralReport";
      this.comboBoxGeneralReport.SelectedIndexChanged += new System.EventHandler(this.comboBoxGeneralReport_SelectedIndexChanged);
      // 
      // textBoxGeneralName
      // 
      resources.ApplyResources(this.textBoxGeneralName, "textBoxGeneralName");
      this.textBoxGeneralName.Name = "textBoxGeneralName";
      this.textBoxGeneralName.TextChanged += new System.EventHandler(this.SetDirtyEventHandler);
      this.textBoxGeneralName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxGeneralName_Validating);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // labelGeneralDescription
      // 
      resources.ApplyResources(this.labelGeneralDescription, "labelGeneralDescription");
      this.labelGeneralDescription.Name = "labelGeneralDescription";
      // 
      // labelGeneralName
      // 
      resources.ApplyResources(this.labelGeneralName, "labelGeneralName");
      this.labelGeneralName.Name = "labelGeneralName";
      // 
      // tabPageDataSource
      // 
      this.tabPageDataSource.BackColor = System.Drawing.SystemColors.Window;
      this.tabPageDataSource.Controls.Add(this.panelNoDataSource);
      this.tabPageDataSource.Controls.Add(this.groupBoxSourceDataRange);
      this.tabPageDataSource.Controls.Add(this.buttonSourcePrev);
      this.tabPageDataSource.Controls.Add(this.buttonSourceRefresh);
      this.tabPageDataSource.Controls.Add(this.buttonSourceDataSources);
      this.tabPageDataSource.Controls.Add(this.groupBoxSourceDataFilters);
      this.tabPageDataSource.Controls.Add(this.buttonSourceNew);
      this.tabPageDataSource.Controls.Add(this.panelDataGrid);
      resources.ApplyResources(this.tabPageDataSource, "tabPageDataSource");
      this.tabPageDataSource.Name = "tabPageDataSource";
      // 
      // panelNoDataSource
      // 
      resources.ApplyResources(this.panelNoDataSource, "panelNoDataSource");
      this.panelNoDataSource.Controls.Add(this.buttonAutoGenerate);
      this.panelNoDataSource.Controls.Add(this.labelNoDataSource);
      this.panelNoDataSource.Controls.Add(this.labelNoDataSourceInfo);
      this.panelNoDataSource.Name = "panelNoDataSource";
      // 
      // buttonAutoGenerate
      // 
      resources.ApplyResources(this.buttonAutoGenerate, "buttonAutoGenerate");
      this.buttonAutoGenerate.Name = "buttonAutoGenerate";
      this.buttonAutoGenerate.UseVisualStyleBackColor = true;
      this.buttonAutoGenerate.Click += new System.EventHandler(this.buttonAutoGenerate_Click);
      // 
      // labelNoDataSource
      // 
      resources.ApplyResources(this.labelNoDataSource, "labelNoDataSource");
      this.labelNoDataSource.Name = "labelNoDataSource";
      // 
      // labelNoDataSourceInfo
      // 
      resources.ApplyResources(this.labelNoDataSourceInfo, "labelNoDataSourceInfo");
      this.labelNoDataSourceInfo.Name = "labelNoDataSourceInfo";
      // 
      // groupBoxSourceDataRange
      // 
      resources.ApplyResources(this.groupBoxSourceDataRange, "groupBoxSourceDataRange");
      this.groupBoxSourceDataRange.Controls.Add(this.textBoxRange);
      this.groupBoxSourceDataRange.Controls.Add(this.radioButtonRange);
      this.groupBoxSourceDataRange.Controls.Add(this.radioButtonSourceAllRows);
      this.groupBoxSourceDataRange.Name = "groupBoxSourceDataRange";
      this.groupBoxSourceDataRange.TabStop = false;
      // 
      // textBoxRange
      // 
      this.textBoxRange.CueText = "e.g. 1-5, 8, 11-13";
      resources.ApplyResources(this.textBoxRange, "textBoxRange");
      this.textBoxRange.Name = "textBoxRange";
      this.textBoxRange.TextChanged += new System.EventHandler(this.textBoxRange_TextChanged);
      this.textBoxRange.Enter += new System.EventHandler(this.textBoxRange_Enter);
      this.textBoxRange.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxSourceFrom_Validating);
      // 
      // radioButtonRange
      // 
      resources.ApplyResources(this.radioButtonRange, "radioButtonRange");
      this.radioButtonRange.Name = "radioButtonRange";
      this.radioButtonRange.TabStop = true;
      this.radioButtonRange.UseVisualStyleBackColor = true;
      this.radioButtonRange.CheckedChanged += new System.EventHandler(this.radioButtonSourceFrom_CheckedChanged);
      // 
      // radioButtonSourceAllRows
      // 
      resources.ApplyResources(this.radioButtonSourceAllRows, "radioButtonSourceAllRows");
      this.radioButtonSourceAllRows.Name = "radioButtonSourceAllRows";
      this.radioButtonSourceAllRows.TabStop = true;
      this.radioButtonSourceAllRows.UseVisualStyleBackColor = true;
      this.radioButtonSourceAllRows.CheckedChanged += new System.EventHandler(this.radioButtonSourceAllRows_CheckedChanged);
      // 
      // buttonSourcePrev
      // 
      resources.ApplyResources(this.buttonSourcePrev, "buttonSourcePrev");
      this.buttonSourcePrev.Name = "buttonSourcePrev";
      this.buttonSourcePrev.UseVisualStyleBackColor = true;
      this.buttonSourcePrev.Click += new System.EventHandler(this.buttonSourcePrev_Click);
      // 
      // buttonSourceRefresh
      // 
      resources.ApplyResources(this.buttonSourceRefresh, "buttonSourceRefresh");
      this.buttonSourceRefresh.Name = "buttonSourceRefresh";
      this.buttonSourceRefresh.UseVisualStyleBackColor = true;
      this.buttonSourceRefresh.Click += new System.EventHandler(this.buttonSourceRefresh_Click);
      // 
      // buttonSourceDataSources
      // 
      resources.ApplyResources(this.buttonSourceDataSources, "buttonSourceDataSources");
      this.buttonSourceDataSources.Name = "buttonSourceDataSources";
      this.buttonSourceDataSources.UseVisualStyleBackColor = true;
      this.buttonSourceDataSources.Click += new System.EventHandler(this.buttonDataSources_Click);
      // 
      // groupBoxSourceDataFilters
      // 
      resources.ApplyResources(this.groupBoxSourceDataFilters, "groupBoxSourceDataFilters");
      this.groupBoxSourceDataFilters.Controls.Add(this.labelSourceDataFilters);
      this.groupBoxSourceDataFilters.Controls.Add(this.buttonSourceCustomize);
      this.groupBoxSourceDataFilters.Name = "groupBoxSourceDataFilters";
      this.groupBoxSourceDataFilters.TabStop = false;
      // 
      // labelSourceDataFilters
      // 
      resources.ApplyResources(this.labelSourceDataFilters, "labelSourceDataFilters");
      this.labelSourceDataFilters.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
      this.labelSourceDataFilters.Name = "labelSourceDataFilters";
      // 
      // buttonSourceCustomize
      // 
      resources.ApplyResources(this.buttonSourceCustomize, "buttonSourceCustomize");
      this.buttonSourceCustomize.Name = "buttonSourceCustomize";
      this.buttonSourceCustomize.UseVisualStyleBackColor = true;
      // 
      // buttonSourceNew
      // 
      this.buttonSourceNew.AlwaysDropDown = true;
      this.buttonSourceNew.AlwaysHoverChange = true;
      resources.ApplyResources(this.buttonSourceNew, "buttonSourceNew");
      this.buttonSourceNew.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
      this.buttonSourceNew.Name = "buttonSourceNew";
      this.buttonSourceNew.UseVisualStyleBackColor = true;
      // 
      // panelDataGrid
      // 
      resources.ApplyResources(this.panelDataGrid, "panelDataGrid");
      this.panelDataGrid.Controls.Add(this.connectorDataGrid);
      this.panelDataGrid.Controls.Add(this.comboBoxSourceDataSource);
      this.panelDataGrid.Name = "panelDataGrid";
      // 
      // connectorDataGrid
      // 
      this.connectorDataGrid.AllowUserToAddRows = false;
      this.connectorDataGrid.AllowUserToDeleteRows = false;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.connectorDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.connectorDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      resources.ApplyResources(this.connectorDataGrid, "connectorDataGrid");
      this.connectorDataGrid.EditableColumns = true;
      this.connectorDataGrid.FillingTableDetailMessage = "Data Table is being filled with content from data source...";
      this.connectorDataGrid.Name = "connectorDataGrid";
      this.connectorDataGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.connectorDataGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.connectorDataGrid_CellContentClick);
      // 
      // comboBoxSourceDataSource
      // 
      resources.ApplyResources(this.comboBoxSourceDataSource, "comboBoxSourceDataSource");
      this.comboBoxSourceDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxSourceDataSource.FormattingEnabled = true;
      this.comboBoxSourceDataSource.Name = "comboBoxSourceDataSource";
      this.comboBoxSourceDataSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxSourceDataSource_SelectedIndexChanged);
      // 
      // tabPageDataBinding
      // 
      this.tabPageDataBinding.BackColor = System.Drawing.SystemColors.Window;
      this.tabPageDataBinding.Controls.Add(this.splitContainer);
      resources.ApplyResources(this.tabPageDataBinding, "tabPageDataBinding");
      this.tabPageDataBinding.Name = "tabPageDataBinding";
      // 
      // ReportTab
      // 
      resources.ApplyResources(this.ReportTab, "ReportTab");
      this.ReportTab.Controls.Add(this.groupBoxScreenshotSettings);
      this.ReportTab.Controls.Add(this.groupBoxVideoSettings);
      this.ReportTab.Controls.Add(this.groupBoxReportTemplate);
      this.ReportTab.Controls.Add(this.groupBoxReport);
      this.ReportTab.Controls.Add(this.checkBoxReportEnabled);
      this.ReportTab.Controls.Add(this.reportDisabledPanel);
      this.ReportTab.Name = "ReportTab";
      this.ReportTab.UseVisualStyleBackColor = true;
      // 
      // groupBoxScreenshotSettings
      // 
      this.groupBoxScreenshotSettings.Controls.Add(this.pictureBoxTracingScreenshotInfo);
      this.groupBoxScreenshotSettings.Controls.Add(this.labelScreenshotQuality);
      this.groupBoxScreenshotSettings.Controls.Add(this.comboBoxScreenshotQuality);
      this.groupBoxScreenshotSettings.Controls.Add(this.labelTracingScreenshot);
      this.groupBoxScreenshotSettings.Controls.Add(this.comboBoxTracingScreenshot);
      resources.ApplyResources(this.groupBoxScreenshotSettings, "groupBoxScreenshotSettings");
      this.groupBoxScreenshotSettings.Name = "groupBoxScreenshotSettings";
      this.groupBoxScreenshotSettings.TabStop = false;
      // 
      // pictureBoxTracingScreenshotInfo
      // 
      this.pictureBoxTracingScreenshotInfo.Image = Images.InfoGray16;
      resources.ApplyResources(this.pictureBoxTracingScreenshotInfo, "pictureBoxTracingScreenshotInfo");
      this.pictureBoxTracingScreenshotInfo.Name = "pictureBoxTracingScreenshotInfo";
      this.pictureBoxTracingScreenshotInfo.TabStop = false;
      this.pictureBoxTracingScreenshotInfo.Click += new System.EventHandler(this.pictureBoxTracingScreenshotInfo_Click);
      this.pictureBoxTracingScreenshotInfo.MouseLeave += new System.EventHandler(this.pictureBoxTracingScreenshotInfo_MouseLeave);
      this.pictureBoxTracingScreenshotInfo.MouseHover += new System.EventHandler(this.pictureBoxTracingScreenshotInfo_MouseHover);
      // 
      // labelScreenshotQuality
      // 
      resources.ApplyResources(this.labelScreenshotQuality, "labelScreenshotQuality");
      this.labelScreenshotQuality.Name = "labelScreenshotQuality";
      // 
      // comboBoxScreenshotQuality
      // 
      this.comboBoxScreenshotQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxScreenshotQuality.FormattingEnabled = true;
      this.comboBoxScreenshotQuality.Items.AddRange(new object[] {
            resources.GetString("comboBoxScreenshotQuality.Items"),
            resources.GetString("comboBoxScreenshotQuality.Items1"),
            resources.GetString("comboBoxScreenshotQuality.Items2"),
            resources.GetString("comboBoxScreenshotQuality.Items3")});
      resources.ApplyResources(this.comboBoxScreenshotQuality, "comboBoxScreenshotQuality");
      this.comboBoxScreenshotQuality.Name = "comboBoxScreenshotQuality";
      this.comboBoxScreenshotQuality.SelectedIndexChanged += new System.EventHandler(this.TracingScreenshotQuality_SelectedIndexChanged);
      // 
      // labelTracingScreenshot
      // 
      resources.ApplyResources(this.labelTracingScreenshot, "labelTracingScreenshot");
      this.labelTracingScreenshot.Name = "labelTracingScreenshot";
      // 
      // comboBoxTracingScreenshot
      // 
      this.comboBoxTracingScreenshot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxTracingScreenshot.FormattingEnabled = true;
      this.comboBoxTracingScreenshot.Items.AddRange(new object[] {
            resources.GetString("comboBoxTracingScreenshot.Items"),
            resources.GetString("comboBoxTracingScreenshot.Items1"),
            resources.GetString("comboBoxTracingScreenshot.Items2")});
      resources.ApplyResources(this.comboBoxTracingScreenshot, "comboBoxTracingScreenshot");
      this.comboBoxTracingScreenshot.Name = "comboBoxTracingScreenshot";
      this.comboBoxTracingScreenshot.SelectedIndexChanged += new System.EventHandler(this.TracingScreenshotMode_SelectedIndexChanged);
      // 
      // groupBoxVideoSettings
      // 
      this.groupBoxVideoSettings.Controls.Add(this.labelVideoRecordingMode);
      this.groupBoxVideoSettings.Controls.Add(this.labelVideoRecordingSource);
      this.groupBoxVideoSettings.Controls.Add(this.labelVideoRecordingBitrate);
      this.groupBoxVideoSettings.Controls.Add(this.labelVideoRecordingFps);
      this.groupBoxVideoSettings.Controls.Add(this.comboBoxVideoRecordingMode);
      this.groupBoxVideoSettings.Controls.Add(this.comboBoxVideoRecordingSource);
      this.groupBoxVideoSettings.Controls.Add(this.textBoxVideoRecordingBitrate);
      this.groupBoxVideoSettings.Controls.Add(this.textBoxVideoRecordingFps);
      resources.ApplyResources(this.groupBoxVideoSettings, "groupBoxVideoSettings");
      this.groupBoxVideoSettings.Name = "groupBoxVideoSettings";
      this.groupBoxVideoSettings.TabStop = false;
      // 
      // labelVideoRecordingMode
      // 
      resources.ApplyResources(this.labelVideoRecordingMode, "labelVideoRecordingMode");
      this.labelVideoRecordingMode.Name = "labelVideoRecordingMode";
      // 
      // labelVideoRecordingSource
      // 
      resources.ApplyResources(this.labelVideoRecordingSource, "labelVideoRecordingSource");
      this.labelVideoRecordingSource.Name = "labelVideoRecordingSource";
      // 
      // labelVideoRecordingBitrate
      // 
      resources.ApplyResources(this.labelVideoRecordingBitrate, "labelVideoRecordingBitrate");
      this.labelVideoRecordingBitrate.Name = "labelVideoRecordingBitrate";
      // 
      // labelVideoRecordingFps
      // 
      resources.ApplyResources(this.labelVideoRecordingFps, "labelVideoRecordingFps");
      this.labelVideoRecordingFps.Name = "labelVideoRecordingFps";
      // 
      // comboBoxVideoRecordingMode
      // 
      this.comboBoxVideoRecordingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxVideoRecordingMode.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxVideoRecordingMode, "comboBoxVideoRecordingMode");
      this.comboBoxVideoRecordingMode.Name = "comboBoxVideoRecordingMode";
      this.comboBoxVideoRecordingMode.SelectedIndexChanged += new System.EventHandler(this.VideoRecordingMode_SelectedIndexChanged);
      // 
      // comboBoxVideoRecordingSource
      // 
      this.comboBoxVideoRecordingSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxVideoRecordingSource.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxVideoRecordingSource, "comboBoxVideoRecordingSource");
      this.comboBoxVideoRecordingSource.Name = "comboBoxVideoRecordingSource";
      this.comboBoxVideoRecordingSource.SelectedIndexChanged += new System.EventHandler(this.VideoRecordingSource_SelectedIndexChanged);
      // 
      // textBoxVideoRecordingBitrate
      // 
      resources.ApplyResources(this.textBoxVideoRecordingBitrate, "textBoxVideoRecordingBitrate");
      this.textBoxVideoRecordingBitrate.Name = "textBoxVideoRecordingBitrate";
      this.textBoxVideoRecordingBitrate.TextChanged += new System.EventHandler(this.textBoxVideoRecordingBitrate_TextChanged);
      // 
      // textBoxVideoRecordingFps
      // 
      resources.ApplyResources(this.textBoxVideoRecordingFps, "textBoxVideoRecordingFps");
      this.textBoxVideoRecordingFps.Name = "textBoxVideoRecordingFps";
      this.textBoxVideoRecordingFps.TextChanged += new System.EventHandler(this.textBoxVideoRecordingFps_TextChanged);
      // 
      // groupBoxReportTemplate
      // 
      this.groupBoxReportTemplate.Controls.Add(this.btnResetToDefault);
      this.groupBoxReportTemplate.Controls.Add(this.btnChooseCustomTemplate);
      this.groupBoxReportTemplate.Controls.Add(this.llTemplateHelp);
      this.groupBoxReportTemplate.Controls.Add(this.btnCreateCustomTemplate);
      this.groupBoxReportTemplate.Controls.Add(this.labelReportTemplateFolder);
      this.groupBoxReportTemplate.Controls.Add(this.textBoxReportTemplateFolder);
      this.groupBoxReportTemplate.Controls.Add(this.buttonreportTemplateBrowse);
      resources.ApplyResources(this.groupBoxReportTemplate, "groupBoxReportTemplate");
      this.groupBoxReportTemplate.Name = "groupBoxReportTemplate";
      this.groupBoxReportTemplate.TabStop = false;
      // 
      // btnResetToDefault
      // 
      resources.ApplyResources(this.btnResetToDefault, "btnResetToDefault");
      this.btnResetToDefault.Name = "btnResetToDefault";
      this.btnResetToDefault.UseVisualStyleBackColor = true;
      this.btnResetToDefault.Click += new System.EventHandler(this.btnResetToDefault_Click);
      // 
      // btnChooseCustomTemplate
      // 
      resources.ApplyResources(this.btnChooseCustomTemplate, "btnChooseCustomTemplate");
      this.btnChooseCustomTemplate.Name = "btnChooseCustomTemplate";
      this.btnChooseCustomTemplate.UseVisualStyleBackColor = true;
      this.btnChooseCustomTemplate.Click += new System.EventHandler(this.btnChooseCustomTemplate_Click);
      // 
      // llTemplateHelp
      // 
      this.llTemplateHelp.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
      resources.ApplyResources(this.llTemplateHelp, "llTemplateHelp");
      this.llTemplateHelp.BackColor = System.Drawing.Color.White;
      this.llTemplateHelp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.llTemplateHelp.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
      this.llTemplateHelp.Name = "llTemplateHelp";
      this.llTemplateHelp.TabStop = true;
      this.llTemplateHelp.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
      this.llTemplateHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llTemplateHelp_LinkClicked);
      // 
      // btnCreateCustomTemplate
      // 
      resources.ApplyResources(this.btnCreateCustomTemplate, "btnCreateCustomTemplate");
      this.btnCreateCustomTemplate.Name = "btnCreateCustomTemplate";
      this.btnCreateCustomTemplate.UseVisualStyleBackColor = true;
      this.btnCreateCustomTemplate.Click += new System.EventHandler(this.btnCreateCustomTemplate_Click);
      // 
      // labelReportTemplateFolder
      // 
      resources.ApplyResources(this.labelReportTemplateFolder, "labelReportTemplateFolder");
      this.labelReportTemplateFolder.Name = "labelReportTemplateFolder";
      // 
      // textBoxReportTemplateFolder
      // 
      resources.ApplyResources(this.textBoxReportTemplateFolder, "textBoxReportTemplateFolder");
      this.textBoxReportTemplateFolder.Name = "textBoxReportTemplateFolder";
      this.textBoxReportTemplateFolder.TextChanged += new System.EventHandler(this.textBoxReportTemplateFolder_TextChanged);
      // 
      // buttonreportTemplateBrowse
      // 
      resources.ApplyResources(this.buttonreportTemplateBrowse, "buttonreportTemplateBrowse");
      this.buttonreportTemplateBrowse.AutoEllipsis = true;
      this.buttonreportTemplateBrowse.Name = "buttonreportTemplateBrowse";
      this.buttonreportTemplateBrowse.UseMnemonic = false;
      this.buttonreportTemplateBrowse.UseVisualStyleBackColor = true;
      this.buttonreportTemplateBrowse.Click += new System.EventHandler(this.buttonreportXSLBrowse_Click);
      // 
      // groupBoxReport
      // 
      this.groupBoxReport.Controls.Add(this.checkBoxBlocked);
      this.groupBoxReport.Controls.Add(this.checkBoxFailed);
      this.groupBoxReport.Controls.Add(this.checkBoxSuccess);
      this.groupBoxReport.Controls.Add(this.cbShowJUnitErrAfterStdOut);
      this.groupBoxReport.Controls.Add(this.ComboFilterActions);
      this.groupBoxReport.Controls.Add(this.labelFilterActions);
      this.groupBoxReport.Controls.Add(this.labelFilterTestContainer);
      this.groupBoxReport.Controls.Add(this.buttonreportFilebrowse);
      this.groupBoxReport.Controls.Add(this.txtBoxReportDescription);
      this.groupBoxReport.Controls.Add(this.labelReportDesc);
      this.groupBoxReport.Controls.Add(this.checkBoxCreateSingleReportPDF);
      this.groupBoxReport.Controls.Add(this.checkBoxCreateIndividualReportPDF);
      this.groupBoxReport.Controls.Add(this.checkBoxIncludeRecordings);
      this.groupBoxReport.Controls.Add(this.lblIncludeImagesRecordingsWarning);
      this.groupBoxReport.Controls.Add(this.checkBoxIncludeImages);
      this.groupBoxReport.Controls.Add(this.checkBoxOverwriteFile);
      this.groupBoxReport.Controls.Add(this.txtBoxExportPDFDirectory);
      this.groupBoxReport.Controls.Add(this.lblExportPDF);
      this.groupBoxReport.Controls.Add(this.cbJUnitReport);
      this.groupBoxReport.Controls.Add(this.cbAddTestIdToJUnitReport);
      this.groupBoxReport.Controls.Add(this.cbShowTestData);
      this.groupBoxReport.Controls.Add(this.checkBoxCompress);
      this.groupBoxReport.Controls.Add(this.labelTimestamp);
      this.groupBoxReport.Controls.Add(this.comboBoxTimeSettings);
      this.groupBoxReport.Controls.Add(this.buttonreportDirBrowse);
      this.groupBoxReport.Controls.Add(this.labelReportDir);
      this.groupBoxReport.Controls.Add(this.textBoxReportDir);
      this.groupBoxReport.Controls.Add(this.labelReportFileNamePreview);
      this.groupBoxReport.Controls.Add(this.labelReportIntervalInfo);
      this.groupBoxReport.Controls.Add(this.textBoxReportInterval);
      this.groupBoxReport.Controls.Add(this.labelReportInterval);
      this.groupBoxReport.Controls.Add(this.labelReportFormat);
      this.groupBoxReport.Controls.Add(this.textBoxReportFormat);
      resources.ApplyResources(this.groupBoxReport, "groupBoxReport");
      this.groupBoxReport.Name = "groupBoxReport";
      this.groupBoxReport.TabStop = false;
      // 
      // checkBoxBlocked
      // 
      resources.ApplyResources(this.checkBoxBlocked, "checkBoxBlocked");
      this.checkBoxBlocked.Name = "checkBoxBlocked";
      this.checkBoxBlocked.UseVisualStyleBackColor = true;
      this.checkBoxBlocked.CheckedChanged += new System.EventHandler(this.checkBoxBlocked_CheckedChanged);
      // 
      // checkBoxFailed
      // 
      resources.ApplyResources(this.checkBoxFailed, "checkBoxFailed");
      this.checkBoxFailed.Name = "checkBoxFailed";
      this.checkBoxFailed.UseVisualStyleBackColor = true;
      this.checkBoxFailed.CheckedChanged += new System.EventHandler(this.checkBoxFailed_CheckedChanged);
      // 
      // checkBoxSuccess
      // 
      resources.ApplyResources(this.checkBoxSuccess, "checkBoxSuccess");
      this.checkBoxSuccess.Name = "checkBoxSuccess";
      this.checkBoxSuccess.UseVisualStyleBackColor = true;
      this.checkBoxSuccess.CheckedChanged += new System.EventHandler(this.checkBoxSuccess_CheckedChanged);
      // 
      // cbShowJUnitErrAfterStdOut
      // 
      resources.ApplyResources(this.cbShowJUnitErrAfterStdOut, "cbShowJUnitErrAfterStdOut");
      this.cbShowJUnitErrAfterStdOut.Name = "cbShowJUnitErrAfterStdOut";
      this.cbShowJUnitErrAfterStdOut.UseVisualStyleBackColor = true;
      this.cbShowJUnitErrAfterStdOut.CheckedChanged += new System.EventHandler(this.cbShowJUnitErrAfterStdOut_CheckedChanged);
      // 
      // ComboFilterActions
      // 
      this.ComboFilterActions.CheckOnClick = true;
      this.ComboFilterActions.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
      this.ComboFilterActions.DropDownHeight = 1;
      this.ComboFilterActions.FormattingEnabled = true;
      resources.ApplyResources(this.ComboFilterActions, "ComboFilterActions");
      this.ComboFilterActions.Name = "ComboFilterActions";
      this.ComboFilterActions.ValueSeparator = ", ";
      this.ComboFilterActions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.comboFilterActions_itemCheck);
      // 
      // labelFilterTestContainer
      // 
      resources.ApplyResources(this.labelFilterTestContainer, "labelFilterTestContainer");
      this.labelFilterTestContainer.Name = "labelFilterTestContainer";
      // 
      // labelFilterActions
      // 
      resources.ApplyResources(this.labelFilterActions, "labelFilterActions");
      this.labelFilterActions.Name = "labelFilterActions";
      // 
      // ComboFilterActions
      // 
      this.ComboFilterActions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.ComboFilterActions.FormattingEnabled = true;
      this.ComboFilterActions.Items.AddRange(new object[] {
            resources.GetString("ComboFilterActions.Item"),
            resources.GetString("ComboFilterActions.Items"),
            resources.GetString("ComboFilterActions.Items1"),
            resources.GetString("ComboFilterActions.Items2"),
            resources.GetString("ComboFilterActions.Items3"),
            resources.GetString("ComboFilterActions.Items4"),
            resources.GetString("ComboFilterActions.Items5"),
            resources.GetString("ComboFilterActions.Items6"),
            resources.GetString("ComboFilterActions.Items7"),
            resources.GetString("ComboFilterActions.Items8"),
            resources.GetString("ComboFilterActions.Items9"),
            resources.GetString("ComboFilterActions.Items10"),
            resources.GetString("ComboFilterActions.Items11"),
            resources.GetString("ComboFilterActions.Items12"),
            resources.GetString("ComboFilterActions.Items13"),
            resources.GetString("ComboFilterActions.Items14"),
            resources.GetString("ComboFilterActions.Items15"),
            resources.GetString("ComboFilterActions.Items16"),
            resources.GetString("ComboFilterActions.Items17"),
            resources.GetString("ComboFilterActions.Items18"),
            resources.GetString("ComboFilterActions.Items19"),
            resources.GetString("ComboFilterActions.Items20")});
      resources.ApplyResources(this.ComboFilterActions, "ComboFilterActions");
      this.ComboFilterActions.Name = "ComboFilterActions";
      this.ComboFilterActions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.comboFilterActions_itemCheck);
      // 
      // buttonreportFilebrowse
      // 
      resources.ApplyResources(this.buttonreportFilebrowse, "buttonreportFilebrowse");
      this.buttonreportFilebrowse.Name = "buttonreportFilebrowse";
      this.buttonreportFilebrowse.UseVisualStyleBackColor = true;
      this.buttonreportFilebrowse.Click += new System.EventHandler(this.buttonreportFileBrowse_Click);
      // 
      // txtBoxReportDescription
      // 
      resources.ApplyResources(this.txtBoxReportDescription, "txtBoxReportDescription");
      this.txtBoxReportDescription.Name = "txtBoxReportDescription";
      this.txtBoxReportDescription.TextChanged += new System.EventHandler(this.textBoxReportDescription_TextChanged);
      // 
      // labelReportDesc
      // 
      resources.ApplyResources(this.labelReportDesc, "labelReportDesc");
      this.labelReportDesc.Name = "labelReportDesc";
      // 
      // checkBoxCreateSingleReportPDF
      // 
      resources.ApplyResources(this.checkBoxCreateSingleReportPDF, "checkBoxCreateSingleReportPDF");
      this.checkBoxCreateSingleReportPDF.Checked = true;
      this.checkBoxCreateSingleReportPDF.Name = "checkBoxCreateSingleReportPDF";
      this.checkBoxCreateSingleReportPDF.TabStop = true;
      this.checkBoxCreateSingleReportPDF.UseVisualStyleBackColor = true;
      this.checkBoxCreateSingleReportPDF.CheckedChanged += new System.EventHandler(this.checkBoxCreateSingleReportPDF_CheckedChanged);
      // 
      // checkBoxCreateIndividualReportPDF
      // 
      resources.ApplyResources(this.checkBoxCreateIndividualReportPDF, "checkBoxCreateIndividualReportPDF");
      this.checkBoxCreateIndividualReportPDF.Name = "checkBoxCreateIndividualReportPDF";
      this.checkBoxCreateIndividualReportPDF.UseVisualStyleBackColor = true;
      this.checkBoxCreateIndividualReportPDF.CheckedChanged += new System.EventHandler(this.checkBoxCreateIndividualReportsPDF_CheckedChanged);
      // 
      // checkBoxIncludeRecordings
      // 
      resources.ApplyResources(this.checkBoxIncludeRecordings, "checkBoxIncludeRecordings");
      this.checkBoxIncludeRecordings.Name = "checkBoxIncludeRecordings";
      this.checkBoxIncludeRecordings.UseVisualStyleBackColor = true;
      this.checkBoxIncludeRecordings.CheckedChanged += new System.EventHandler(this.checkBoxIncludeRecordings_CheckedChanged);
      // 
      // lblIncludeImagesRecordingsWarning
      // 
      resources.ApplyResources(this.lblIncludeImagesRecordingsWarning, "lblIncludeImagesRecordingsWarning");
      this.lblIncludeImagesRecordingsWarning.Name = "lblIncludeImagesRecordingsWarning";
      // 
      // checkBoxIncludeImages
      // 
      resources.ApplyResources(this.checkBoxIncludeImages, "checkBoxIncludeImages");
      this.checkBoxIncludeImages.Name = "checkBoxIncludeImages";
      this.checkBoxIncludeImages.UseVisualStyleBackColor = true;
      this.checkBoxIncludeImages.CheckedChanged += new System.EventHandler(this.checkBoxIncludeImages_CheckedChanged);
      // 
      // checkBoxOverwriteFile
      // 
      resources.ApplyResources(this.checkBoxOverwriteFile, "checkBoxOverwriteFile");
      this.checkBoxOverwriteFile.Name = "checkBoxOverwriteFile";
      this.checkBoxOverwriteFile.UseVisualStyleBackColor = true;
      this.checkBoxOverwriteFile.CheckedChanged += new System.EventHandler(this.checkBoxOverwriteFile_CheckedChanged);
      // 
      // txtBoxExportPDFDirectory
      // 
      resources.ApplyResources(this.txtBoxExportPDFDirectory, "txtBoxExportPDFDirectory");
      this.txtBoxExportPDFDirectory.Name = "txtBoxExportPDFDirectory";
      this.txtBoxExportPDFDirectory.ReadOnly = true;
      this.txtBoxExportPDFDirectory.TextChanged += new System.EventHandler(this.txtBoxExportPDFDirectory_TextChanged);
      // 
      // lblExportPDF
      // 
      resources.ApplyResources(this.lblExportPDF, "lblExportPDF");
      this.lblExportPDF.Name = "lblExportPDF";
      // 
      // cbJUnitReport
      // 
      resources.ApplyResources(this.cbJUnitReport, "cbJUnitReport");
      this.cbJUnitReport.Name = "cbJUnitReport";
      this.cbJUnitReport.UseVisualStyleBackColor = true;
      this.cbJUnitReport.CheckedChanged += new System.EventHandler(this.cbJUnitReport_CheckedChanged);
      // 
      // cbAddTestIdToJUnitReport
      // 
      resources.ApplyResources(this.cbAddTestIdToJUnitReport, "cbAddTestIdToJUnitReport");
      this.cbAddTestIdToJUnitReport.Name = "cbAddTestIdToJUnitReport";
      this.cbAddTestIdToJUnitReport.UseVisualStyleBackColor = true;
      this.cbAddTestIdToJUnitReport.CheckedChanged += new System.EventHandler(this.cbAddTestIdToJUnitReport_CheckedChanged);
      // 
      // cbShowTestData
      // 
      resources.ApplyResources(this.cbShowTestData, "cbShowTestData");
      this.cbShowTestData.Name = "cbShowTestData";
      this.cbShowTestData.UseVisualStyleBackColor = true;
      this.cbShowTestData.CheckedChanged += new System.EventHandler(this.cbShowTestData_CheckedChanged);
      // 
      // checkBoxCompress
      // 
      resources.ApplyResources(this.checkBoxCompress, "checkBoxCompress");
      this.checkBoxCompress.Name = "checkBoxCompress";
      this.checkBoxCompress.UseVisualStyleBackColor = true;
      this.checkBoxCompress.CheckedChanged += new System.EventHandler(this.checkBoxCompress_CheckedChanged);
      // 
      // labelTimestamp
      // 
      resources.ApplyResources(this.labelTimestamp, "labelTimestamp");
      this.labelTimestamp.Name = "labelTimestamp";
      // 
      // comboBoxTimeSettings
      // 
      this.comboBoxTimeSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxTimeSettings.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxTimeSettings, "comboBoxTimeSettings");
      this.comboBoxTimeSettings.Name = "comboBoxTimeSettings";
      this.comboBoxTimeSettings.SelectedIndexChanged += new System.EventHandler(this.comboBoxTimeSettings_SelectedIndexChanged);
      // 
      // buttonreportDirBrowse
      // 
      this.buttonreportDirBrowse.AutoEllipsis = true;
      resources.ApplyResources(this.buttonreportDirBrowse, "buttonreportDirBrowse");
      this.buttonreportDirBrowse.Name = "buttonreportDirBrowse";
      this.buttonreportDirBrowse.UseMnemonic = false;
      this.buttonreportDirBrowse.UseVisualStyleBackColor = true;
      this.buttonreportDirBrowse.Click += new System.EventHandler(this.buttonreportDirBrowse_Click);
      // 
      // labelReportDir
      // 
      resources.ApplyResources(this.labelReportDir, "labelReportDir");
      this.labelReportDir.Name = "labelReportDir";
      // 
      // textBoxReportDir
      // 
      resources.ApplyResources(this.textBoxReportDir, "textBoxReportDir");
      this.textBoxReportDir.Name = "textBoxReportDir";
      this.textBoxReportDir.TextChanged += new System.EventHandler(this.textBoxReportDir_TextChanged);
      // 
      // labelReportFileNamePreview
      // 
      resources.ApplyResources(this.labelReportFileNamePreview, "labelReportFileNamePreview");
      this.labelReportFileNamePreview.ForeColor = System.Drawing.SystemColors.GrayText;
      this.labelReportFileNamePreview.Name = "labelReportFileNamePreview";
      // 
      // labelReportIntervalInfo
      // 
      resources.ApplyResources(this.labelReportIntervalInfo, "labelReportIntervalInfo");
      this.labelReportIntervalInfo.Name = "labelReportIntervalInfo";
      // 
      // textBoxReportInterval
      // 
      resources.ApplyResources(this.textBoxReportInterval, "textBoxReportInterval");
      this.textBoxReportInterval.Name = "textBoxReportInterval";
      this.textBoxReportInterval.TextChanged += new System.EventHandler(this.textBoxReportAutoSave_TextChanged);
      // 
      // labelReportInterval
      // 
      resources.ApplyResources(this.labelReportInterval, "labelReportInterval");
      this.labelReportInterval.Name = "labelReportInterval";
      // 
      // labelReportFormat
      // 
      resources.ApplyResources(this.labelReportFormat, "labelReportFormat");
      this.labelReportFormat.Name = "labelReportFormat";
      // 
      // textBoxReportFormat
      // 
      resources.ApplyResources(this.textBoxReportFormat, "textBoxReportFormat");
      this.textBoxReportFormat.Name = "textBoxReportFormat";
      this.textBoxReportFormat.TextChanged += new System.EventHandler(this.textBoxReportFormat_TextChanged);
      // 
      // checkBoxReportEnabled
      // 
      resources.ApplyResources(this.checkBoxReportEnabled, "checkBoxReportEnabled");
      this.checkBoxReportEnabled.Name = "checkBoxReportEnabled";
      this.checkBoxReportEnabled.UseVisualStyleBackColor = true;
      this.checkBoxReportEnabled.CheckedChanged += new System.EventHandler(this.checkBoxReportEnabled_CheckedChanged);
      // 
      // reportDisabledPanel
      // 
      this.reportDisabledPanel.Controls.Add(this.reportDisabledLabel);
      this.reportDisabledPanel.Controls.Add(this.reportDisabledImage);
      resources.ApplyResources(this.reportDisabledPanel, "reportDisabledPanel");
      this.reportDisabledPanel.Name = "reportDisabledPanel";
      // 
      // reportDisabledLabel
      // 
      resources.ApplyResources(this.reportDisabledLabel, "reportDisabledLabel");
      this.reportDisabledLabel.Name = "reportDisabledLabel";
      // 
      // reportDisabledImage
      // 
      resources.ApplyResources(this.reportDisabledImage, "reportDisabledImage");
      this.reportDisabledImage.Image = Images.Report_EmptyState96;
      this.reportDisabledImage.Name = "reportDisabledImage";
      this.reportDisabledImage.TabStop = false;
      // 
      // conditionTab
      // 
      this.conditionTab.Controls.Add(this.elementHost1);
      resources.ApplyResources(this.conditionTab, "conditionTab");
      this.conditionTab.Name = "conditionTab";
      this.conditionTab.UseVisualStyleBackColor = true;
      // 
      // elementHost1
      // 
      resources.ApplyResources(this.elementHost1, "elementHost1");
      this.elementHost1.Name = "elementHost1";
      this.elementHost1.Child = null;
      // 
      // tabPageCSVExport
      // 
      this.tabPageCSVExport.Controls.Add(this.groupBoxCSVExportSettings);
      this.tabPageCSVExport.Controls.Add(this.chbxEnableCSVExport);
      resources.ApplyResources(this.tabPageCSVExport, "tabPageCSVExport");
      this.tabPageCSVExport.Name = "tabPageCSVExport";
      this.tabPageCSVExport.UseVisualStyleBackColor = true;
      // 
      // groupBoxCSVExportSettings
      // 
      this.groupBoxCSVExportSettings.Controls.Add(this.lableExportedColumns);
      this.groupBoxCSVExportSettings.Controls.Add(this.chlbCSVExportColumns);
      this.groupBoxCSVExportSettings.Controls.Add(this.rbExportSelected);
      this.groupBoxCSVExportSettings.Controls.Add(this.rbCSVExportAll);
      resources.ApplyResources(this.groupBoxCSVExportSettings, "groupBoxCSVExportSettings");
      this.groupBoxCSVExportSettings.Name = "groupBoxCSVExportSettings";
      this.groupBoxCSVExportSettings.TabStop = false;
      // 
      // lableExportedColumns
      // 
      resources.ApplyResources(this.lableExportedColumns, "lableExportedColumns");
      this.lableExportedColumns.Name = "lableExportedColumns";
      // 
      // chlbCSVExportColumns
      // 
      this.chlbCSVExportColumns.CheckOnClick = true;
      this.chlbCSVExportColumns.FormattingEnabled = true;
      resources.ApplyResources(this.chlbCSVExportColumns, "chlbCSVExportColumns");
      this.chlbCSVExportColumns.Items.AddRange(new object[] {
            resources.GetString("chlbCSVExportColumns.Items"),
            resources.GetString("chlbCSVExportColumns.Items1"),
            resources.GetString("chlbCSVExportColumns.Items2"),
            resources.GetString("chlbCSVExportColumns.Items3"),
            resources.GetString("chlbCSVExportColumns.Items4"),
            resources.GetString("chlbCSVExportColumns.Items5"),
            resources.GetString("chlbCSVExportColumns.Items6"),
            resources.GetString("chlbCSVExportColumns.Items7"),
            resources.GetString("chlbCSVExportColumns.Items8"),
            resources.GetString("chlbCSVExportColumns.Items9"),
            resources.GetString("chlbCSVExportColumns.Items10"),
            resources.GetString("chlbCSVExportColumns.Items11"),
            resources.GetString("chlbCSVExportColumns.Items12"),
            resources.GetString("chlbCSVExportColumns.Items13"),
            resources.GetString("chlbCSVExportColumns.Items14"),
            resources.GetString("chlbCSVExportColumns.Items15"),
            resources.GetString("chlbCSVExportColumns.Items16"),
            resources.GetString("chlbCSVExportColumns.Items17"),
            resources.GetString("chlbCSVExportColumns.Items18"),
            resources.GetString("chlbCSVExportColumns.Items19"),
            resources.GetString("chlbCSVExportColumns.Items20"),
            resources.GetString("chlbCSVExportColumns.Items21"),
            resources.GetString("chlbCSVExportColumns.Items22"),
            resources.GetString("chlbCSVExportColumns.Items23"),
            resources.GetString("chlbCSVExportColumns.Items24"),
            resources.GetString("chlbCSVExportColumns.Items25"),
            resources.GetString("chlbCSVExportColumns.Items26"),
            resources.GetString("chlbCSVExportColumns.Items27"),
            resources.GetString("chlbCSVExportColumns.Items28"),
            resources.GetString("chlbCSVExportColumns.Items29"),
            resources.GetString("chlbCSVExportColumns.Items30"),
            resources.GetString("chlbCSVExportColumns.Items31"),
            resources.GetString("chlbCSVExportColumns.Items32"),
            resources.GetString("chlbCSVExportColumns.Items33"),
            resources.GetString("chlbCSVExportColumns.Items34"),
            resources.GetString("chlbCSVExportColumns.Items35"),
            resources.GetString("chlbCSVExportColumns.Items36"),
            resources.GetString("chlbCSVExportColumns.Items37"),
            resources.GetString("chlbCSVExportColumns.Items38")});
      this.chlbCSVExportColumns.Name = "chlbCSVExportColumns";
      this.chlbCSVExportColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.SetDirtyEventHandler);
      // 
      // rbExportSelected
      // 
      resources.ApplyResources(this.rbExportSelected, "rbExportSelected");
      this.rbExportSelected.Name = "rbExportSelected";
      this.rbExportSelected.TabStop = true;
      this.rbExportSelected.UseVisualStyleBackColor = true;
      // 
      // rbCSVExportAll
      // 
      resources.ApplyResources(this.rbCSVExportAll, "rbCSVExportAll");
      this.rbCSVExportAll.Name = "rbCSVExportAll";
      this.rbCSVExportAll.TabStop = true;
      this.rbCSVExportAll.UseVisualStyleBackColor = true;
      this.rbCSVExportAll.CheckedChanged += new System.EventHandler(this.rbCSVExportAll_CheckedChanged);
      // 
      // chbxEnableCSVExport
      // 
      resources.ApplyResources(this.chbxEnableCSVExport, "chbxEnableCSVExport");
      this.chbxEnableCSVExport.Name = "chbxEnableCSVExport";
      this.chbxEnableCSVExport.UseVisualStyleBackColor = true;
      this.chbxEnableCSVExport.CheckedChanged += new System.EventHandler(this.chbxEnableCSVExport_CheckedChanged);
      // 
      // contextMenuNew
      // 
      this.contextMenuNew.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.contextMenuNew.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
      this.contextMenuNew.Name = "contextMenuNew";
      resources.ApplyResources(this.contextMenuNew, "contextMenuNew");
      this.contextMenuNew.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuNew_ItemClicked);
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
      // 
      // topLabel
      // 
      this.topLabel.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.topLabel, "topLabel");
      this.topLabel.Image = Images.TestSuite_TestCase24;
      this.topLabel.Name = "topLabel";
      // 
      // contextMenuParameters
      // 
      this.contextMenuParameters.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.contextMenuParameters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemParametersDelete,
            this.contextMenuParametersSeparator1,
            this.contextMenuItemParametersCopy,
            this.contextMenuItemParametersPaste});
      this.contextMenuParameters.Name = "contextMenuParameters";
      resources.ApplyResources(this.contextMenuParameters, "contextMenuParameters");
      // 
      // contextMenuItemParametersDelete
      // 
      resources.ApplyResources(this.contextMenuItemParametersDelete, "contextMenuItemParametersDelete");
      this.contextMenuItemParametersDelete.Name = "contextMenuItemParametersDelete";
      // 
      // contextMenuParametersSeparator1
      // 
      this.contextMenuParametersSeparator1.Name = "contextMenuParametersSeparator1";
      resources.ApplyResources(this.contextMenuParametersSeparator1, "contextMenuParametersSeparator1");
      // 
      // contextMenuItemParametersCopy
      // 
      resources.ApplyResources(this.contextMenuItemParametersCopy, "contextMenuItemParametersCopy");
      this.contextMenuItemParametersCopy.Name = "contextMenuItemParametersCopy";
      // 
      // contextMenuItemParametersPaste
      // 
      resources.ApplyResources(this.contextMenuItemParametersPaste, "contextMenuItemParametersPaste");
      this.contextMenuItemParametersPaste.Name = "contextMenuItemParametersPaste";
      // 
      // buttonApply
      // 
      resources.ApplyResources(this.buttonApply, "buttonApply");
      this.buttonApply.Name = "buttonApply";
      this.buttonApply.UseVisualStyleBackColor = true;
      this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
      // 
      // buttonOk
      // 
      resources.ApplyResources(this.buttonOk, "buttonOk");
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.CausesValidation = false;
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // contextMenuItemRange
      // 
      this.contextMenuItemRange.Name = "contextMenuItemRange";
      resources.ApplyResources(this.contextMenuItemRange, "contextMenuItemRange");
      this.contextMenuItemRange.Click += new System.EventHandler(this.contextMenuItemRange_Click);
      // 
      // contextMenuItemSeparator1
      // 
      this.contextMenuItemSeparator1.Name = "contextMenuItemSeparator1";
      resources.ApplyResources(this.contextMenuItemSeparator1, "contextMenuItemSeparator1");
      // 
      // errorProviderReportFileName
      // 
      this.errorProviderReportFileName.ContainerControl = this;
      resources.ApplyResources(this.errorProviderReportFileName, "errorProviderReportFileName");
      // 
      // errorProviderRangeError
      // 
      this.errorProviderRangeError.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.errorProviderRangeError.ContainerControl = this;
      resources.ApplyResources(this.errorProviderRangeError, "errorProviderRangeError");
      // 
      // TestCasePropertyDialog
      // 
      this.AcceptButton = this.buttonOk;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.BackgroundImage = Images.TopBarBackground4000x40;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.topLabel);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOk);
      this.Controls.Add(this.buttonApply);
      this.Controls.Add(this.tabControlProperties);
      this.MinimizeBox = false;
      this.Name = "TestCasePropertyDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TestCasePropertyDialog_FormClosing);
      this.Load += new System.EventHandler(this.TestCasePropertyDialog_Load);
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.groupBoxBindingVariable.ResumeLayout(false);
      this.groupBoxBindingParameters.ResumeLayout(false);
      this.tabControlProperties.ResumeLayout(false);
      this.tabPageGeneral.ResumeLayout(false);
      this.tabPageGeneral.PerformLayout();
      this.tabPageDataSource.ResumeLayout(false);
      this.tabPageDataSource.PerformLayout();
      this.panelNoDataSource.ResumeLayout(false);
      this.panelNoDataSource.PerformLayout();
      this.groupBoxSourceDataRange.ResumeLayout(false);
      this.groupBoxSourceDataRange.PerformLayout();
      this.groupBoxSourceDataFilters.ResumeLayout(false);
      this.groupBoxSourceDataFilters.PerformLayout();
      this.panelDataGrid.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.connectorDataGrid)).EndInit();
      this.tabPageDataBinding.ResumeLayout(false);
      this.ReportTab.ResumeLayout(false);
      this.ReportTab.PerformLayout();
      this.groupBoxScreenshotSettings.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTracingScreenshotInfo)).EndInit();
      this.groupBoxVideoSettings.ResumeLayout(false);
      this.groupBoxVideoSettings.PerformLayout();
      this.groupBoxReportTemplate.ResumeLayout(false);
      this.groupBoxReportTemplate.PerformLayout();
      this.groupBoxReport.ResumeLayout(false);
      this.groupBoxReport.PerformLayout();
      this.reportDisabledPanel.ResumeLayout(false);
      this.reportDisabledPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.reportDisabledImage)).EndInit();
      this.conditionTab.ResumeLayout(false);
      this.conditionTab.PerformLayout();
      this.tabPageCSVExport.ResumeLayout(false);
      this.tabPageCSVExport.PerformLayout();
      this.groupBoxCSVExportSettings.ResumeLayout(false);
      this.groupBoxCSVExportSettings.PerformLayout();
      this.contextMenuNew.ResumeLayout(false);
      this.contextMenuParameters.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderReportFileName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProviderRangeError)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
  
}
