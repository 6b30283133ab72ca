namespace Ranorex.Controls
{
    partial class ConfigurationDialog
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationDialog));
            tabControl = new System.Windows.Forms.CustomTabControl();
            tabPageGeneral = new System.Windows.Forms.TabPage();
            groupReport = new System.Windows.Forms.GroupBox();
            checkBoxInvisibleChars = new System.Windows.Forms.CheckBox();
            groupRuntime = new System.Windows.Forms.GroupBox();
            pictureBoxLicIcon = new System.Windows.Forms.PictureBox();
            lLicInformation = new System.Windows.Forms.Label();
            buttonCopyLicenseInfo = new System.Windows.Forms.Button();
            pictureBoxRuntimeWarning = new System.Windows.Forms.PictureBox();
            lRuntimeInformation = new System.Windows.Forms.Label();
            checkBoxCopyRuntime = new System.Windows.Forms.CheckBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            buttonResetIgnoredDialogs = new System.Windows.Forms.Button();
            label17 = new System.Windows.Forms.Label();
            buttonDevices = new System.Windows.Forms.Button();
            checkBoxEnableUidSearch = new System.Windows.Forms.CheckBox();
            buttonResetLimitations = new System.Windows.Forms.Button();
            checkBoxDefaultUseEnsureVisible = new System.Windows.Forms.CheckBox();
            checkBoxPointerCheckLocation = new System.Windows.Forms.CheckBox();
            label32 = new System.Windows.Forms.Label();
            numericUpDownTimeoutFactor = new System.Windows.Forms.NumericUpDown();
            label8 = new System.Windows.Forms.Label();
            numericUpDownMaxMatchTextLen = new System.Windows.Forms.NumericUpDown();
            label29 = new System.Windows.Forms.Label();
            buttonRawText = new System.Windows.Forms.Button();
            pictureBoxNoLicense = new System.Windows.Forms.PictureBox();
            labelNoLicense = new System.Windows.Forms.Label();
            tabPageAdvanced = new System.Windows.Forms.TabPage();
            llMoreInfo = new System.Windows.Forms.LinkLabel();
            labelEnableTelemetry = new System.Windows.Forms.Label();
            groupBox13 = new System.Windows.Forms.GroupBox();
            label39 = new System.Windows.Forms.Label();
            label38 = new System.Windows.Forms.Label();
            trackBarPathRobustness = new Ranorex.Controls.Utils.NoFocusBorderTrackBar();
            label30 = new System.Windows.Forms.Label();
            buttonEditWeights = new System.Windows.Forms.Button();
            buttonEditPathOptions = new System.Windows.Forms.Button();
            checkBoxEnableTelemetry = new System.Windows.Forms.CheckBox();
            groupBox2 = new System.Windows.Forms.GroupBox();
            checkBoxEnableImeHook = new System.Windows.Forms.CheckBox();
            checkBoxSyncWithSpy = new System.Windows.Forms.CheckBox();
            checkBoxCompleteAncestorSnapshot = new System.Windows.Forms.CheckBox();
            checkBoxUseUiaLauncher = new System.Windows.Forms.CheckBox();
            checkBoxDisableExpensiveAttributes = new System.Windows.Forms.CheckBox();
            checkBoxEnableBitBridge = new System.Windows.Forms.CheckBox();
            checkBoxHiddenImageCapture = new System.Windows.Forms.CheckBox();
            checkBoxAsynchronousDispatching = new System.Windows.Forms.CheckBox();
            numericUpDownPressSequencePreDelay = new System.Windows.Forms.NumericUpDown();
            label28 = new System.Windows.Forms.Label();
            tabPageCurrentRec = new System.Windows.Forms.TabPage();
            groupBox3 = new System.Windows.Forms.GroupBox();
            label23 = new System.Windows.Forms.Label();
            textBoxCurRecDescription = new System.Windows.Forms.TextBox();
            comboBoxRecorderMode = new System.Windows.Forms.ComboBox();
            label13 = new System.Windows.Forms.Label();
            numCurRecTableRepeat = new System.Windows.Forms.NumericUpDown();
            label12 = new System.Windows.Forms.Label();
            numCurRecTableSpeed = new System.Windows.Forms.NumericUpDown();
            label10 = new System.Windows.Forms.Label();
            label19 = new System.Windows.Forms.Label();
            checkBoxUseDefaultItemLogging = new System.Windows.Forms.CheckBox();
            textBoxCurRecNamespace = new System.Windows.Forms.TextBox();
            checkBoxReplayGenReports = new System.Windows.Forms.CheckBox();
            label18 = new System.Windows.Forms.Label();
            checkBoxReplayTurbo = new System.Windows.Forms.CheckBox();
            textBoxCurRecClassName = new System.Windows.Forms.TextBox();
            tabPageRecorder = new System.Windows.Forms.TabPage();
            groupBox7 = new System.Windows.Forms.GroupBox();
            paramShowValidationWarnings = new System.Windows.Forms.CheckBox();
            paramClassnameRec = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            paramNamespaceRec = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            paramGenerateReplayReportsRec = new System.Windows.Forms.CheckBox();
            paramDefaultItemLoggingRec = new System.Windows.Forms.CheckBox();
            groupBox6 = new System.Windows.Forms.GroupBox();
            paramKeystrokeOptimization = new System.Windows.Forms.CheckBox();
            paramUseTimings = new System.Windows.Forms.CheckBox();
            paramMouseMoveTime = new System.Windows.Forms.NumericUpDown();
            label15 = new System.Windows.Forms.Label();
            paramMouseActionTime = new System.Windows.Forms.NumericUpDown();
            label31 = new System.Windows.Forms.Label();
            paramSplitTime = new System.Windows.Forms.NumericUpDown();
            label14 = new System.Windows.Forms.Label();
            paramKeyActionTime = new System.Windows.Forms.NumericUpDown();
            label16 = new System.Windows.Forms.Label();
            groupBox5 = new System.Windows.Forms.GroupBox();
            paramCoordinateMode = new System.Windows.Forms.ComboBox();
            label9 = new System.Windows.Forms.Label();
            paramEnableHl = new System.Windows.Forms.CheckBox();
            paramEnableScreenshots = new System.Windows.Forms.CheckBox();
            tabPageCurrentRepo = new System.Windows.Forms.TabPage();
            groupBox4 = new System.Windows.Forms.GroupBox();
            label26 = new System.Windows.Forms.Label();
            textBoxRepoOnlyClassName = new System.Windows.Forms.TextBox();
            textBoxRepoOnlyNamespace = new System.Windows.Forms.TextBox();
            label25 = new System.Windows.Forms.Label();
            tabPageRepo = new System.Windows.Forms.TabPage();
            groupBox10 = new System.Windows.Forms.GroupBox();
            label5 = new System.Windows.Forms.Label();
            paramClassnameRepo = new System.Windows.Forms.TextBox();
            paramNamespaceRepo = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            groupBox9 = new System.Windows.Forms.GroupBox();
            paramAppFolderTimeout = new System.Windows.Forms.NumericUpDown();
            label1 = new System.Windows.Forms.Label();
            paramFolderTimeout = new System.Windows.Forms.NumericUpDown();
            paramItemTimeout = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            groupBox8 = new System.Windows.Forms.GroupBox();
            paramUseAppFolderCache = new System.Windows.Forms.CheckBox();
            checkBoxFolderGen = new System.Windows.Forms.CheckBox();
            tabPageImaging = new System.Windows.Forms.TabPage();
            groupBox12 = new System.Windows.Forms.GroupBox();
            comboBoxExpectedImages = new System.Windows.Forms.ComboBox();
            label37 = new System.Windows.Forms.Label();
            comboBoxSimilarity = new System.Windows.Forms.ComboBox();
            comboBoxScreenshot = new System.Windows.Forms.ComboBox();
            comboBoxDifferenceImages = new System.Windows.Forms.ComboBox();
            label24 = new System.Windows.Forms.Label();
            label27 = new System.Windows.Forms.Label();
            label33 = new System.Windows.Forms.Label();
            groupBox11 = new System.Windows.Forms.GroupBox();
            numericUpDownImagingTimeout = new System.Windows.Forms.NumericUpDown();
            label7 = new System.Windows.Forms.Label();
            checkBoxImagingBestMatch = new System.Windows.Forms.CheckBox();
            numericUpDownImagingDownsizeTargetCosts = new System.Windows.Forms.NumericUpDown();
            flagsEnumEditorImagingPreprocessing = new FlagsEnumEditor();
            numericUpDownImagingSimilarity = new System.Windows.Forms.NumericUpDown();
            label36 = new System.Windows.Forms.Label();
            label34 = new System.Windows.Forms.Label();
            label35 = new System.Windows.Forms.Label();
            tabPagePlugins = new System.Windows.Forms.TabPage();
            propertyGridPluginSettings = new System.Windows.Forms.PropertyGrid();
            radioButtonPluginsLocal = new System.Windows.Forms.RadioButton();
            radioButtonPluginsSolution = new System.Windows.Forms.RadioButton();
            buttonRestore = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            buttonApply = new System.Windows.Forms.Button();
            label20 = new System.Windows.Forms.Label();
            label21 = new System.Windows.Forms.Label();
            label22 = new System.Windows.Forms.Label();
            buttonImport = new System.Windows.Forms.Button();
            buttonExport = new System.Windows.Forms.Button();
            topLabel = new System.Windows.Forms.Label();
            pictureBoxLogo = new System.Windows.Forms.PictureBox();
            labelLocalSettings = new System.Windows.Forms.Label();
            labelSolutionSettings = new System.Windows.Forms.Label();
            pictureBoxSettings = new System.Windows.Forms.PictureBox();
            labelSolutionSettingsPostComment = new System.Windows.Forms.Label();
            toolTip = new System.Windows.Forms.ToolTip(components);
            tabControl.SuspendLayout();
            tabPageGeneral.SuspendLayout();
            groupReport.SuspendLayout();
            groupRuntime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxLicIcon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxRuntimeWarning).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownTimeoutFactor).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownMaxMatchTextLen).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxNoLicense).BeginInit();
            tabPageAdvanced.SuspendLayout();
            groupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarPathRobustness).BeginInit();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownPressSequencePreDelay).BeginInit();
            tabPageCurrentRec.SuspendLayout();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numCurRecTableRepeat).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numCurRecTableSpeed).BeginInit();
            tabPageRecorder.SuspendLayout();
            groupBox7.SuspendLayout();
            groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)paramMouseMoveTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)paramMouseActionTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)paramSplitTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)paramKeyActionTime).BeginInit();
            groupBox5.SuspendLayout();
            tabPageCurrentRepo.SuspendLayout();
            groupBox4.SuspendLayout();
            tabPageRepo.SuspendLayout();
            groupBox10.SuspendLayout();
            groupBox9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)paramAppFolderTimeout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)paramFolderTimeout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)paramItemTimeout).BeginInit();
            groupBox8.SuspendLayout();
            tabPageImaging.SuspendLayout();
            groupBox12.SuspendLayout();
            groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagingTimeout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagingDownsizeTargetCosts).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagingSimilarity).BeginInit();
            tabPagePlugins.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSettings).BeginInit();
            SuspendLayout();
            // 
            // tabControl
            // 
            resources.ApplyResources(tabControl, "tabControl");
            tabControl.Controls.Add(tabPageGeneral);
            tabControl.Controls.Add(tabPageAdvanced);
            tabControl.Controls.Add(tabPageCurrentRec);
            tabControl.Controls.Add(tabPageRecorder);
            tabControl.Controls.Add(tabPageCurrentRepo);
            tabControl.Controls.Add(tabPageRepo);
            tabControl.Controls.Add(tabPageImaging);
            tabControl.Controls.Add(tabPagePlugins);
            tabControl.DisplayStyleProvider.BorderColor = System.Drawing.SystemColors.ControlDark;
            tabControl.DisplayStyleProvider.BorderColorHot = System.Drawing.SystemColors.ControlDark;
            tabControl.DisplayStyleProvider.BorderColorSelected = System.Drawing.Color.FromArgb(127, 157, 185);
            tabControl.DisplayStyleProvider.CloserColor = System.Drawing.Color.Empty;
            tabControl.DisplayStyleProvider.FocusTrack = true;
            tabControl.DisplayStyleProvider.HotTrack = true;
            tabControl.DisplayStyleProvider.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            tabControl.DisplayStyleProvider.Opacity = 1F;
            tabControl.DisplayStyleProvider.Overlap = 0;
            tabControl.DisplayStyleProvider.Padding = new System.Drawing.Point(6, 3);
            tabControl.DisplayStyleProvider.ShowTabCloser = false;
            tabControl.DisplayStyleProvider.TextColor = System.Drawing.SystemColors.ControlText;
            tabControl.DisplayStyleProvider.TextColorDisabled = System.Drawing.SystemColors.ControlDark;
            tabControl.DisplayStyleProvider.TextColorSelected = System.Drawing.SystemColors.ControlText;
            tabControl.HotTrack = true;
            tabControl.Multiline = true;
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            tabControl.SelectedIndexChanged += new System.EventHandler(tabControl_SelectedIndexChanged);
            // 
            // tabPageGeneral
            // 
            tabPageGeneral.Controls.Add(groupReport);
            tabPageGeneral.Controls.Add(groupRuntime);
            tabPageGeneral.Controls.Add(groupBox1);
            tabPageGeneral.Controls.Add(pictureBoxNoLicense);
            tabPageGeneral.Controls.Add(labelNoLicense);
            resources.ApplyResources(tabPageGeneral, "tabPageGeneral");
            tabPageGeneral.Name = "tabPageGeneral";
            tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // groupReport
            // 
            resources.ApplyResources(groupReport, "groupReport");
            groupReport.Controls.Add(checkBoxInvisibleChars);
            groupReport.Name = "groupReport";
            groupReport.TabStop = false;
            // 
            // checkBoxInvisibleChars
            // 
            resources.ApplyResources(checkBoxInvisibleChars, "checkBoxInvisibleChars");
            checkBoxInvisibleChars.Name = "checkBoxInvisibleChars";
            toolTip.SetToolTip(checkBoxInvisibleChars, resources.GetString("checkBoxInvisibleChars.ToolTip"));
            checkBoxInvisibleChars.UseVisualStyleBackColor = true;
            checkBoxInvisibleChars.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // groupRuntime
            // 
            resources.ApplyResources(groupRuntime, "groupRuntime");
            groupRuntime.Controls.Add(pictureBoxLicIcon);
            groupRuntime.Controls.Add(lLicInformation);
            groupRuntime.Controls.Add(buttonCopyLicenseInfo);
            groupRuntime.Controls.Add(pictureBoxRuntimeWarning);
            groupRuntime.Controls.Add(lRuntimeInformation);
            groupRuntime.Controls.Add(checkBoxCopyRuntime);
            groupRuntime.Name = "groupRuntime";
            groupRuntime.TabStop = false;
            // 
            // pictureBoxLicIcon
            // 
            pictureBoxLicIcon.Image = Images.Recorder_StatusWarning16;
            resources.ApplyResources(pictureBoxLicIcon, "pictureBoxLicIcon");
            pictureBoxLicIcon.Name = "pictureBoxLicIcon";
            pictureBoxLicIcon.TabStop = false;
            // 
            // lLicInformation
            // 
            lLicInformation.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            resources.ApplyResources(lLicInformation, "lLicInformation");
            lLicInformation.Name = "lLicInformation";
            // 
            // buttonCopyLicenseInfo
            // 
            resources.ApplyResources(buttonCopyLicenseInfo, "buttonCopyLicenseInfo");
            buttonCopyLicenseInfo.Name = "buttonCopyLicenseInfo";
            toolTip.SetToolTip(buttonCopyLicenseInfo, resources.GetString("buttonCopyLicenseInfo.ToolTip"));
            buttonCopyLicenseInfo.UseVisualStyleBackColor = true;
            buttonCopyLicenseInfo.Click += new System.EventHandler(buttonCopyLicenseInfo_Click);
            // 
            // pictureBoxRuntimeWarning
            // 
            pictureBoxRuntimeWarning.Image = Images.Recorder_StatusWarning16;
            resources.ApplyResources(pictureBoxRuntimeWarning, "pictureBoxRuntimeWarning");
            pictureBoxRuntimeWarning.Name = "pictureBoxRuntimeWarning";
            pictureBoxRuntimeWarning.TabStop = false;
            // 
            // lRuntimeInformation
            // 
            resources.ApplyResources(lRuntimeInformation, "lRuntimeInformation");
            lRuntimeInformation.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            lRuntimeInformation.Name = "lRuntimeInformation";
            // 
            // checkBoxCopyRuntime
            // 
            resources.ApplyResources(checkBoxCopyRuntime, "checkBoxCopyRuntime");
            checkBoxCopyRuntime.Name = "checkBoxCopyRuntime";
            checkBoxCopyRuntime.UseVisualStyleBackColor = true;
            checkBoxCopyRuntime.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(buttonResetIgnoredDialogs);
            groupBox1.Controls.Add(label17);
            groupBox1.Controls.Add(buttonDevices);
            groupBox1.Controls.Add(checkBoxEnableUidSearch);
            groupBox1.Controls.Add(buttonResetLimitations);
            groupBox1.Controls.Add(checkBoxDefaultUseEnsureVisible);
            groupBox1.Controls.Add(checkBoxPointerCheckLocation);
            groupBox1.Controls.Add(label32);
            groupBox1.Controls.Add(numericUpDownTimeoutFactor);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(numericUpDownMaxMatchTextLen);
            groupBox1.Controls.Add(label29);
            groupBox1.Controls.Add(buttonRawText);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // buttonResetIgnoredDialogs
            // 
            resources.ApplyResources(buttonResetIgnoredDialogs, "buttonResetIgnoredDialogs");
            buttonResetIgnoredDialogs.Name = "buttonResetIgnoredDialogs";
            buttonResetIgnoredDialogs.UseVisualStyleBackColor = true;
            buttonResetIgnoredDialogs.Click += new System.EventHandler(buttonResetIgnoredDialogs_Click);
            // 
            // label17
            // 
            resources.ApplyResources(label17, "label17");
            label17.Name = "label17";
            // 
            // buttonDevices
            // 
            resources.ApplyResources(buttonDevices, "buttonDevices");
            buttonDevices.Name = "buttonDevices";
            buttonDevices.UseVisualStyleBackColor = true;
            buttonDevices.Click += new System.EventHandler(buttonDevices_Click);
            // 
            // checkBoxEnableUidSearch
            // 
            resources.ApplyResources(checkBoxEnableUidSearch, "checkBoxEnableUidSearch");
            checkBoxEnableUidSearch.Name = "checkBoxEnableUidSearch";
            checkBoxEnableUidSearch.UseVisualStyleBackColor = true;
            checkBoxEnableUidSearch.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // buttonResetLimitations
            // 
            resources.ApplyResources(buttonResetLimitations, "buttonResetLimitations");
            buttonResetLimitations.Name = "buttonResetLimitations";
            buttonResetLimitations.UseVisualStyleBackColor = true;
            buttonResetLimitations.Click += new System.EventHandler(buttonResetLimitations_Click);
            // 
            // checkBoxDefaultUseEnsureVisible
            // 
            resources.ApplyResources(checkBoxDefaultUseEnsureVisible, "checkBoxDefaultUseEnsureVisible");
            checkBoxDefaultUseEnsureVisible.Name = "checkBoxDefaultUseEnsureVisible";
            checkBoxDefaultUseEnsureVisible.UseVisualStyleBackColor = true;
            checkBoxDefaultUseEnsureVisible.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxPointerCheckLocation
            // 
            resources.ApplyResources(checkBoxPointerCheckLocation, "checkBoxPointerCheckLocation");
            checkBoxPointerCheckLocation.Name = "checkBoxPointerCheckLocation";
            checkBoxPointerCheckLocation.UseVisualStyleBackColor = true;
            checkBoxPointerCheckLocation.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label32
            // 
            resources.ApplyResources(label32, "label32");
            label32.Name = "label32";
            // 
            // numericUpDownTimeoutFactor
            // 
            resources.ApplyResources(numericUpDownTimeoutFactor, "numericUpDownTimeoutFactor");
            numericUpDownTimeoutFactor.DecimalPlaces = 2;
            numericUpDownTimeoutFactor.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            numericUpDownTimeoutFactor.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownTimeoutFactor.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            numericUpDownTimeoutFactor.Name = "numericUpDownTimeoutFactor";
            numericUpDownTimeoutFactor.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownTimeoutFactor.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.Name = "label8";
            // 
            // numericUpDownMaxMatchTextLen
            // 
            resources.ApplyResources(numericUpDownMaxMatchTextLen, "numericUpDownMaxMatchTextLen");
            numericUpDownMaxMatchTextLen.Maximum = new decimal(new int[] { 2000000000, 0, 0, 0 });
            numericUpDownMaxMatchTextLen.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownMaxMatchTextLen.Name = "numericUpDownMaxMatchTextLen";
            numericUpDownMaxMatchTextLen.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownMaxMatchTextLen.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label29
            // 
            resources.ApplyResources(label29, "label29");
            label29.Name = "label29";
            // 
            // buttonRawText
            // 
            resources.ApplyResources(buttonRawText, "buttonRawText");
            buttonRawText.Name = "buttonRawText";
            buttonRawText.UseVisualStyleBackColor = true;
            buttonRawText.Click += new System.EventHandler(buttonRawText_Click);
            // 
            // pictureBoxNoLicense
            // 
            resources.ApplyResources(pictureBoxNoLicense, "pictureBoxNoLicense");
            pictureBoxNoLicense.Name = "pictureBoxNoLicense";
            pictureBoxNoLicense.TabStop = false;
            // 
            // labelNoLicense
            // 
            resources.ApplyResources(labelNoLicense, "labelNoLicense");
            labelNoLicense.Name = "labelNoLicense";
            // 
            // tabPageAdvanced
            // 
            tabPageAdvanced.Controls.Add(llMoreInfo);
            tabPageAdvanced.Controls.Add(labelEnableTelemetry);
            tabPageAdvanced.Controls.Add(groupBox13);
            tabPageAdvanced.Controls.Add(checkBoxEnableTelemetry);
            tabPageAdvanced.Controls.Add(groupBox2);
            resources.ApplyResources(tabPageAdvanced, "tabPageAdvanced");
            tabPageAdvanced.Name = "tabPageAdvanced";
            tabPageAdvanced.UseVisualStyleBackColor = true;
            // 
            // llMoreInfo
            // 
            llMoreInfo.ActiveLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
            resources.ApplyResources(llMoreInfo, "llMoreInfo");
            llMoreInfo.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            llMoreInfo.LinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
            llMoreInfo.Name = "llMoreInfo";
            llMoreInfo.TabStop = true;
            llMoreInfo.VisitedLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
            llMoreInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(llMoreInfo_LinkClicked);
            // 
            // labelEnableTelemetry
            // 
            resources.ApplyResources(labelEnableTelemetry, "labelEnableTelemetry");
            labelEnableTelemetry.Name = "labelEnableTelemetry";
            labelEnableTelemetry.Click += new System.EventHandler(labelEnableTelemetry_Click);
            // 
            // groupBox13
            // 
            resources.ApplyResources(groupBox13, "groupBox13");
            groupBox13.Controls.Add(label39);
            groupBox13.Controls.Add(label38);
            groupBox13.Controls.Add(trackBarPathRobustness);
            groupBox13.Controls.Add(label30);
            groupBox13.Controls.Add(buttonEditWeights);
            groupBox13.Controls.Add(buttonEditPathOptions);
            groupBox13.Name = "groupBox13";
            groupBox13.TabStop = false;
            // 
            // label39
            // 
            resources.ApplyResources(label39, "label39");
            label39.Name = "label39";
            // 
            // label38
            // 
            resources.ApplyResources(label38, "label38");
            label38.Name = "label38";
            // 
            // trackBarPathRobustness
            // 
            trackBarPathRobustness.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(trackBarPathRobustness, "trackBarPathRobustness");
            trackBarPathRobustness.LargeChange = 10;
            trackBarPathRobustness.Maximum = 100;
            trackBarPathRobustness.Name = "trackBarPathRobustness";
            trackBarPathRobustness.SmallChange = 5;
            trackBarPathRobustness.TickFrequency = 10;
            trackBarPathRobustness.Value = 50;
            trackBarPathRobustness.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label30
            // 
            resources.ApplyResources(label30, "label30");
            label30.Name = "label30";
            // 
            // buttonEditWeights
            // 
            resources.ApplyResources(buttonEditWeights, "buttonEditWeights");
            buttonEditWeights.Name = "buttonEditWeights";
            buttonEditWeights.UseVisualStyleBackColor = true;
            buttonEditWeights.Click += new System.EventHandler(buttonEditWeights_Click);
            // 
            // buttonEditPathOptions
            // 
            resources.ApplyResources(buttonEditPathOptions, "buttonEditPathOptions");
            buttonEditPathOptions.Name = "buttonEditPathOptions";
            buttonEditPathOptions.UseVisualStyleBackColor = true;
            buttonEditPathOptions.Click += new System.EventHandler(buttonEditPathOptions_Click);
            // 
            // checkBoxEnableTelemetry
            // 
            resources.ApplyResources(checkBoxEnableTelemetry, "checkBoxEnableTelemetry");
            checkBoxEnableTelemetry.Name = "checkBoxEnableTelemetry";
            checkBoxEnableTelemetry.UseVisualStyleBackColor = true;
            checkBoxEnableTelemetry.CheckedChanged += new System.EventHandler(checkBoxEnableTelemetry_CheckedChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(checkBoxEnableImeHook);
            groupBox2.Controls.Add(checkBoxSyncWithSpy);
            groupBox2.Controls.Add(checkBoxCompleteAncestorSnapshot);
            groupBox2.Controls.Add(checkBoxUseUiaLauncher);
            groupBox2.Controls.Add(checkBoxDisableExpensiveAttributes);
            groupBox2.Controls.Add(checkBoxEnableBitBridge);
            groupBox2.Controls.Add(checkBoxHiddenImageCapture);
            groupBox2.Controls.Add(checkBoxAsynchronousDispatching);
            groupBox2.Controls.Add(numericUpDownPressSequencePreDelay);
            groupBox2.Controls.Add(label28);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // checkBoxEnableImeHook
            // 
            resources.ApplyResources(checkBoxEnableImeHook, "checkBoxEnableImeHook");
            checkBoxEnableImeHook.Name = "checkBoxEnableImeHook";
            checkBoxEnableImeHook.UseVisualStyleBackColor = true;
            checkBoxEnableImeHook.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxSyncWithSpy
            // 
            resources.ApplyResources(checkBoxSyncWithSpy, "checkBoxSyncWithSpy");
            checkBoxSyncWithSpy.Name = "checkBoxSyncWithSpy";
            checkBoxSyncWithSpy.UseVisualStyleBackColor = true;
            checkBoxSyncWithSpy.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxCompleteAncestorSnapshot
            // 
            resources.ApplyResources(checkBoxCompleteAncestorSnapshot, "checkBoxCompleteAncestorSnapshot");
            checkBoxCompleteAncestorSnapshot.Name = "checkBoxCompleteAncestorSnapshot";
            checkBoxCompleteAncestorSnapshot.UseVisualStyleBackColor = true;
            checkBoxCompleteAncestorSnapshot.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxUseUiaLauncher
            // 
            resources.ApplyResources(checkBoxUseUiaLauncher, "checkBoxUseUiaLauncher");
            checkBoxUseUiaLauncher.Name = "checkBoxUseUiaLauncher";
            checkBoxUseUiaLauncher.UseVisualStyleBackColor = true;
            checkBoxUseUiaLauncher.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxDisableExpensiveAttributes
            // 
            resources.ApplyResources(checkBoxDisableExpensiveAttributes, "checkBoxDisableExpensiveAttributes");
            checkBoxDisableExpensiveAttributes.Name = "checkBoxDisableExpensiveAttributes";
            checkBoxDisableExpensiveAttributes.UseVisualStyleBackColor = true;
            checkBoxDisableExpensiveAttributes.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxEnableBitBridge
            // 
            resources.ApplyResources(checkBoxEnableBitBridge, "checkBoxEnableBitBridge");
            checkBoxEnableBitBridge.Name = "checkBoxEnableBitBridge";
            checkBoxEnableBitBridge.UseVisualStyleBackColor = true;
            checkBoxEnableBitBridge.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxHiddenImageCapture
            // 
            resources.ApplyResources(checkBoxHiddenImageCapture, "checkBoxHiddenImageCapture");
            checkBoxHiddenImageCapture.Name = "checkBoxHiddenImageCapture";
            checkBoxHiddenImageCapture.UseVisualStyleBackColor = true;
            checkBoxHiddenImageCapture.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxAsynchronousDispatching
            // 
            resources.ApplyResources(checkBoxAsynchronousDispatching, "checkBoxAsynchronousDispatching");
            checkBoxAsynchronousDispatching.Name = "checkBoxAsynchronousDispatching";
            checkBoxAsynchronousDispatching.UseVisualStyleBackColor = true;
            checkBoxAsynchronousDispatching.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // numericUpDownPressSequencePreDelay
            // 
            resources.ApplyResources(numericUpDownPressSequencePreDelay, "numericUpDownPressSequencePreDelay");
            numericUpDownPressSequencePreDelay.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            numericUpDownPressSequencePreDelay.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            numericUpDownPressSequencePreDelay.Name = "numericUpDownPressSequencePreDelay";
            numericUpDownPressSequencePreDelay.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label28
            // 
            resources.ApplyResources(label28, "label28");
            label28.Name = "label28";
            // 
            // tabPageCurrentRec
            // 
            tabPageCurrentRec.Controls.Add(groupBox3);
            resources.ApplyResources(tabPageCurrentRec, "tabPageCurrentRec");
            tabPageCurrentRec.Name = "tabPageCurrentRec";
            tabPageCurrentRec.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.Controls.Add(label23);
            groupBox3.Controls.Add(textBoxCurRecDescription);
            groupBox3.Controls.Add(comboBoxRecorderMode);
            groupBox3.Controls.Add(label13);
            groupBox3.Controls.Add(numCurRecTableRepeat);
            groupBox3.Controls.Add(label12);
            groupBox3.Controls.Add(numCurRecTableSpeed);
            groupBox3.Controls.Add(label10);
            groupBox3.Controls.Add(label19);
            groupBox3.Controls.Add(checkBoxUseDefaultItemLogging);
            groupBox3.Controls.Add(textBoxCurRecNamespace);
            groupBox3.Controls.Add(checkBoxReplayGenReports);
            groupBox3.Controls.Add(label18);
            groupBox3.Controls.Add(checkBoxReplayTurbo);
            groupBox3.Controls.Add(textBoxCurRecClassName);
            groupBox3.Name = "groupBox3";
            groupBox3.TabStop = false;
            // 
            // label23
            // 
            resources.ApplyResources(label23, "label23");
            label23.Name = "label23";
            // 
            // textBoxCurRecDescription
            // 
            resources.ApplyResources(textBoxCurRecDescription, "textBoxCurRecDescription");
            textBoxCurRecDescription.Name = "textBoxCurRecDescription";
            textBoxCurRecDescription.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // comboBoxRecorderMode
            // 
            resources.ApplyResources(comboBoxRecorderMode, "comboBoxRecorderMode");
            comboBoxRecorderMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxRecorderMode.FormattingEnabled = true;
            comboBoxRecorderMode.Name = "comboBoxRecorderMode";
            comboBoxRecorderMode.SelectedIndexChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label13
            // 
            resources.ApplyResources(label13, "label13");
            label13.Name = "label13";
            // 
            // numCurRecTableRepeat
            // 
            resources.ApplyResources(numCurRecTableRepeat, "numCurRecTableRepeat");
            numCurRecTableRepeat.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            numCurRecTableRepeat.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            numCurRecTableRepeat.Name = "numCurRecTableRepeat";
            numCurRecTableRepeat.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numCurRecTableRepeat.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label12
            // 
            resources.ApplyResources(label12, "label12");
            label12.Name = "label12";
            // 
            // numCurRecTableSpeed
            // 
            numCurRecTableSpeed.DecimalPlaces = 2;
            numCurRecTableSpeed.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(numCurRecTableSpeed, "numCurRecTableSpeed");
            numCurRecTableSpeed.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            numCurRecTableSpeed.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            numCurRecTableSpeed.Name = "numCurRecTableSpeed";
            numCurRecTableSpeed.Value = new decimal(new int[] { 100, 0, 0, 0 });
            numCurRecTableSpeed.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            // 
            // label19
            // 
            resources.ApplyResources(label19, "label19");
            label19.Name = "label19";
            // 
            // checkBoxUseDefaultItemLogging
            // 
            resources.ApplyResources(checkBoxUseDefaultItemLogging, "checkBoxUseDefaultItemLogging");
            checkBoxUseDefaultItemLogging.Name = "checkBoxUseDefaultItemLogging";
            checkBoxUseDefaultItemLogging.UseVisualStyleBackColor = true;
            checkBoxUseDefaultItemLogging.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // textBoxCurRecNamespace
            // 
            resources.ApplyResources(textBoxCurRecNamespace, "textBoxCurRecNamespace");
            textBoxCurRecNamespace.Name = "textBoxCurRecNamespace";
            textBoxCurRecNamespace.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxReplayGenReports
            // 
            resources.ApplyResources(checkBoxReplayGenReports, "checkBoxReplayGenReports");
            checkBoxReplayGenReports.Name = "checkBoxReplayGenReports";
            checkBoxReplayGenReports.UseVisualStyleBackColor = true;
            checkBoxReplayGenReports.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label18
            // 
            resources.ApplyResources(label18, "label18");
            label18.Name = "label18";
            // 
            // checkBoxReplayTurbo
            // 
            resources.ApplyResources(checkBoxReplayTurbo, "checkBoxReplayTurbo");
            checkBoxReplayTurbo.Name = "checkBoxReplayTurbo";
            checkBoxReplayTurbo.UseVisualStyleBackColor = true;
            checkBoxReplayTurbo.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // textBoxCurRecClassName
            // 
            resources.ApplyResources(textBoxCurRecClassName, "textBoxCurRecClassName");
            textBoxCurRecClassName.Name = "textBoxCurRecClassName";
            textBoxCurRecClassName.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // tabPageRecorder
            // 
            tabPageRecorder.Controls.Add(groupBox7);
            tabPageRecorder.Controls.Add(groupBox6);
            tabPageRecorder.Controls.Add(groupBox5);
            resources.ApplyResources(tabPageRecorder, "tabPageRecorder");
            tabPageRecorder.Name = "tabPageRecorder";
            tabPageRecorder.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            resources.ApplyResources(groupBox7, "groupBox7");
            groupBox7.Controls.Add(paramShowValidationWarnings);
            groupBox7.Controls.Add(paramClassnameRec);
            groupBox7.Controls.Add(label3);
            groupBox7.Controls.Add(paramNamespaceRec);
            groupBox7.Controls.Add(label11);
            groupBox7.Controls.Add(paramGenerateReplayReportsRec);
            groupBox7.Controls.Add(paramDefaultItemLoggingRec);
            groupBox7.Name = "groupBox7";
            groupBox7.TabStop = false;
            // 
            // paramShowValidationWarnings
            // 
            resources.ApplyResources(paramShowValidationWarnings, "paramShowValidationWarnings");
            paramShowValidationWarnings.Name = "paramShowValidationWarnings";
            paramShowValidationWarnings.UseVisualStyleBackColor = true;
            paramShowValidationWarnings.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramClassnameRec
            // 
            resources.ApplyResources(paramClassnameRec, "paramClassnameRec");
            paramClassnameRec.Name = "paramClassnameRec";
            paramClassnameRec.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // paramNamespaceRec
            // 
            resources.ApplyResources(paramNamespaceRec, "paramNamespaceRec");
            paramNamespaceRec.Name = "paramNamespaceRec";
            paramNamespaceRec.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label11
            // 
            resources.ApplyResources(label11, "label11");
            label11.Name = "label11";
            // 
            // paramGenerateReplayReportsRec
            // 
            resources.ApplyResources(paramGenerateReplayReportsRec, "paramGenerateReplayReportsRec");
            paramGenerateReplayReportsRec.Name = "paramGenerateReplayReportsRec";
            paramGenerateReplayReportsRec.UseVisualStyleBackColor = true;
            paramGenerateReplayReportsRec.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramDefaultItemLoggingRec
            // 
            resources.ApplyResources(paramDefaultItemLoggingRec, "paramDefaultItemLoggingRec");
            paramDefaultItemLoggingRec.Name = "paramDefaultItemLoggingRec";
            paramDefaultItemLoggingRec.UseVisualStyleBackColor = true;
            paramDefaultItemLoggingRec.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // groupBox6
            // 
            resources.ApplyResources(groupBox6, "groupBox6");
            groupBox6.Controls.Add(paramKeystrokeOptimization);
            groupBox6.Controls.Add(paramUseTimings);
            groupBox6.Controls.Add(paramMouseMoveTime);
            groupBox6.Controls.Add(label15);
            groupBox6.Controls.Add(paramMouseActionTime);
            groupBox6.Controls.Add(label31);
            groupBox6.Controls.Add(paramSplitTime);
            groupBox6.Controls.Add(label14);
            groupBox6.Controls.Add(paramKeyActionTime);
            groupBox6.Controls.Add(label16);
            groupBox6.Name = "groupBox6";
            groupBox6.TabStop = false;
            // 
            // paramKeystrokeOptimization
            // 
            resources.ApplyResources(paramKeystrokeOptimization, "paramKeystrokeOptimization");
            paramKeystrokeOptimization.Name = "paramKeystrokeOptimization";
            paramKeystrokeOptimization.UseVisualStyleBackColor = true;
            paramKeystrokeOptimization.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramUseTimings
            // 
            resources.ApplyResources(paramUseTimings, "paramUseTimings");
            paramUseTimings.Name = "paramUseTimings";
            paramUseTimings.UseVisualStyleBackColor = true;
            paramUseTimings.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramMouseMoveTime
            // 
            resources.ApplyResources(paramMouseMoveTime, "paramMouseMoveTime");
            paramMouseMoveTime.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramMouseMoveTime.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramMouseMoveTime.Name = "paramMouseMoveTime";
            paramMouseMoveTime.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label15
            // 
            resources.ApplyResources(label15, "label15");
            label15.Name = "label15";
            // 
            // paramMouseActionTime
            // 
            resources.ApplyResources(paramMouseActionTime, "paramMouseActionTime");
            paramMouseActionTime.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramMouseActionTime.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramMouseActionTime.Name = "paramMouseActionTime";
            paramMouseActionTime.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label31
            // 
            resources.ApplyResources(label31, "label31");
            label31.Name = "label31";
            // 
            // paramSplitTime
            // 
            resources.ApplyResources(paramSplitTime, "paramSplitTime");
            paramSplitTime.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramSplitTime.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramSplitTime.Name = "paramSplitTime";
            paramSplitTime.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label14
            // 
            resources.ApplyResources(label14, "label14");
            label14.Name = "label14";
            // 
            // paramKeyActionTime
            // 
            resources.ApplyResources(paramKeyActionTime, "paramKeyActionTime");
            paramKeyActionTime.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramKeyActionTime.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramKeyActionTime.Name = "paramKeyActionTime";
            paramKeyActionTime.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label16
            // 
            resources.ApplyResources(label16, "label16");
            label16.Name = "label16";
            // 
            // groupBox5
            // 
            resources.ApplyResources(groupBox5, "groupBox5");
            groupBox5.Controls.Add(paramCoordinateMode);
            groupBox5.Controls.Add(label9);
            groupBox5.Controls.Add(paramEnableHl);
            groupBox5.Controls.Add(paramEnableScreenshots);
            groupBox5.Name = "groupBox5";
            groupBox5.TabStop = false;
            // 
            // paramCoordinateMode
            // 
            paramCoordinateMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            paramCoordinateMode.FormattingEnabled = true;
            paramCoordinateMode.Items.AddRange(new object[] {
                resources.GetString("paramCoordinateMode.Items"),
                resources.GetString("paramCoordinateMode.Items1"),
                resources.GetString("paramCoordinateMode.Items2")});
            resources.ApplyResources(paramCoordinateMode, "paramCoordinateMode");
            paramCoordinateMode.Name = "paramCoordinateMode";
            paramCoordinateMode.SelectedIndexChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // paramEnableHl
            // 
            resources.ApplyResources(paramEnableHl, "paramEnableHl");
            paramEnableHl.Name = "paramEnableHl";
            paramEnableHl.UseVisualStyleBackColor = true;
            paramEnableHl.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramEnableScreenshots
            // 
            resources.ApplyResources(paramEnableScreenshots, "paramEnableScreenshots");
            paramEnableScreenshots.Name = "paramEnableScreenshots";
            paramEnableScreenshots.UseVisualStyleBackColor = true;
            paramEnableScreenshots.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // tabPageCurrentRepo
            // 
            tabPageCurrentRepo.Controls.Add(groupBox4);
            resources.ApplyResources(tabPageCurrentRepo, "tabPageCurrentRepo");
            tabPageCurrentRepo.Name = "tabPageCurrentRepo";
            tabPageCurrentRepo.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            resources.ApplyResources(groupBox4, "groupBox4");
            groupBox4.Controls.Add(label26);
            groupBox4.Controls.Add(textBoxRepoOnlyClassName);
            groupBox4.Controls.Add(textBoxRepoOnlyNamespace);
            groupBox4.Controls.Add(label25);
            groupBox4.Name = "groupBox4";
            groupBox4.TabStop = false;
            // 
            // label26
            // 
            resources.ApplyResources(label26, "label26");
            label26.Name = "label26";
            // 
            // textBoxRepoOnlyClassName
            // 
            resources.ApplyResources(textBoxRepoOnlyClassName, "textBoxRepoOnlyClassName");
            textBoxRepoOnlyClassName.Name = "textBoxRepoOnlyClassName";
            textBoxRepoOnlyClassName.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // textBoxRepoOnlyNamespace
            // 
            resources.ApplyResources(textBoxRepoOnlyNamespace, "textBoxRepoOnlyNamespace");
            textBoxRepoOnlyNamespace.Name = "textBoxRepoOnlyNamespace";
            textBoxRepoOnlyNamespace.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label25
            // 
            resources.ApplyResources(label25, "label25");
            label25.Name = "label25";
            // 
            // tabPageRepo
            // 
            tabPageRepo.Controls.Add(groupBox10);
            tabPageRepo.Controls.Add(groupBox9);
            tabPageRepo.Controls.Add(groupBox8);
            resources.ApplyResources(tabPageRepo, "tabPageRepo");
            tabPageRepo.Name = "tabPageRepo";
            tabPageRepo.UseVisualStyleBackColor = true;
            // 
            // groupBox10
            // 
            resources.ApplyResources(groupBox10, "groupBox10");
            groupBox10.Controls.Add(label5);
            groupBox10.Controls.Add(paramClassnameRepo);
            groupBox10.Controls.Add(paramNamespaceRepo);
            groupBox10.Controls.Add(label6);
            groupBox10.Name = "groupBox10";
            groupBox10.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // paramClassnameRepo
            // 
            resources.ApplyResources(paramClassnameRepo, "paramClassnameRepo");
            paramClassnameRepo.Name = "paramClassnameRepo";
            paramClassnameRepo.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramNamespaceRepo
            // 
            resources.ApplyResources(paramNamespaceRepo, "paramNamespaceRepo");
            paramNamespaceRepo.Name = "paramNamespaceRepo";
            paramNamespaceRepo.TextChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // groupBox9
            // 
            resources.ApplyResources(groupBox9, "groupBox9");
            groupBox9.Controls.Add(paramAppFolderTimeout);
            groupBox9.Controls.Add(label1);
            groupBox9.Controls.Add(paramFolderTimeout);
            groupBox9.Controls.Add(paramItemTimeout);
            groupBox9.Controls.Add(label2);
            groupBox9.Controls.Add(label4);
            groupBox9.Name = "groupBox9";
            groupBox9.TabStop = false;
            // 
            // paramAppFolderTimeout
            // 
            resources.ApplyResources(paramAppFolderTimeout, "paramAppFolderTimeout");
            paramAppFolderTimeout.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramAppFolderTimeout.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramAppFolderTimeout.Name = "paramAppFolderTimeout";
            paramAppFolderTimeout.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // paramFolderTimeout
            // 
            resources.ApplyResources(paramFolderTimeout, "paramFolderTimeout");
            paramFolderTimeout.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramFolderTimeout.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramFolderTimeout.Name = "paramFolderTimeout";
            paramFolderTimeout.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // paramItemTimeout
            // 
            resources.ApplyResources(paramItemTimeout, "paramItemTimeout");
            paramItemTimeout.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            paramItemTimeout.Maximum = new decimal(new int[] { 60000000, 0, 0, 0 });
            paramItemTimeout.Name = "paramItemTimeout";
            paramItemTimeout.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // groupBox8
            // 
            resources.ApplyResources(groupBox8, "groupBox8");
            groupBox8.Controls.Add(paramUseAppFolderCache);
            groupBox8.Controls.Add(checkBoxFolderGen);
            groupBox8.Name = "groupBox8";
            groupBox8.TabStop = false;
            // 
            // paramUseAppFolderCache
            // 
            resources.ApplyResources(paramUseAppFolderCache, "paramUseAppFolderCache");
            paramUseAppFolderCache.Name = "paramUseAppFolderCache";
            paramUseAppFolderCache.UseVisualStyleBackColor = true;
            paramUseAppFolderCache.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // checkBoxFolderGen
            // 
            resources.ApplyResources(checkBoxFolderGen, "checkBoxFolderGen");
            checkBoxFolderGen.Name = "checkBoxFolderGen";
            checkBoxFolderGen.UseVisualStyleBackColor = true;
            checkBoxFolderGen.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // tabPageImaging
            // 
            tabPageImaging.Controls.Add(groupBox12);
            tabPageImaging.Controls.Add(groupBox11);
            resources.ApplyResources(tabPageImaging, "tabPageImaging");
            tabPageImaging.Name = "tabPageImaging";
            tabPageImaging.UseVisualStyleBackColor = true;
            // 
            // groupBox12
            // 
            resources.ApplyResources(groupBox12, "groupBox12");
            groupBox12.Controls.Add(comboBoxExpectedImages);
            groupBox12.Controls.Add(label37);
            groupBox12.Controls.Add(comboBoxSimilarity);
            groupBox12.Controls.Add(comboBoxScreenshot);
            groupBox12.Controls.Add(comboBoxDifferenceImages);
            groupBox12.Controls.Add(label24);
            groupBox12.Controls.Add(label27);
            groupBox12.Controls.Add(label33);
            groupBox12.Name = "groupBox12";
            groupBox12.TabStop = false;
            // 
            // comboBoxExpectedImages
            // 
            resources.ApplyResources(comboBoxExpectedImages, "comboBoxExpectedImages");
            comboBoxExpectedImages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxExpectedImages.FormattingEnabled = true;
            comboBoxExpectedImages.Name = "comboBoxExpectedImages";
            // 
            // label37
            // 
            resources.ApplyResources(label37, "label37");
            label37.Name = "label37";
            // 
            // comboBoxSimilarity
            // 
            resources.ApplyResources(comboBoxSimilarity, "comboBoxSimilarity");
            comboBoxSimilarity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxSimilarity.FormattingEnabled = true;
            comboBoxSimilarity.Name = "comboBoxSimilarity";
            comboBoxSimilarity.SelectedIndexChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // comboBoxScreenshot
            // 
            resources.ApplyResources(comboBoxScreenshot, "comboBoxScreenshot");
            comboBoxScreenshot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxScreenshot.FormattingEnabled = true;
            comboBoxScreenshot.Name = "comboBoxScreenshot";
            comboBoxScreenshot.SelectedIndexChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // comboBoxDifferenceImages
            // 
            resources.ApplyResources(comboBoxDifferenceImages, "comboBoxDifferenceImages");
            comboBoxDifferenceImages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxDifferenceImages.FormattingEnabled = true;
            comboBoxDifferenceImages.Name = "comboBoxDifferenceImages";
            comboBoxDifferenceImages.SelectedIndexChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label24
            // 
            resources.ApplyResources(label24, "label24");
            label24.Name = "label24";
            // 
            // label27
            // 
            resources.ApplyResources(label27, "label27");
            label27.Name = "label27";
            // 
            // label33
            // 
            resources.ApplyResources(label33, "label33");
            label33.Name = "label33";
            // 
            // groupBox11
            // 
            resources.ApplyResources(groupBox11, "groupBox11");
            groupBox11.Controls.Add(numericUpDownImagingTimeout);
            groupBox11.Controls.Add(label7);
            groupBox11.Controls.Add(checkBoxImagingBestMatch);
            groupBox11.Controls.Add(numericUpDownImagingDownsizeTargetCosts);
            groupBox11.Controls.Add(flagsEnumEditorImagingPreprocessing);
            groupBox11.Controls.Add(numericUpDownImagingSimilarity);
            groupBox11.Controls.Add(label36);
            groupBox11.Controls.Add(label34);
            groupBox11.Controls.Add(label35);
            groupBox11.Name = "groupBox11";
            groupBox11.TabStop = false;
            // 
            // numericUpDownImagingTimeout
            // 
            resources.ApplyResources(numericUpDownImagingTimeout, "numericUpDownImagingTimeout");
            numericUpDownImagingTimeout.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            numericUpDownImagingTimeout.Maximum = new decimal(new int[] { 360000, 0, 0, 0 });
            numericUpDownImagingTimeout.Name = "numericUpDownImagingTimeout";
            numericUpDownImagingTimeout.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // checkBoxImagingBestMatch
            // 
            resources.ApplyResources(checkBoxImagingBestMatch, "checkBoxImagingBestMatch");
            checkBoxImagingBestMatch.Name = "checkBoxImagingBestMatch";
            checkBoxImagingBestMatch.UseVisualStyleBackColor = true;
            checkBoxImagingBestMatch.CheckedChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // numericUpDownImagingDownsizeTargetCosts
            // 
            resources.ApplyResources(numericUpDownImagingDownsizeTargetCosts, "numericUpDownImagingDownsizeTargetCosts");
            numericUpDownImagingDownsizeTargetCosts.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownImagingDownsizeTargetCosts.Name = "numericUpDownImagingDownsizeTargetCosts";
            numericUpDownImagingDownsizeTargetCosts.Value = new decimal(new int[] { 100, 0, 0, 0 });
            numericUpDownImagingDownsizeTargetCosts.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // flagsEnumEditorImagingPreprocessing
            // 
            resources.ApplyResources(flagsEnumEditorImagingPreprocessing, "flagsEnumEditorImagingPreprocessing");
            flagsEnumEditorImagingPreprocessing.CheckOnClick = true;
            flagsEnumEditorImagingPreprocessing.Name = "flagsEnumEditorImagingPreprocessing";
            flagsEnumEditorImagingPreprocessing.ShowZeroFlag = false;
            flagsEnumEditorImagingPreprocessing.Sorted = true;
            flagsEnumEditorImagingPreprocessing.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // numericUpDownImagingSimilarity
            // 
            resources.ApplyResources(numericUpDownImagingSimilarity, "numericUpDownImagingSimilarity");
            numericUpDownImagingSimilarity.DecimalPlaces = 5;
            numericUpDownImagingSimilarity.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            numericUpDownImagingSimilarity.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownImagingSimilarity.Name = "numericUpDownImagingSimilarity";
            numericUpDownImagingSimilarity.ValueChanged += new System.EventHandler(CheckDirtyEventHandler);
            // 
            // label36
            // 
            resources.ApplyResources(label36, "label36");
            label36.Name = "label36";
            // 
            // label34
            // 
            resources.ApplyResources(label34, "label34");
            label34.Name = "label34";
            // 
            // label35
            // 
            resources.ApplyResources(label35, "label35");
            label35.Name = "label35";
            // 
            // tabPagePlugins
            // 
            tabPagePlugins.Controls.Add(propertyGridPluginSettings);
            tabPagePlugins.Controls.Add(radioButtonPluginsLocal);
            tabPagePlugins.Controls.Add(radioButtonPluginsSolution);
            resources.ApplyResources(tabPagePlugins, "tabPagePlugins");
            tabPagePlugins.Name = "tabPagePlugins";
            tabPagePlugins.UseVisualStyleBackColor = true;
            // 
            // propertyGridPluginSettings
            // 
            resources.ApplyResources(propertyGridPluginSettings, "propertyGridPluginSettings");
            propertyGridPluginSettings.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            propertyGridPluginSettings.LineColor = System.Drawing.SystemColors.ControlDark;
            propertyGridPluginSettings.Name = "propertyGridPluginSettings";
            propertyGridPluginSettings.ToolbarVisible = false;
            propertyGridPluginSettings.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(propertyGridPluginSettings_PropertyValueChanged);
            // 
            // radioButtonPluginsLocal
            // 
            resources.ApplyResources(radioButtonPluginsLocal, "radioButtonPluginsLocal");
            radioButtonPluginsLocal.Name = "radioButtonPluginsLocal";
            radioButtonPluginsLocal.TabStop = true;
            radioButtonPluginsLocal.UseVisualStyleBackColor = true;
            radioButtonPluginsLocal.CheckedChanged += new System.EventHandler(radioButtonPluginsLocal_CheckedChanged);
            // 
            // radioButtonPluginsSolution
            // 
            resources.ApplyResources(radioButtonPluginsSolution, "radioButtonPluginsSolution");
            radioButtonPluginsSolution.Checked = true;
            radioButtonPluginsSolution.Name = "radioButtonPluginsSolution";
            radioButtonPluginsSolution.TabStop = true;
            radioButtonPluginsSolution.UseVisualStyleBackColor = false;
            radioButtonPluginsSolution.CheckedChanged += new System.EventHandler(radioButtonPluginsSolution_CheckedChanged);
            // 
            // buttonRestore
            // 
            resources.ApplyResources(buttonRestore, "buttonRestore");
            buttonRestore.Name = "buttonRestore";
            buttonRestore.UseVisualStyleBackColor = true;
            buttonRestore.Click += new System.EventHandler(buttonRestore_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(buttonApply, "buttonApply");
            buttonApply.Name = "buttonApply";
            buttonApply.UseVisualStyleBackColor = true;
            buttonApply.Click += new System.EventHandler(buttonApply_Click);
            // 
            // label20
            // 
            resources.ApplyResources(label20, "label20");
            label20.Name = "label20";
            // 
            // label21
            // 
            resources.ApplyResources(label21, "label21");
            label21.Name = "label21";
            // 
            // label22
            // 
            resources.ApplyResources(label22, "label22");
            label22.Name = "label22";
            // 
            // buttonImport
            // 
            resources.ApplyResources(buttonImport, "buttonImport");
            buttonImport.Name = "buttonImport";
            buttonImport.UseVisualStyleBackColor = true;
            buttonImport.Click += new System.EventHandler(buttonImport_Click);
            // 
            // buttonExport
            // 
            resources.ApplyResources(buttonExport, "buttonExport");
            buttonExport.Name = "buttonExport";
            buttonExport.UseVisualStyleBackColor = true;
            buttonExport.Click += new System.EventHandler(buttonExport_Click);
            // 
            // topLabel
            // 
            resources.ApplyResources(topLabel, "topLabel");
            topLabel.BackColor = System.Drawing.Color.Transparent;
            topLabel.Image = Images.Settings_DefaultBright16;
            topLabel.Name = "topLabel";
            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources(pictureBoxLogo, "pictureBoxLogo");
            pictureBoxLogo.BackColor = System.Drawing.Color.Transparent;
            pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            pictureBoxLogo.Image = Images.Logo80x24;
            pictureBoxLogo.Name = "pictureBoxLogo";
            pictureBoxLogo.TabStop = false;
            pictureBoxLogo.MouseClick += new System.Windows.Forms.MouseEventHandler(pictureBoxLogo_MouseClick);
            // 
            // labelLocalSettings
            // 
            resources.ApplyResources(labelLocalSettings, "labelLocalSettings");
            labelLocalSettings.ForeColor = System.Drawing.SystemColors.ControlDark;
            labelLocalSettings.Name = "labelLocalSettings";
            // 
            // labelSolutionSettings
            // 
            resources.ApplyResources(labelSolutionSettings, "labelSolutionSettings");
            labelSolutionSettings.ForeColor = System.Drawing.SystemColors.ControlDark;
            labelSolutionSettings.Name = "labelSolutionSettings";
            // 
            // pictureBoxSettings
            // 
            resources.ApplyResources(pictureBoxSettings, "pictureBoxSettings");
            pictureBoxSettings.Image = Images.Info12;
            pictureBoxSettings.Name = "pictureBoxSettings";
            pictureBoxSettings.TabStop = false;
            toolTip.SetToolTip(pictureBoxSettings, resources.GetString("pictureBoxSettings.ToolTip"));
            // 
            // labelSolutionSettingsPostComment
            // 
            resources.ApplyResources(labelSolutionSettingsPostComment, "labelSolutionSettingsPostComment");
            labelSolutionSettingsPostComment.ForeColor = System.Drawing.SystemColors.ControlDark;
            labelSolutionSettingsPostComment.Name = "labelSolutionSettingsPostComment";
            // 
            // toolTip
            // 
            toolTip.AutoPopDelay = 10000;
            toolTip.ForeColor = System.Drawing.Color.Black;
            toolTip.InitialDelay = 500;
            toolTip.OwnerDraw = true;
            toolTip.ReshowDelay = 100;
            toolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(toolTip_Draw);
            // 
            // ConfigurationDialog
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.Window;
            BackgroundImage = Images.TopBarBackground4000x40;
            CancelButton = buttonCancel;
            Controls.Add(labelSolutionSettingsPostComment);
            Controls.Add(pictureBoxSettings);
            Controls.Add(labelSolutionSettings);
            Controls.Add(labelLocalSettings);
            Controls.Add(pictureBoxLogo);
            Controls.Add(topLabel);
            Controls.Add(buttonExport);
            Controls.Add(buttonImport);
            Controls.Add(buttonRestore);
            Controls.Add(buttonApply);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            Controls.Add(tabControl);
            DoubleBuffered = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConfigurationDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(ConfigurationDialog_FormClosing);
            Load += new System.EventHandler(ConfigurationDialog_Load);
            tabControl.ResumeLayout(false);
            tabPageGeneral.ResumeLayout(false);
            groupReport.ResumeLayout(false);
            groupReport.PerformLayout();
            groupRuntime.ResumeLayout(false);
            groupRuntime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxLicIcon).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxRuntimeWarning).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownTimeoutFactor).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownMaxMatchTextLen).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxNoLicense).EndInit();
            tabPageAdvanced.ResumeLayout(false);
            tabPageAdvanced.PerformLayout();
            groupBox13.ResumeLayout(false);
            groupBox13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackBarPathRobustness).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownPressSequencePreDelay).EndInit();
            tabPageCurrentRec.ResumeLayout(false);
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numCurRecTableRepeat).EndInit();
            ((System.ComponentModel.ISupportInitialize)numCurRecTableSpeed).EndInit();
            tabPageRecorder.ResumeLayout(false);
            groupBox7.ResumeLayout(false);
            groupBox7.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)paramMouseMoveTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)paramMouseActionTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)paramSplitTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)paramKeyActionTime).EndInit();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            tabPageCurrentRepo.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            tabPageRepo.ResumeLayout(false);
            groupBox10.ResumeLayout(false);
            groupBox10.PerformLayout();
            groupBox9.ResumeLayout(false);
            groupBox9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)paramAppFolderTimeout).EndInit();
            ((System.ComponentModel.ISupportInitialize)paramFolderTimeout).EndInit();
            ((System.ComponentModel.ISupportInitialize)paramItemTimeout).EndInit();
            groupBox8.ResumeLayout(false);
            groupBox8.PerformLayout();
            tabPageImaging.ResumeLayout(false);
            groupBox12.ResumeLayout(false);
            groupBox12.PerformLayout();
            groupBox11.ResumeLayout(false);
            groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagingTimeout).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagingDownsizeTargetCosts).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownImagingSimilarity).EndInit();
            tabPagePlugins.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSettings).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.TabPage tabPageRepo;
        private System.Windows.Forms.TabPage tabPageRecorder;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox paramNamespaceRepo;
        private System.Windows.Forms.CheckBox paramUseAppFolderCache;
        private System.Windows.Forms.NumericUpDown paramAppFolderTimeout;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown paramItemTimeout;
        private System.Windows.Forms.NumericUpDown paramFolderTimeout;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown paramMouseActionTime;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown paramMouseMoveTime;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox paramNamespaceRec;
        private System.Windows.Forms.NumericUpDown paramKeyActionTime;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TabPage tabPageCurrentRec;
        private System.Windows.Forms.TextBox textBoxCurRecClassName;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox textBoxCurRecNamespace;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TabPage tabPageCurrentRepo;
        private System.Windows.Forms.TextBox textBoxRepoOnlyClassName;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox textBoxRepoOnlyNamespace;
        private System.Windows.Forms.CheckBox checkBoxReplayGenReports;
        private System.Windows.Forms.CheckBox checkBoxReplayTurbo;
        private System.Windows.Forms.Button buttonRestore;
        private System.Windows.Forms.CheckBox checkBoxUseDefaultItemLogging;
        private System.Windows.Forms.CheckBox paramDefaultItemLoggingRec;
        private System.Windows.Forms.CheckBox paramGenerateReplayReportsRec;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.CheckBox checkBoxDefaultUseEnsureVisible;
        private System.Windows.Forms.CheckBox checkBoxAsynchronousDispatching;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.NumericUpDown numericUpDownPressSequencePreDelay;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxMatchTextLen;
        private System.Windows.Forms.CheckBox checkBoxFolderGen;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.NumericUpDown paramSplitTime;
        private System.Windows.Forms.Button buttonResetLimitations;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TabPage tabPageImaging;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.NumericUpDown numericUpDownImagingSimilarity;
        private FlagsEnumEditor flagsEnumEditorImagingPreprocessing;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.CheckBox checkBoxImagingBestMatch;
        private System.Windows.Forms.NumericUpDown numericUpDownImagingDownsizeTargetCosts;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.CheckBox checkBoxEnableBitBridge;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.CheckBox paramEnableScreenshots;
        private System.Windows.Forms.TextBox paramClassnameRec;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox paramClassnameRepo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonEditWeights;
        private System.Windows.Forms.Button buttonRawText;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.NumericUpDown numericUpDownImagingTimeout;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox paramEnableHl;
        private System.Windows.Forms.CheckBox checkBoxHiddenImageCapture;
        private System.Windows.Forms.TabPage tabPagePlugins;
        private System.Windows.Forms.PropertyGrid propertyGridPluginSettings;
        private System.Windows.Forms.CheckBox checkBoxDisableExpensiveAttributes;
        private System.Windows.Forms.NumericUpDown numericUpDownTimeoutFactor;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label labelNoLicense;
        private System.Windows.Forms.PictureBox pictureBoxNoLicense;
        private System.Windows.Forms.CheckBox checkBoxEnableUidSearch;
        private System.Windows.Forms.ComboBox paramCoordinateMode;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox checkBoxPointerCheckLocation;
        private System.Windows.Forms.Label topLabel;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.TabPage tabPageAdvanced;
        private System.Windows.Forms.CheckBox checkBoxUseUiaLauncher;
        private System.Windows.Forms.Button buttonDevices;
        private System.Windows.Forms.CheckBox checkBoxCompleteAncestorSnapshot;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown numCurRecTableSpeed;
        private System.Windows.Forms.NumericUpDown numCurRecTableRepeat;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox comboBoxRecorderMode;
        private System.Windows.Forms.Button buttonEditPathOptions;
        private System.Windows.Forms.CheckBox paramUseTimings;
        private System.Windows.Forms.Button buttonResetIgnoredDialogs;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox textBoxCurRecDescription;
        private System.Windows.Forms.CheckBox checkBoxSyncWithSpy;
        private System.Windows.Forms.CheckBox paramShowValidationWarnings;
        private System.Windows.Forms.CheckBox checkBoxEnableTelemetry;
        private System.Windows.Forms.RadioButton radioButtonPluginsLocal;
        private System.Windows.Forms.RadioButton radioButtonPluginsSolution;
        private System.Windows.Forms.Label labelLocalSettings;
        private System.Windows.Forms.Label labelSolutionSettings;
        private System.Windows.Forms.PictureBox pictureBoxSettings;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label labelSolutionSettingsPostComment;
        private System.Windows.Forms.LinkLabel llMoreInfo;
        private System.Windows.Forms.CheckBox paramKeystrokeOptimization;
        private System.Windows.Forms.GroupBox groupRuntime;
        private System.Windows.Forms.CheckBox checkBoxCopyRuntime;
        private System.Windows.Forms.PictureBox pictureBoxRuntimeWarning;
        private System.Windows.Forms.Label lRuntimeInformation;
        private System.Windows.Forms.PictureBox pictureBoxLicIcon;
        private System.Windows.Forms.Label lLicInformation;
        private System.Windows.Forms.Button buttonCopyLicenseInfo;
        private System.Windows.Forms.CheckBox checkBoxEnableImeHook;
        private System.Windows.Forms.CheckBox checkBoxInvisibleChars;
        private System.Windows.Forms.GroupBox groupReport;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.ComboBox comboBoxSimilarity;
        private System.Windows.Forms.ComboBox comboBoxScreenshot;
        private System.Windows.Forms.ComboBox comboBoxDifferenceImages;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.ComboBox comboBoxExpectedImages;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label38;
        private Ranorex.Controls.Utils.NoFocusBorderTrackBar trackBarPathRobustness;
        private System.Windows.Forms.Label labelEnableTelemetry;
        private System.Windows.Forms.CustomTabControl tabControl;
    }
}
