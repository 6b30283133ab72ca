using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Core;
using Ranorex.Core.Path;
using Ranorex.Plugin;
using static Ranorex.Imaging;
using static Ranorex.Validate;
using Ranorex.Core.Repository;
using Ranorex.Core.Recorder;
using Path = System.IO.Path;
using Ranorex.Core.Utils.IO;
using Ranorex.Core.Utils.Help;
using System.Drawing;
using Ranorex.Common.Types;
using Ranorex.Libs.Domain;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Controls.Properties;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    /// <summary>
    /// This dialog is used to control Ranorex configuration.
    /// </summary>
    public partial class ConfigurationDialog : System.Windows.Forms.Form
    {
        private static readonly List<Core.CaseInsensitiveString> IgnoreSetPropertyGridValuesFilter
            = new List<Core.CaseInsensitiveString>
                 {
                     new Core.CaseInsensitiveString("plugin.mobile.android.devices"),
                     new Core.CaseInsensitiveString("plugins.wpfnative.tree.WpfImprovedAlreadyForcedAsDefault"),
                     new Core.CaseInsensitiveString("plugins.wpfnative.applicationtrees"),
                 };

        readonly ConfigurationDialog.PluginSettingsWrapper pluginSettingsWrapper = new ConfigurationDialog.PluginSettingsWrapper(Core.Configuration.CustomConfigurationParameters);

        private readonly IScrolly propGridScrolly;
        private readonly IScrolly enumEditorScrolly;
        private readonly IScrolly textScrolly;

        private Core.Configuration config;
        private RecordTable currentRecordTable;
        private ElementRepository currentRepository;
        private bool showRecorderConfig;
        private bool showRepoConfig;
        private Dictionary<Core.CaseInsensitiveString, List<Control>> configParamToControlsMap = new Dictionary<Core.CaseInsensitiveString, List<Control>>();
        private bool nameSpaceEditingEnabled;
        private bool savingEnabled;
        private bool changesApplied;

        private const decimal DownsizeTargetCostsMultiplicator = 1000000;

        /// <summary>
        /// Constructs a new instance of the ConfigurationDialog.
        /// </summary>
        public ConfigurationDialog()
        {
            ControlsUtil.EnableResourceCaching();
            TheUnhandlerBox.EnableUnhandler();
            InitializeComponent();
            InitTelemetryLink();

            NameSpaceEditingEnabled = true;
            SavingEnabled = true;

            WinFormsThemeManager.SetupScrolly(propertyGridPluginSettings, out propGridScrolly);
            WinFormsThemeManager.SetupScrolly(flagsEnumEditorImagingPreprocessing, out enumEditorScrolly);
            WinFormsThemeManager.SetupScrolly(textBoxCurRecDescription, out textScrolly);
            WinFormsThemeManager.Apply(this);
            label30.ForeColor = WinFormsThemeManager.GrayText.Color;
        }

        private void InitTelemetryLink()
        {
            System.Windows.Forms.LinkLabel.Link link = new System.Windows.Forms.LinkLabel.Link();
            link.LinkData = "https://www.vendor.example/anonymous-usage-statistics";
            llMoreInfo.Links.Add(link);
        }

        #region Get/Set

        /// <summary>
        /// Gets or sets the Ranorex config as shown in the config dialog.
        /// </summary>
        public Core.Configuration Config
        {
            get { return config; }
            set { config = value; }
        }

        /// <summary>
        /// Gets or sets the Recordtable as shown in the config dialog.
        /// </summary>
        public RecordTable CurrentRecordTable
        {
            get { return currentRecordTable; }
            set { currentRecordTable = value; }
        }

        /// <summary>
        /// Gets or sets the repository as shown in the config dialog.
        /// </summary>
        public ElementRepository CurrentRepository
        {
            get { return currentRepository; }
            set { currentRepository = value; }
        }

        /// <summary>
        /// Gets or sets the element.
        /// </summary>
        public Ranorex.Core.Element CurrentElement { get; set; }

        /// <summary>
        /// Gets a value whether namespace editing is enabled.
        /// </summary>
        public bool NameSpaceEditingEnabled
        {
            get
            {
                return nameSpaceEditingEnabled;
            }
            set
            {
                nameSpaceEditingEnabled = value;
                paramNamespaceRec.Enabled = nameSpaceEditingEnabled;
                paramNamespaceRepo.Enabled = nameSpaceEditingEnabled;
                textBoxCurRecNamespace.Enabled = nameSpaceEditingEnabled;
                textBoxRepoOnlyNamespace.Enabled = nameSpaceEditingEnabled;
            }
        }

        /// <summary>
        /// Gets a value whether tab page Repository is shown.
        /// </summary>
        public bool ShowRepoConfig
        {
            get { return this.showRepoConfig; }
            set { this.showRepoConfig = value; }
        }

        /// <summary>
        /// Gets a value whether tab page Recorder is shown.
        /// </summary>
        public bool ShowRecorderConfig
        {
            get { return this.showRecorderConfig; }
            set { this.showRecorderConfig = value; }
        }

        /// <summary>
        /// Gets or sets whether dialog is in standalone mode.
        /// </summary>
        [Browsable(false)]
        public bool Standalone
        {
            get { return pictureBoxLogo.Visible; }
            set { pictureBoxLogo.Visible = value; }
        }

        internal bool SavingEnabled
        {
            get
            {
                return savingEnabled;
            }

            set
            {
                savingEnabled = value;
                buttonOk.Enabled = value;
                buttonApply.Enabled = value && CheckDirty();
                buttonRestore.Enabled = value;
                buttonImport.Enabled = value;
                buttonExport.Enabled = value;
            }
        }

        #endregion

        //when F1 is pressed, show the online help for this topic
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                HelpService.ShowOnlineHelp(HelpKeywords.RanorexSettings);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ConfigurationDialog_Load(object sender, EventArgs e)
        {
            if (!PluginManager.Instance.DefaultPluginsLoaded)
            {
                buttonRawText.Enabled = false;
                buttonEditWeights.Enabled = false;
                propertyGridPluginSettings.Enabled = false;
                pictureBoxNoLicense.Image = SystemIcons.Warning.ToBitmap();
                pictureBoxNoLicense.Visible = true;
                labelNoLicense.Visible = true;
            }

            if (!showRecorderConfig || config == null)
            {
                tabControl.TabPages.Remove(tabPageRecorder);
            }
            if (!showRepoConfig || config == null)
            {
                tabControl.TabPages.Remove(tabPageRepo);
            }
            if (currentRecordTable == null)
            {
                tabControl.TabPages.Remove(tabPageCurrentRec);
            }
            if (currentRepository == null)
            {
                tabControl.TabPages.Remove(tabPageCurrentRepo);
            }

            comboBoxRecorderMode.Items.Clear();
            comboBoxRecorderMode.Items.AddRange(new object[]
            {
                new WrapItem<RecordTable.RecorderMode>("Desktop & Web", RecordTable.RecorderMode.DesktopWeb),
                new WrapItem<RecordTable.RecorderMode>("Mobile", RecordTable.RecorderMode.Mobile),
                new WrapItem<RecordTable.RecorderMode>("Global", RecordTable.RecorderMode.Global)
            });
            comboBoxRecorderMode.SelectedIndex = 0;

            object[] options = new object[]
            {
                ResultOption.Never,
                ResultOption.Always,
                ResultOption.OnFail,
                ResultOption.OnSuccess
            };
            comboBoxDifferenceImages.Items.Clear();
            comboBoxDifferenceImages.Items.AddRange(options);
            comboBoxDifferenceImages.SelectedIndex = 0;
            comboBoxScreenshot.Items.Clear();
            comboBoxScreenshot.Items.AddRange(options);
            comboBoxScreenshot.SelectedIndex = 0;
            comboBoxSimilarity.Items.Clear();
            comboBoxSimilarity.Items.AddRange(options);
            comboBoxSimilarity.SelectedIndex = 0;
            comboBoxExpectedImages.Items.Clear();
            comboBoxExpectedImages.Items.AddRange(options);
            comboBoxExpectedImages.SelectedIndex = 0;

            SetGuiFromConfig();
            SelectFirstPluginSettingsCategory();

            MapConfigParamsToControls();
            HighlightSolutionSettingsParams();

            labelSolutionSettingsPostComment.Text = Properties.Resources.SettingsPostCommentOnYourMachine;
            toolTip.SetToolTip(pictureBoxSettings, Properties.Resources.SettingsNoSolutionTooltip);

            if (BaseServices.Ide.HasSolutionSettings)
            {
                if (BaseServices.Ide.SolutionName.HasValue)
                {
                    topLabel.Text = String.Format(topLabel.Text + " - " + BaseServices.Ide.SolutionName.Value);
                    toolTip.SetToolTip(pictureBoxSettings, Properties.Resources.SettingsSolutionLoadedToolTip);
                    labelSolutionSettingsPostComment.Text = Properties.Resources.SettingsPostCommentInYourSolution;
                    labelSolutionSettingsPostComment.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    toolTip.SetToolTip(pictureBoxSettings, Properties.Resources.SettingsTestExecutionLoadedToolTip);
                    labelSolutionSettingsPostComment.Text = Properties.Resources.SettingsPostCommentCurrentTestExe;
                    labelSolutionSettingsPostComment.ForeColor = System.Drawing.Color.Green;
                }
                topLabel.Image = Images.Settings_SolutionBright16;
                RawTextFlavor.Instance.UpdateFromConfig();
            }

            buttonDevices.Visible = !BaseServices.Ide.IsStudioMode;

            UpdateSolutionLicenseControls();

            UpdateTitle();
        }

        private void UpdateTitle()
        {
            string title = string.Empty;
            if (!string.IsNullOrEmpty(title))
                Text += " - " + title;
        }
        
        private void radioButtonPluginsSolution_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonPluginsSolution.Checked)
            {
                pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(false);
                pluginSettingsWrapper.SetValuesFromConfig(config);
                propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
                SelectFirstPluginSettingsCategory();
            }
        }

        private void radioButtonPluginsLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonPluginsLocal.Checked)
            {
                pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(true);
                pluginSettingsWrapper.SetValuesFromConfig(config);
                propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
                SelectFirstPluginSettingsCategory();
            }
        }

        private void SelectFirstPluginSettingsCategory()
        {
            // Select first tree node
            var item = propertyGridPluginSettings.SelectedGridItem;
            if (item == null)
                return;
            while (item.Parent != null)
                item = item.Parent;
            if (item.GridItems.Count > 0)
                item.GridItems[0].Select();
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tabPage = tabControl.SelectedTab;
            pictureBoxNoLicense.Parent = tabPage;
            labelNoLicense.Parent = tabPage;
            if ((tabPage == tabPageCurrentRec && currentRecordTable != null && currentRecordTable.IsReadOnly) ||
                (tabPage == tabPageCurrentRepo && currentRepository != null && currentRepository.IsReadOnly))
            {
                buttonRestore.Enabled = false;
            }
        }

        private void MapConfigParamsToControls()
        {
            configParamToControlsMap.Clear();

            foreach (var param in Core.Configuration.GlobalDefaults.GetConfigParams())
            {
                configParamToControlsMap.Add(param.Name, new List<Control>());
            }

            if (config != null)
            {
                configParamToControlsMap[config.Adapter.DefaultUseEnsureVisibleKey].Add(checkBoxDefaultUseEnsureVisible);
                configParamToControlsMap[config.RxPath.MaxMatchTextLenKey].Add(numericUpDownMaxMatchTextLen);
                configParamToControlsMap[config.RxPath.MaxMatchTextLenKey].Add(label29);
                configParamToControlsMap[config.Adapter.TimeoutFactorKey].Add(numericUpDownTimeoutFactor);
                configParamToControlsMap[config.Adapter.TimeoutFactorKey].Add(label8);
                configParamToControlsMap[config.Input.AsynchronousDispatchingKey].Add(checkBoxAsynchronousDispatching);
                configParamToControlsMap[config.Input.EnableImeHookKey].Add(checkBoxEnableImeHook);
                configParamToControlsMap[config.Pointer.CheckIsValidLocationKey].Add(checkBoxPointerCheckLocation);
                configParamToControlsMap[config.Tools.DisableAllExpensiveFlavorAttributesKey].Add(checkBoxDisableExpensiveAttributes);
                configParamToControlsMap[config.Keyboard.PressSequencePreDelayKey].Add(label28);
                configParamToControlsMap[config.Keyboard.PressSequencePreDelayKey].Add(numericUpDownPressSequencePreDelay);
                configParamToControlsMap[config.Tools.IgnoredTechnologyLimitationsKey].Add(buttonResetLimitations);
                configParamToControlsMap[config.Tools.IgnoredDialogsKey].Add(buttonResetIgnoredDialogs);
                configParamToControlsMap[config.Plugins.Win32.EnableBitBridgeKey].Add(checkBoxEnableBitBridge);
                configParamToControlsMap[config.Imaging.UseHiddenImageCaptureKey].Add(checkBoxHiddenImageCapture);
                configParamToControlsMap[config.RxPath.EnableUidSearchKey].Add(checkBoxEnableUidSearch);
                configParamToControlsMap[config.Tools.UseUiaLauncherKey].Add(checkBoxUseUiaLauncher);
                configParamToControlsMap[config.Tools.SyncRepoSelectionWithSpyKey].Add(checkBoxSyncWithSpy);
                configParamToControlsMap[config.Spy.CompleteAncestorSnapshotKey].Add(checkBoxCompleteAncestorSnapshot);
                configParamToControlsMap[config.RxPath.WeightsKey].Add(buttonEditWeights);
                configParamToControlsMap[config.RxPath.PathBuildOptionsKey].Add(buttonEditPathOptions);
                configParamToControlsMap[config.RxPath.PathBuildOptionsKey].Add(groupBox13);
                configParamToControlsMap[config.Plugins.RawTextWhiteListKey].Add(buttonRawText);

                configParamToControlsMap[config.Report.ShowInvisibleCharactersKey].Add(checkBoxInvisibleChars);
                configParamToControlsMap[config.Report.ShowInvisibleCharactersKey].Add(groupReport);

                if (showRecorderConfig)
                {
                    configParamToControlsMap[config.Recorder.GeneratedCodeClassNameKey].Add(paramClassnameRec);
                    configParamToControlsMap[config.Recorder.GeneratedCodeNamespaceKey].Add(paramNamespaceRec);
                    configParamToControlsMap[config.Recorder.EnableCoordinatesKey].Add(paramCoordinateMode);
                    configParamToControlsMap[config.Recorder.EnableCoordinatesKey].Add(label9);
                    configParamToControlsMap[config.Recorder.MouseMoveTimeKey].Add(paramMouseMoveTime);
                    configParamToControlsMap[config.Recorder.MouseMoveTimeKey].Add(label15);
                    configParamToControlsMap[config.Recorder.MouseActionTimeKey].Add(paramMouseActionTime);
                    configParamToControlsMap[config.Recorder.MouseActionTimeKey].Add(label14);
                    configParamToControlsMap[config.Recorder.KeyActionTimeKey].Add(paramKeyActionTime);
                    configParamToControlsMap[config.Recorder.KeyActionTimeKey].Add(label16);
                    configParamToControlsMap[config.Recorder.UseDefaultLoggingKey].Add(paramDefaultItemLoggingRec);
                    configParamToControlsMap[config.Recorder.ReplayGenerateReportKey].Add(paramGenerateReplayReportsRec);
                    configParamToControlsMap[config.Recorder.EnableValidationWarningsKey].Add(paramShowValidationWarnings);
                    configParamToControlsMap[config.Recorder.KeySequenceSplitTimeKey].Add(paramSplitTime);
                    configParamToControlsMap[config.Recorder.KeySequenceSplitTimeKey].Add(label31);
                    configParamToControlsMap[config.Recorder.EnableScreenshotsKey].Add(paramEnableScreenshots);
                    configParamToControlsMap[config.Recorder.EnableHighlightKey].Add(paramEnableHl);
                    configParamToControlsMap[config.Recorder.UseKeystrokeOptimizationKey].Add(paramKeystrokeOptimization);
                    configParamToControlsMap[config.Recorder.UseConfiguredTimingsOnRecordKey].Add(paramUseTimings);
                    configParamToControlsMap[config.Recorder.UseConfiguredTimingsOnRecordKey].Add(groupBox6);
                }

                if (showRepoConfig)
                {
                    configParamToControlsMap[config.Repository.GeneratedCodeClassNameKey].Add(paramClassnameRepo);
                    configParamToControlsMap[config.Repository.GeneratedCodeNamespaceKey].Add(paramNamespaceRepo);
                    configParamToControlsMap[config.Repository.UseAppFolderCacheKey].Add(paramUseAppFolderCache);
                    configParamToControlsMap[config.Repository.AutoGenerateFoldersKey].Add(checkBoxFolderGen);
                    configParamToControlsMap[config.Repository.AutoGenerateFoldersKey].Add(groupBox8);
                    configParamToControlsMap[config.Repository.AppFolderTimeoutKey].Add(paramAppFolderTimeout);
                    configParamToControlsMap[config.Repository.AppFolderTimeoutKey].Add(label1);
                    configParamToControlsMap[config.Repository.FolderTimeoutKey].Add(paramFolderTimeout);
                    configParamToControlsMap[config.Repository.FolderTimeoutKey].Add(label2);
                    configParamToControlsMap[config.Repository.ItemTimeoutKey].Add(paramItemTimeout);
                    configParamToControlsMap[config.Repository.ItemTimeoutKey].Add(label4);
                    configParamToControlsMap[config.Repository.ItemTimeoutKey].Add(groupBox9);
                }

                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(checkBoxImagingBestMatch);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(numericUpDownImagingDownsizeTargetCosts);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label36);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(flagsEnumEditorImagingPreprocessing);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label35);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(numericUpDownImagingSimilarity);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label34);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(numericUpDownImagingTimeout);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label7);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(groupBox11);

                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label27);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(comboBoxDifferenceImages);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label24);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(comboBoxScreenshot);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label33);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(comboBoxSimilarity);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(label37);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(comboBoxExpectedImages);
                configParamToControlsMap[config.Imaging.DefaultFindOptionsKey].Add(groupBox12);

                configParamToControlsMap[config.Telemetry.TelemetryEnabledKey].Add(checkBoxEnableTelemetry);
                configParamToControlsMap[Ranorex.Core.Configuration.TestExecutionConfiguration.CopyRuntimeToOutputKey].Add(checkBoxCopyRuntime);
                configParamToControlsMap[Ranorex.Core.Configuration.TestExecutionConfiguration.CopyRuntimeToOutputKey].Add(groupRuntime);
            }
        }

        private void HighlightSolutionSettingsParams()
        {
            foreach (var param in Core.Configuration.GlobalDefaults.GetConfigParams())
            {
                if (!param.Local)
                {
                    foreach (Control control in configParamToControlsMap[param.Name])
                    {
                        control.Font = new Font(control.Font, FontStyle.Italic);
                    }
                }
            }
        }

        private void SetGuiFromConfig()
        {
            if (config != null)
            {
                checkBoxDefaultUseEnsureVisible.Checked = config.Adapter.DefaultUseEnsureVisible;
                numericUpDownMaxMatchTextLen.Value = config.RxPath.MaxMatchTextLen;
                numericUpDownTimeoutFactor.Value = (decimal)config.Adapter.TimeoutFactor;
                checkBoxAsynchronousDispatching.Checked = config.Input.AsynchronousDispatching;
                checkBoxEnableImeHook.Checked = config.Input.EnableImeHook;
                checkBoxPointerCheckLocation.Checked = config.Pointer.CheckIsValidLocation;
                checkBoxDisableExpensiveAttributes.Checked = config.Tools.DisableAllExpensiveFlavorAttributes;
                numericUpDownPressSequencePreDelay.Value = (decimal)Duration.ToMilliseconds(config.Keyboard.PressSequencePreDelay);
                trackBarPathRobustness.Value = PathBuildOptions.CreateFromConfig(config).CostQuantileAsPercent;
                buttonResetLimitations.Enabled = config.Tools.IgnoredTechnologyLimitations.Length != 0;
                buttonResetIgnoredDialogs.Enabled = config.Tools.IgnoredDialogs.Length != 0;
                checkBoxEnableBitBridge.Checked = config.Plugins.Win32.EnableBitBridge;
                checkBoxHiddenImageCapture.Checked = config.Imaging.UseHiddenImageCapture;
                checkBoxEnableUidSearch.Checked = config.RxPath.EnableUidSearch;
                checkBoxUseUiaLauncher.Checked = config.Tools.UseUiaLauncher;
                checkBoxSyncWithSpy.Checked = config.Tools.SyncRepoSelectionWithSpy;
                checkBoxCompleteAncestorSnapshot.Checked = config.Spy.CompleteAncestorSnapshot;
                checkBoxInvisibleChars.Checked = config.Report.ShowInvisibleCharacters;

                if (showRecorderConfig)
                {
                    paramClassnameRec.Text = config.Recorder.GeneratedCodeClassName;
                    paramNamespaceRec.Text = config.Recorder.GeneratedCodeNamespace;
                    paramCoordinateMode.SelectedIndex = config.Recorder.EnableCoordinates ? (int)config.Recorder.CoordinateMode : 0;
                    paramMouseMoveTime.Value = (decimal)Duration.ToMilliseconds(config.Recorder.MouseMoveTime);
                    paramMouseActionTime.Value = (decimal)Duration.ToMilliseconds(config.Recorder.MouseActionTime);
                    paramKeyActionTime.Value = (decimal)Duration.ToMilliseconds(config.Recorder.KeyActionTime);
                    paramDefaultItemLoggingRec.Checked = config.Recorder.UseDefaultLogging;
                    paramGenerateReplayReportsRec.Checked = config.Recorder.ReplayGenerateReport;
                    paramShowValidationWarnings.Checked = config.Recorder.EnableValidationWarnings;
                    paramSplitTime.Value = (decimal)Duration.ToMilliseconds(config.Recorder.KeySequenceSplitTime);
                    paramEnableScreenshots.Checked = config.Recorder.EnableScreenshots;
                    paramEnableHl.Checked = config.Recorder.EnableHighlight;
                    paramUseTimings.Checked = config.Recorder.UseConfiguredTimingsOnRecord;
                    paramKeystrokeOptimization.Checked = config.Recorder.UseKeystrokeOptimization;
                }
                if (showRepoConfig)
                {
                    paramClassnameRepo.Text = config.Repository.GeneratedCodeClassName;
                    paramNamespaceRepo.Text = config.Repository.GeneratedCodeNamespace;
                    paramUseAppFolderCache.Checked = config.Repository.UseAppFolderCache;
                    checkBoxFolderGen.Checked = config.Repository.AutoGenerateFolders;
                    paramAppFolderTimeout.Value = (decimal)Duration.ToMilliseconds(config.Repository.AppFolderTimeout);
                    paramFolderTimeout.Value = (decimal)Duration.ToMilliseconds(config.Repository.FolderTimeout);
                    paramItemTimeout.Value = (decimal)Duration.ToMilliseconds(config.Repository.ItemTimeout);
                }
                SetImagingGui(config.Imaging.DefaultFindOptions, config.Validation.DefaultOptions);

                // plugin settings
                var local = radioButtonPluginsLocal.Checked;
                pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(local);
                pluginSettingsWrapper.SetValuesFromConfig(config);
                propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
            }

            if (currentRecordTable != null)
            {
                var readonly_recordTable = currentRecordTable.IsReadOnly;
                textBoxCurRecDescription.Enabled = !readonly_recordTable;
                textBoxCurRecClassName.Enabled = !readonly_recordTable;
                textBoxCurRecNamespace.Enabled = !readonly_recordTable && NameSpaceEditingEnabled;
                checkBoxReplayTurbo.Enabled = !readonly_recordTable;
                checkBoxReplayGenReports.Enabled = !readonly_recordTable;
                checkBoxUseDefaultItemLogging.Enabled = !readonly_recordTable;
                numCurRecTableSpeed.Enabled = !readonly_recordTable;
                numCurRecTableRepeat.Enabled = !readonly_recordTable;
                comboBoxRecorderMode.Enabled = !readonly_recordTable;

                textBoxCurRecDescription.Text = currentRecordTable.Description;
                textBoxCurRecClassName.Text = currentRecordTable.GeneratedCodeClassName;
                textBoxCurRecNamespace.Text = currentRecordTable.GeneratedCodeNamespace;
                checkBoxReplayTurbo.Checked = currentRecordTable.ReplayEnableTurboMode;
                numCurRecTableSpeed.Value = (decimal)currentRecordTable.SpeedFactor;
                numCurRecTableRepeat.Value = currentRecordTable.RepeatCount;
                checkBoxReplayGenReports.Checked = currentRecordTable.ReplayGenerateReport;
                checkBoxUseDefaultItemLogging.Checked = currentRecordTable.UseDefaultItemLogging;
                comboBoxRecorderMode.SelectedItem = new WrapItem<RecordTable.RecorderMode>(null, currentRecordTable.RecordingMode);
            }
            if (currentRepository != null)
            {
                textBoxRepoOnlyClassName.Enabled = !currentRepository.IsReadOnly;
                textBoxRepoOnlyNamespace.Enabled = (!currentRepository.IsReadOnly) && NameSpaceEditingEnabled;

                textBoxRepoOnlyClassName.Text = currentRepository.GeneratedCodeClassName;
                textBoxRepoOnlyNamespace.Text = currentRepository.GeneratedCodeNamespace;
            }

            checkBoxEnableTelemetry.Visible = Libs.FeatureFlags.Telemetry;
            checkBoxEnableTelemetry.Checked = Core.Configuration.Current.Telemetry.Enabled;
            checkBoxEnableTelemetry.Enabled = !Core.Configuration.TelemetryConfiguration.IsMandatory;

            SetRuntimeSettingsFromConfig();

            CheckDirty();
        }

        private void SetRuntimeSettingsFromConfig()
        {
            checkBoxCopyRuntime.Checked = Core.Configuration.Current.TestExecution.CopyRuntimeToOutput;

            bool sdkExists = Libs.RanorexEnvironment.TryGetRanorexRuntimePath(out var _);
            lRuntimeInformation.Visible = !sdkExists;
            pictureBoxRuntimeWarning.Visible = !sdkExists;
        }

        private bool SetConfigFromGui()
        {
            try
            {
                if (config != null)
                {
                    // general settings
                    config.Adapter.DefaultUseEnsureVisible = checkBoxDefaultUseEnsureVisible.Checked;
                    config.RxPath.MaxMatchTextLen = (int)numericUpDownMaxMatchTextLen.Value;
                    config.Adapter.TimeoutFactor = (double)numericUpDownTimeoutFactor.Value;
                    config.Input.AsynchronousDispatching = checkBoxAsynchronousDispatching.Checked;
                    config.Input.EnableImeHook = checkBoxEnableImeHook.Checked;
                    config.Pointer.CheckIsValidLocation = checkBoxPointerCheckLocation.Checked;
                    config.Tools.DisableAllExpensiveFlavorAttributes = checkBoxDisableExpensiveAttributes.Checked;
                    config.Keyboard.PressSequencePreDelay = Duration.FromMilliseconds((int)numericUpDownPressSequencePreDelay.Value);
                    PathBuildOptions pathBuildOptions = PathBuildOptions.CreateFromConfig(this.config);
                    pathBuildOptions.CostQuantile = 1.0 - trackBarPathRobustness.Value / 100.0;
                    pathBuildOptions.SetToConfig(this.config);
                    if (!buttonResetLimitations.Enabled)
                    {
                        config.Tools.IgnoredTechnologyLimitations = new string[0];
                    }
                    if (!buttonResetIgnoredDialogs.Enabled)
                    {
                        config.Tools.IgnoredDialogs = new string[0];
                    }
                    config.Plugins.Win32.EnableBitBridge = checkBoxEnableBitBridge.Checked;
                    config.Imaging.UseHiddenImageCapture = checkBoxHiddenImageCapture.Checked;
                    config.RxPath.EnableUidSearch = checkBoxEnableUidSearch.Checked;
                    config.Tools.UseUiaLauncher = checkBoxUseUiaLauncher.Checked;
                    config.Tools.SyncRepoSelectionWithSpy = checkBoxSyncWithSpy.Checked;
                    config.Spy.CompleteAncestorSnapshot = checkBoxCompleteAncestorSnapshot.Checked;
                    config.Report.ShowInvisibleCharacters = checkBoxInvisibleChars.Checked;

                    if (showRecorderConfig)
                    {
                        // recorder settings
                        config.Recorder.GeneratedCodeClassName = paramClassnameRec.Text;
                        config.Recorder.GeneratedCodeNamespace = paramNamespaceRec.Text;
                        config.Recorder.EnableCoordinates = paramCoordinateMode.SelectedIndex > 0;
                        config.Recorder.CoordinateMode = (Core.Recorder.Recorder.CoordinateMode)paramCoordinateMode.SelectedIndex;
                        config.Recorder.MouseMoveTime = Duration.FromMilliseconds((int)paramMouseMoveTime.Value);
                        config.Recorder.MouseActionTime = Duration.FromMilliseconds((int)paramMouseActionTime.Value);
                        config.Recorder.KeyActionTime = Duration.FromMilliseconds((int)paramKeyActionTime.Value);
                        config.Recorder.UseDefaultLogging = paramDefaultItemLoggingRec.Checked;
                        config.Recorder.ReplayGenerateReport = paramGenerateReplayReportsRec.Checked;
                        config.Recorder.EnableValidationWarnings = paramShowValidationWarnings.Checked;
                        config.Recorder.KeySequenceSplitTime = Duration.FromMilliseconds((int)paramSplitTime.Value);
                        config.Recorder.EnableScreenshots = paramEnableScreenshots.Checked;
                        config.Recorder.EnableHighlight = paramEnableHl.Checked;
                        config.Recorder.UseConfiguredTimingsOnRecord = paramUseTimings.Checked;
                        config.Recorder.UseKeystrokeOptimization = paramKeystrokeOptimization.Checked;
                    }

                    if (showRepoConfig)
                    {
                        // repository generator settings
                        config.Repository.GeneratedCodeClassName = paramClassnameRepo.Text;
                        config.Repository.GeneratedCodeNamespace = paramNamespaceRepo.Text;
                        config.Repository.UseAppFolderCache = paramUseAppFolderCache.Checked;
                        config.Repository.AppFolderTimeout = Duration.FromMilliseconds((int)paramAppFolderTimeout.Value);
                        config.Repository.FolderTimeout = Duration.FromMilliseconds((int)paramFolderTimeout.Value);
                        config.Repository.ItemTimeout = Duration.FromMilliseconds((int)paramItemTimeout.Value);
                        config.Repository.AutoGenerateFolders = checkBoxFolderGen.Checked;
                    }

                    // imaging tab
                    var findOptions = new FindOptions()
                    {
                        BestMatch = checkBoxImagingBestMatch.Checked,
                        DownsizeTargetCosts =
                            (double)(numericUpDownImagingDownsizeTargetCosts.Value * DownsizeTargetCostsMultiplicator),
                        Preprocessing = (Preprocessings)flagsEnumEditorImagingPreprocessing.Value,
                        Similarity = (double)numericUpDownImagingSimilarity.Value,
                        Timeout = Duration.FromMilliseconds((int)numericUpDownImagingTimeout.Value),
                    };
                    config.Imaging.DefaultFindOptions = findOptions;

                    // validation report tab
                    var validateOptions = new Options()
                    {
                        ReportDifferenceImages = (ResultOption)comboBoxDifferenceImages.SelectedItem,
                        ReportScreenshot = (ResultOption)comboBoxScreenshot.SelectedItem,
                        ReportSimilarity = (ResultOption)comboBoxSimilarity.SelectedItem,
                        ReportExpectedAndActualImages = (ResultOption)comboBoxExpectedImages.SelectedItem,
                    };
                    config.Validation.DefaultOptions = validateOptions;


                    // plugin settings
                    pluginSettingsWrapper.SetConfigFromValues(config);
                    pluginSettingsWrapper.StoreNLogPropertiesValues();
                }

                if (currentRecordTable != null && !currentRecordTable.IsReadOnly)
                {
                    currentRecordTable.Description = textBoxCurRecDescription.Text;
                    currentRecordTable.GeneratedCodeClassName = textBoxCurRecClassName.Text;
                    currentRecordTable.GeneratedCodeNamespace = textBoxCurRecNamespace.Text;
                    currentRecordTable.ReplayEnableTurboMode = checkBoxReplayTurbo.Checked;
                    currentRecordTable.ReplayGenerateReport = checkBoxReplayGenReports.Checked;
                    currentRecordTable.UseDefaultItemLogging = checkBoxUseDefaultItemLogging.Checked;
                    currentRecordTable.SpeedFactor = (double)Math.Round(numCurRecTableSpeed.Value, 2);
                    currentRecordTable.RepeatCount = (int)numCurRecTableRepeat.Value;
                    currentRecordTable.RecordingMode = ((WrapItem<RecordTable.RecorderMode>)comboBoxRecorderMode.SelectedItem).Value;
                }

                if (currentRepository != null && !currentRepository.IsReadOnly)
                {
                    currentRepository.GeneratedCodeClassName = textBoxRepoOnlyClassName.Text;
                    currentRepository.GeneratedCodeNamespace = textBoxRepoOnlyNamespace.Text;
                }

                // misc settings
                Core.Configuration.Current.Telemetry.Enabled = checkBoxEnableTelemetry.Checked;
                Core.Configuration.Current.TestExecution.CopyRuntimeToOutput = checkBoxCopyRuntime.Checked;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Libs.ExceptionHelper.GetExceptionFullMessage(ex), "Failed to set configuration values", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            SetGuiFromConfig();

            return true;
        }

        /// <summary>
        /// Determine whether there are unsaved changes in the dialog.
        /// </summary>
        private bool CheckDirty()
        {
            bool isDirty = false;

            if (config != null)
            {
                isDirty = config.Dirty;

                // general settings
                if (config.Adapter.DefaultUseEnsureVisible != checkBoxDefaultUseEnsureVisible.Checked)
                    isDirty = true;
                if (config.RxPath.MaxMatchTextLen != (int)numericUpDownMaxMatchTextLen.Value)
                    isDirty = true;
                if ((decimal)config.Adapter.TimeoutFactor != numericUpDownTimeoutFactor.Value)
                    isDirty = true;
                if (config.Input.AsynchronousDispatching != checkBoxAsynchronousDispatching.Checked)
                    isDirty = true;
                if (config.Input.EnableImeHook != checkBoxEnableImeHook.Checked)
                    isDirty = true;
                if (config.Pointer.CheckIsValidLocation != checkBoxPointerCheckLocation.Checked)
                    isDirty = true;
                if (config.Tools.DisableAllExpensiveFlavorAttributes != checkBoxDisableExpensiveAttributes.Checked)
                    isDirty = true;
                if (config.Keyboard.PressSequencePreDelay != Duration.FromMilliseconds((int)numericUpDownPressSequencePreDelay.Value))
                    isDirty = true;
                if ((!buttonResetLimitations.Enabled && config.Tools.IgnoredTechnologyLimitations.Length != 0) ||
                    (!buttonResetIgnoredDialogs.Enabled && config.Tools.IgnoredDialogs.Length != 0))
                    isDirty = true;
                if (config.Plugins.Win32.EnableBitBridge != checkBoxEnableBitBridge.Checked)
                    isDirty = true;
                if (config.Imaging.UseHiddenImageCapture != checkBoxHiddenImageCapture.Checked)
                    isDirty = true;
                if (config.RxPath.EnableUidSearch != checkBoxEnableUidSearch.Checked)
                    isDirty = true;
                if (config.Tools.UseUiaLauncher != checkBoxUseUiaLauncher.Checked)
                    isDirty = true;
                if (config.Tools.SyncRepoSelectionWithSpy != checkBoxSyncWithSpy.Checked)
                    isDirty = true;
                if (config.Spy.CompleteAncestorSnapshot != checkBoxCompleteAncestorSnapshot.Checked)
                    isDirty = true;
                if (config.Report.ShowInvisibleCharacters != checkBoxInvisibleChars.Checked)
                    isDirty = true;
                if (PathBuildOptions.CreateFromConfig(config).CostQuantileAsPercent != trackBarPathRobustness.Value)
                    isDirty = true;

                if (!isDirty && showRecorderConfig)
                {
                    // recorder settings
                    if (config.Recorder.GeneratedCodeClassName != paramClassnameRec.Text)
                        isDirty = true;
                    else if (config.Recorder.GeneratedCodeNamespace != paramNamespaceRec.Text)
                        isDirty = true;
                    else if (config.Recorder.EnableCoordinates != (paramCoordinateMode.SelectedIndex > 0))
                        isDirty = true;
                    else if ((int)config.Recorder.CoordinateMode != paramCoordinateMode.SelectedIndex)
                        isDirty = true;
                    else if (config.Recorder.MouseMoveTime != Duration.FromMilliseconds((int)paramMouseMoveTime.Value))
                        isDirty = true;
                    else if (config.Recorder.MouseActionTime != Duration.FromMilliseconds((int)paramMouseActionTime.Value))
                        isDirty = true;
                    else if (config.Recorder.KeyActionTime != Duration.FromMilliseconds((int)paramKeyActionTime.Value))
                        isDirty = true;
                    else if (config.Recorder.UseDefaultLogging != paramDefaultItemLoggingRec.Checked)
                        isDirty = true;
                    else if (config.Recorder.ReplayGenerateReport != paramGenerateReplayReportsRec.Checked)
                        isDirty = true;
                    else if (config.Recorder.EnableValidationWarnings != paramShowValidationWarnings.Checked)
                        isDirty = true;
                    else if (config.Recorder.KeySequenceSplitTime != Duration.FromMilliseconds((int)paramSplitTime.Value))
                        isDirty = true;
                    else if (config.Recorder.EnableScreenshots != paramEnableScreenshots.Checked)
                        isDirty = true;
                    else if (config.Recorder.EnableHighlight != paramEnableHl.Checked)
                        isDirty = true;
                    else if (config.Recorder.UseConfiguredTimingsOnRecord != paramUseTimings.Checked)
                        isDirty = true;
                    else if (config.Recorder.UseKeystrokeOptimization != paramKeystrokeOptimization.Checked)
                        isDirty = true;
                }

                if (!isDirty && showRepoConfig)
                {
                    // repository generator settings
                    if (config.Repository.GeneratedCodeClassName != paramClassnameRepo.Text)
                        isDirty = true;
                    else if (config.Repository.GeneratedCodeNamespace != paramNamespaceRepo.Text)
                        isDirty = true;
                    else if (config.Repository.UseAppFolderCache != paramUseAppFolderCache.Checked)
                        isDirty = true;
                    else if (config.Repository.AppFolderTimeout != Duration.FromMilliseconds((int)paramAppFolderTimeout.Value))
                        isDirty = true;
                    else if (config.Repository.FolderTimeout != Duration.FromMilliseconds((int)paramFolderTimeout.Value))
                        isDirty = true;
                    else if (config.Repository.ItemTimeout != Duration.FromMilliseconds((int)paramItemTimeout.Value))
                        isDirty = true;
                    else if (config.Repository.AutoGenerateFolders != checkBoxFolderGen.Checked)
                        isDirty = true;
                }

                // imaging tab
                if (!isDirty)
                {
                    var findOptions = config.Imaging.DefaultFindOptions;
                    if (findOptions.BestMatch != checkBoxImagingBestMatch.Checked)
                        isDirty = true;
                    else if (findOptions.DownsizeTargetCosts !=
                             (double)(numericUpDownImagingDownsizeTargetCosts.Value * DownsizeTargetCostsMultiplicator))
                        isDirty = true;
                    else if (findOptions.Preprocessing != (Preprocessings)(flagsEnumEditorImagingPreprocessing.Value ?? findOptions.Preprocessing))
                        isDirty = true;
                    else if (findOptions.Similarity != (double)numericUpDownImagingSimilarity.Value)
                        isDirty = true;
                    else if (findOptions.Timeout != Duration.FromMilliseconds((int)numericUpDownImagingTimeout.Value))
                        isDirty = true;
                }

                // validation report tab
                if (!isDirty)
                {
                    var validateOptions = config.Validation.DefaultOptions;
                    if (validateOptions.ReportDifferenceImages != (ResultOption)comboBoxDifferenceImages.SelectedItem)
                        isDirty = true;
                    else if (validateOptions.ReportScreenshot != (ResultOption)comboBoxScreenshot.SelectedItem)
                        isDirty = true;
                    else if (validateOptions.ReportSimilarity != (ResultOption)comboBoxSimilarity.SelectedItem)
                        isDirty = true;
                    else if (validateOptions.ReportExpectedAndActualImages != (ResultOption)comboBoxExpectedImages.SelectedItem)
                        isDirty = true;
                }

                if (!isDirty)
                {
                    isDirty = pluginSettingsWrapper.IsDirty(config);
                }

                isDirty |= !(config.Telemetry.Enabled == checkBoxEnableTelemetry.Checked);
                isDirty |= !(config.TestExecution.CopyRuntimeToOutput == checkBoxCopyRuntime.Checked);
            }

            if (!isDirty && currentRecordTable != null && !currentRecordTable.IsReadOnly)
            {
                if (currentRecordTable.Description != textBoxCurRecDescription.Text)
                    isDirty = true;
                else if (currentRecordTable.GeneratedCodeClassName != textBoxCurRecClassName.Text)
                    isDirty = true;
                else if (currentRecordTable.GeneratedCodeNamespace != textBoxCurRecNamespace.Text)
                    isDirty = true;
                else if (currentRecordTable.ReplayEnableTurboMode != checkBoxReplayTurbo.Checked)
                    isDirty = true;
                else if (currentRecordTable.ReplayGenerateReport != checkBoxReplayGenReports.Checked)
                    isDirty = true;
                else if (currentRecordTable.UseDefaultItemLogging != checkBoxUseDefaultItemLogging.Checked)
                    isDirty = true;
                else if (!Libs.MathEx.PseudoEquals(currentRecordTable.SpeedFactor, (double)numCurRecTableSpeed.Value, 0.01 / (RecordTable.MaxSpeedFactor * 2)))
                    isDirty = true;
                else if (currentRecordTable.RepeatCount != (int)numCurRecTableRepeat.Value)
                    isDirty = true;
                else if (currentRecordTable.RecordingMode != ((WrapItem<RecordTable.RecorderMode>)comboBoxRecorderMode.SelectedItem).Value)
                    isDirty = true;
            }

            if (!isDirty && currentRepository != null && !currentRepository.IsReadOnly)
            {
                if (currentRepository.GeneratedCodeClassName != textBoxRepoOnlyClassName.Text)
                    isDirty = true;
                else if (currentRepository.GeneratedCodeNamespace != textBoxRepoOnlyNamespace.Text)
                    isDirty = true;
            }

            buttonApply.Enabled = (isDirty && SavingEnabled);
            return isDirty;
        }

        private void SetGuiFromConfigDefaults()
        {
            if (tabControl.SelectedTab == tabPageGeneral)
            {
                checkBoxDefaultUseEnsureVisible.Checked = Core.Configuration.GlobalDefaults.Adapter.DefaultUseEnsureVisible;
                numericUpDownMaxMatchTextLen.Value = Core.Configuration.GlobalDefaults.RxPath.MaxMatchTextLen;
                numericUpDownTimeoutFactor.Value = (decimal)Core.Configuration.GlobalDefaults.Adapter.TimeoutFactor;
                checkBoxPointerCheckLocation.Checked = Core.Configuration.GlobalDefaults.Pointer.CheckIsValidLocation;
                buttonResetLimitations.Enabled = Core.Configuration.GlobalDefaults.Tools.IgnoredTechnologyLimitations.Length != 0;
                buttonResetIgnoredDialogs.Enabled = Core.Configuration.GlobalDefaults.Tools.IgnoredDialogs.Length != 0;
                checkBoxEnableUidSearch.Checked = Core.Configuration.GlobalDefaults.RxPath.EnableUidSearch;
                checkBoxCopyRuntime.Checked = Core.Configuration.GlobalDefaults.TestExecution.CopyRuntimeToOutput;
                checkBoxInvisibleChars.Checked = Core.Configuration.GlobalDefaults.Report.ShowInvisibleCharacters;
            }
            if (tabControl.SelectedTab == tabPageAdvanced)
            {
                checkBoxAsynchronousDispatching.Checked = Core.Configuration.GlobalDefaults.Input.AsynchronousDispatching;
                checkBoxEnableImeHook.Checked = Core.Configuration.GlobalDefaults.Input.EnableImeHook;
                checkBoxDisableExpensiveAttributes.Checked = Core.Configuration.GlobalDefaults.Tools.DisableAllExpensiveFlavorAttributes;
                numericUpDownPressSequencePreDelay.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Keyboard.PressSequencePreDelay);
                trackBarPathRobustness.Value = PathBuildOptions.CreateFromDefaults().CostQuantileAsPercent;
                checkBoxEnableBitBridge.Checked = Core.Configuration.GlobalDefaults.Plugins.Win32.EnableBitBridge;
                checkBoxHiddenImageCapture.Checked = Core.Configuration.GlobalDefaults.Imaging.UseHiddenImageCapture;
                checkBoxUseUiaLauncher.Checked = Core.Configuration.GlobalDefaults.Tools.UseUiaLauncher;
                checkBoxSyncWithSpy.Checked = Core.Configuration.GlobalDefaults.Tools.SyncRepoSelectionWithSpy;
                checkBoxCompleteAncestorSnapshot.Checked = Core.Configuration.GlobalDefaults.Spy.CompleteAncestorSnapshot;
            }
            if (tabControl.SelectedTab == tabPageImaging)
            {
                SetImagingGui(Core.Configuration.GlobalDefaults.Imaging.DefaultFindOptions, Core.Configuration.GlobalDefaults.Validation.DefaultOptions);
            }

            if (showRecorderConfig && tabControl.SelectedTab == tabPageRecorder)
            {
                paramClassnameRec.Text = Core.Configuration.GlobalDefaults.Recorder.GeneratedCodeClassName;
                if (nameSpaceEditingEnabled)
                    paramNamespaceRec.Text = Core.Configuration.GlobalDefaults.Recorder.GeneratedCodeNamespace;
                paramCoordinateMode.SelectedIndex = (int)Core.Configuration.GlobalDefaults.Recorder.CoordinateMode;
                paramMouseMoveTime.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Recorder.MouseMoveTime);
                paramMouseActionTime.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Recorder.MouseActionTime);
                paramKeyActionTime.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Recorder.KeyActionTime);
                paramDefaultItemLoggingRec.Checked = Core.Configuration.GlobalDefaults.Recorder.UseDefaultLogging;
                paramGenerateReplayReportsRec.Checked = Core.Configuration.GlobalDefaults.Recorder.ReplayGenerateReport;
                paramShowValidationWarnings.Checked = Core.Configuration.GlobalDefaults.Recorder.EnableValidationWarnings;
                paramSplitTime.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Recorder.KeySequenceSplitTime);
                paramEnableScreenshots.Checked = Core.Configuration.GlobalDefaults.Recorder.EnableScreenshots;
                paramEnableHl.Checked = Core.Configuration.GlobalDefaults.Recorder.EnableHighlight;
                paramUseTimings.Checked = Core.Configuration.GlobalDefaults.Recorder.UseConfiguredTimingsOnRecord;
                paramKeystrokeOptimization.Checked = Core.Configuration.GlobalDefaults.Recorder.UseKeystrokeOptimization;
            }
            if (showRepoConfig && tabControl.SelectedTab == tabPageRepo)
            {
                paramClassnameRepo.Text = Core.Configuration.GlobalDefaults.Repository.GeneratedCodeClassName;
                if (nameSpaceEditingEnabled)
                    paramNamespaceRepo.Text = Core.Configuration.GlobalDefaults.Repository.GeneratedCodeNamespace;
                paramUseAppFolderCache.Checked = Core.Configuration.GlobalDefaults.Repository.UseAppFolderCache;
                paramAppFolderTimeout.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Repository.AppFolderTimeout);
                paramFolderTimeout.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Repository.FolderTimeout);
                paramItemTimeout.Value = (decimal)Duration.ToMilliseconds(Core.Configuration.GlobalDefaults.Repository.ItemTimeout);
                checkBoxFolderGen.Checked = Core.Configuration.GlobalDefaults.Repository.AutoGenerateFolders;
            }

            if (currentRecordTable != null && !currentRecordTable.IsReadOnly && tabControl.SelectedTab == tabPageCurrentRec)
            {
                var config = Config;
                textBoxCurRecDescription.Text = "The " + currentRecordTable.Name + " recording.";
                if (nameSpaceEditingEnabled)
                {
                    textBoxCurRecClassName.Text = config.Recorder.GeneratedCodeClassName;
                    textBoxCurRecNamespace.Text = config.Recorder.GeneratedCodeNamespace;
                }
                checkBoxReplayTurbo.Checked = false;
                numCurRecTableSpeed.Value = 1;
                numCurRecTableRepeat.Value = 1;
                checkBoxReplayGenReports.Checked = config.Recorder.ReplayGenerateReport;
                checkBoxUseDefaultItemLogging.Checked = config.Recorder.UseDefaultLogging;
                comboBoxRecorderMode.SelectedItem = new WrapItem<RecordTable.RecorderMode>(null, RecordTable.RecorderMode.Global);
            }

            if (currentRepository != null && !currentRepository.IsReadOnly && tabControl.SelectedTab == tabPageCurrentRepo)
            {
                var config = Config;
                if (nameSpaceEditingEnabled)
                {
                    textBoxRepoOnlyClassName.Text = config.Repository.GeneratedCodeClassName;
                    textBoxRepoOnlyNamespace.Text = config.Repository.GeneratedCodeNamespace;
                }
            }

            if (tabControl.SelectedTab == tabPagePlugins)
            {
                if (radioButtonPluginsSolution.Checked)
                {
                    pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(false);
                    pluginSettingsWrapper.SetValuesFromConfig(Core.Configuration.GlobalDefaults, true);
                    propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
                }
                else if (radioButtonPluginsLocal.Checked)
                {
                    pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(true);
                    pluginSettingsWrapper.SetValuesFromConfig(Core.Configuration.GlobalDefaults, true);
                    propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
                }
            }

            CheckDirty();
        }

        private void SetImagingGui(FindOptions findOptions, Ranorex.Validate.Options validateOptions)
        {
            checkBoxImagingBestMatch.Checked = findOptions.BestMatch;
            numericUpDownImagingDownsizeTargetCosts.Value = (decimal)findOptions.DownsizeTargetCosts / DownsizeTargetCostsMultiplicator;
            flagsEnumEditorImagingPreprocessing.Value = (System.Enum)findOptions.Preprocessing;
            numericUpDownImagingSimilarity.Value = (decimal)findOptions.Similarity;
            numericUpDownImagingTimeout.Value = (decimal)Duration.ToMilliseconds(findOptions.Timeout);

            comboBoxDifferenceImages.SelectedItem = validateOptions.ReportDifferenceImages;
            comboBoxScreenshot.SelectedItem = validateOptions.ReportScreenshot;
            comboBoxSimilarity.SelectedItem = validateOptions.ReportSimilarity;
            comboBoxExpectedImages.SelectedItem = validateOptions.ReportExpectedAndActualImages;
        }

        private void CheckDirtyEventHandler(object sender, EventArgs e)
        {
            CheckDirty();
        }

        private void propertyGridPluginSettings_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            CheckDirty();
            if (Core.Configuration.UpdateCustomConfigurationParameterValue(e.ChangedItem.PropertyDescriptor.DisplayName,
                e.ChangedItem.Value))
            {
                if (radioButtonPluginsSolution.Checked)
                {
                    pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(false);
                    propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
                }
                else if (radioButtonPluginsLocal.Checked)
                {
                    pluginSettingsWrapper.ConfigurationParams = Core.Configuration.GetCustomConfigurationParameters(true);
                    propertyGridPluginSettings.SelectedObject = pluginSettingsWrapper;
                }
            }
        }

        private bool SaveConfigFromGuiIfDirty()
        {
            if (CheckDirty())
            {
                if (!SetConfigFromGui())
                    return false;
                return SaveToUserSettings(config);
            }
            return true;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (!SaveConfigFromGuiIfDirty())
                return;
            changesApplied = true;
            Close();
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            if (SaveConfigFromGuiIfDirty())
                changesApplied = true;
        }

        private bool SaveToUserSettings(Core.Configuration config)
        {
            try
            {
                if (config != null)
                {
                    var ide = BaseServices.Ide;
                    config.SaveToUserSettings();
                    if (ide.HasSolutionSettings)
                    {
                        ide.UpdateProjectBrowser();
                    }
                }
            }
            catch(Exception ex)
            {
                BaseServices.Ide.HandleError(Libs.ExceptionHelper.GetExceptionFullMessage(ex), CoreResources.ErrorSavingSettings);
                return false;
            }
            finally
            {
                CheckDirty();
            }
            return true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ConfigurationDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult = changesApplied ? DialogResult.OK : DialogResult.Cancel;
            pluginSettingsWrapper.ResetNLogPropertiesToStoredValues();
        }

        private void buttonRestore_Click(object sender, EventArgs e)
        {
            SetGuiFromConfigDefaults();
        }

        private void buttonResetLimitations_Click(object sender, EventArgs e)
        {
            buttonResetLimitations.Enabled = false;
            CheckDirty();
        }

        private void buttonResetIgnoredDialogs_Click(object sender, EventArgs e)
        {
            buttonResetIgnoredDialogs.Enabled = false;
            CheckDirty();
        }

        private void buttonEditWeights_Click(object sender, EventArgs e)
        {
            var dialog = new WeightRuleEditorForm(CurrentElement?.DynamicCapability)
            {
                WriteToUserSettings = false
            };

            dialog.ShowDialog(this);

            SaveToUserSettings(Core.Configuration.Current);
        }

        private void buttonRawText_Click(object sender, EventArgs e)
        {
            var dialog = new RawTextSettingsForm();
            dialog.WriteToUserSettings = false;
            DialogResult ret = dialog.ShowDialog(this);
            if (ret == DialogResult.OK)
                SaveToUserSettings(Core.Configuration.Current);
        }

        private void buttonDevices_Click(object sender, EventArgs e)
        {
            Remote.RemotePluginControls.AsWindow(Handle, new System.Windows.Size(400, 800), true).ShowDialog();
        }

        private void buttonEditPathOptions_Click(object sender, EventArgs e)
        {
            var dialog = new RxPathOptionsForm()
                         {
                             WriteToUserSettings = false,
                             Config = this.config
                         };

            dialog.ShowDialog(this);

            SaveToUserSettings(Core.Configuration.Current);
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog diag = new OpenFileDialog();
            diag.Filter = "Ranorex Settings File|*" + FileExtensions.SolutionSettings;
            diag.RestoreDirectory = true;

            if (diag.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    Core.Configuration.Import(diag.FileName);
                    SetGuiFromConfig();
                    UpdateRawtextConfig();
                    SaveToUserSettings(config);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Failed to load settings. " + Libs.ExceptionHelper.GetExceptionFullMessage(ex), "Import failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void UpdateRawtextConfig()
        {
            RawTextFlavor.Instance.UpdateFromConfig();
            RawTextFlavor.Instance.SaveToConfig(false, true);
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            if (!SetConfigFromGui())
                return;

            SaveFileDialog diag = new SaveFileDialog();
            diag.Filter = "Ranorex Settings File|*" + FileExtensions.SolutionSettings;
            diag.RestoreDirectory = true;
            diag.FileName = "Ranorex" + FileExtensions.SolutionSettings;

            if (diag.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    Core.Configuration.Export(diag.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Failed to save settings. " + Libs.ExceptionHelper.GetExceptionFullMessage(ex), "Export failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void pictureBoxLogo_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                AboutBox.ShowModal(this);
            }
        }

        private void checkBoxEnableTelemetry_CheckedChanged(object sender, EventArgs e)
        {
            CheckDirty();
        }
        private void labelEnableTelemetry_Click(object sender, EventArgs e)
        {
            if (!checkBoxEnableTelemetry.Enabled)
            {
                return;
            }
            checkBoxEnableTelemetry.Checked = !checkBoxEnableTelemetry.Checked;
        }

        private void llMoreInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Link.LinkData as string)
            {
                UseShellExecute = true
            });
        }
        private void buttonCopyLicenseInfo_Click(object sender, EventArgs e)
        {
            var solutionHelper = BaseServices.Ide.GetLicenseManagerSolutionHelper();
            if (!solutionHelper.IsAdded)
            {
                solutionHelper.CreateOrUpdate();
            }
            else
            {
                solutionHelper.Remove();
            }

            BaseServices.Ide.UpdateProjectBrowser();
            BaseServices.Ide.ExpandProjectBrowserItem("Solution Items");

            //Update config-settings control status and label-texts
            UpdateSolutionLicenseControls();
        }

        private void UpdateSolutionLicenseControls()
        {
            var solutionHelper = BaseServices.Ide.GetLicenseManagerSolutionHelper();
            buttonCopyLicenseInfo.Enabled = solutionHelper.IsAddAllowed;
            buttonCopyLicenseInfo.Text = Properties.Resources.IncludeLicenseInSolution;
            buttonCopyLicenseInfo.Font = new Font(buttonCopyLicenseInfo.Font, FontStyle.Italic);
            lLicInformation.Text = string.Format(Properties.Resources.LicenseManagerAddressLocalSolution2A,
                solutionHelper.SolutionServer.UnwrapOr(Properties.Resources.LicenseManagerAddressNone),
                solutionHelper.LocalServer.UnwrapOr(Properties.Resources.LicenseManagerAddressNone));
            if (solutionHelper.IsAdded)
            {
                buttonCopyLicenseInfo.Text = Properties.Resources.RemoveLicenseFromSolution;
                pictureBoxLicIcon.Image = Images.License_IsConfigured16;
            }
            else if (solutionHelper.IsAddAllowed)
            {
                pictureBoxLicIcon.Image = Images.License_NotConfigured16;
            }
            else
            {
                lLicInformation.Text = Properties.Resources.SolutionLicenseWarningText;
            }
        }

        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText(TextFormatFlags.LeftAndRightPadding | TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
        }

        [TypeConverter(typeof(PluginSettingsWrapper.PluginSettingsWrapperTypeConverter))]
        private class PluginSettingsWrapper
        {
            private List<PropertyDescriptor> nlogProperties;
            private List<object> nlogPropertiesStoredValues;
            private readonly Dictionary<Core.CaseInsensitiveString, object> values = new Dictionary<Core.CaseInsensitiveString, object>();

            public PluginSettingsWrapper(IList<Core.Configuration.CustomConfigurationParam> customParams)
            {
                ConfigurationParams = customParams;
            }

            public List<PropertyDescriptor> NLogProperties
            {
                get { return nlogProperties ?? new List<PropertyDescriptor>(); }
                set
                {
                    if (nlogProperties == null)
                    {
                        nlogProperties = value;
                        StoreNLogPropertiesValues();
                    }
                }
            }

            internal IList<Core.Configuration.CustomConfigurationParam> ConfigurationParams { get; set; }

            public static bool AreEqual(object a, object b)
            {
                return a == b || (a != null && a.Equals(b));
            }

            public void SetValuesFromConfig(Core.Configuration config, bool filterSettings = false)
            {
                foreach (var param in ConfigurationParams)
                {
                    if (!filterSettings || !IgnoreSetPropertyGridValuesFilter.Contains(param.Name))
                    {
                        values[param.Name] = config[param.Name];
                    }
                }
            }

            public void SetConfigFromValues(Core.Configuration config)
            {
                foreach (var pair in values)
                {
                    config[pair.Key] = pair.Value;
                }
            }

            public bool IsDirty(Core.Configuration config)
            {
                foreach (var pair in values)
                {
                    if (!AreEqual(config[pair.Key], pair.Value))
                        return true;
                }
                return !NLogPropertiesMatchStoredValues();
            }

            public void ResetNLogPropertiesToStoredValues()
            {
                if (NLogPropertiesMatchStoredValues())
                    return;
                if (NLogProperties.Count != nlogPropertiesStoredValues.Count)
                    return;
                for (int i = 0; i < NLogProperties.Count; i++)
                {
                    NLogProperties[i].SetValue(null, nlogPropertiesStoredValues[i]);
                }
            }

            public void StoreNLogPropertiesValues()
            {
                nlogPropertiesStoredValues = NLogProperties.ConvertAll(p => p.GetValue(null));
            }

            private bool NLogPropertiesMatchStoredValues()
            {
                if (NLogProperties == null || nlogPropertiesStoredValues == null)
                    return true;
                if (NLogProperties.Count != nlogPropertiesStoredValues.Count)
                    return false;
                for (int i = 0; i < NLogProperties.Count; i++)
                {
                    if (!AreEqual(NLogProperties[i].GetValue(null), nlogPropertiesStoredValues[i]))
                        return false;
                }
                return true;
            }

            public class PluginSettingsWrapperTypeConverter : TypeConverter
            {
                public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
                {
                    var wrapper = (PluginSettingsWrapper)(context?.Instance ?? value);
                    var properties = new List<PropertyDescriptor>();
                    foreach (var param in wrapper.ConfigurationParams)
                    {
                        if (!typeof(Libs.Xml.XmlNode).IsAssignableFrom(param.Type) && param.Visible)
                        {
                            properties.Add(new CustomConfigurationParamPropertyDescriptor(wrapper, param));
                        }
                    }
                    wrapper.NLogProperties = NLogConfigHelper.GetNLogProperties(wrapper);
                    properties.AddRange(wrapper.NLogProperties);
                    return new PropertyDescriptorCollection(properties.ToArray());
                }

                public override bool GetPropertiesSupported(ITypeDescriptorContext context)
                {
                    return true;
                }
            }

            public class CustomConfigurationParamPropertyDescriptor : PropertyDescriptor
            {
                private readonly PluginSettingsWrapper wrapper;
                private readonly Core.Configuration.CustomConfigurationParam param;

                public CustomConfigurationParamPropertyDescriptor(PluginSettingsWrapper wrapper, Core.Configuration.CustomConfigurationParam param)
                    : base(param.DisplayName, new Attribute[]
                    {
                        new CategoryAttribute(param.Category),
                        new DefaultValueAttribute((object)param.DefaultValue),
                        new DescriptionAttribute(param.Description)
                    })
                {
                    this.wrapper = wrapper;
                    this.param = param;
                }

                public override Type ComponentType
                {
                    get { return typeof(PluginSettingsWrapperTypeConverter); }
                }

                public override bool IsReadOnly
                {
                    get { return false; }
                }

                public override Type PropertyType
                {
                    get { return param.Type; }
                }

                public override bool CanResetValue(object component)
                {
                    return true;
                }

                public override object GetValue(object component)
                {
                    return wrapper.values[param.Name];
                }

                public override void ResetValue(object component)
                {
                    wrapper.values[param.Name] = param.DefaultValue;
                }

                public override void SetValue(object component, object value)
                {
                    value = param.CheckValue(value);
                    wrapper.values[param.Name] = value;
                }

                public override bool ShouldSerializeValue(object component)
                {
                    return false;
                }
            }
        }
    }
}
