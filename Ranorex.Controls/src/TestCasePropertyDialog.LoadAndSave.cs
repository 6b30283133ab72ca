/*
 * Moves test case and test suite settings between the model and the dialog. Load finds the test
 * case that owns the selected entry and works on a copy of it, together with a copy of its suite.
 * It fills the controls from those copies and only then sets Loaded, so the change events raised
 * while filling never mark the dialog dirty. OK and Apply validate the template folder and then
 * run SaveData, which writes control values and the copy's settings into the live test case and
 * suite, stores dirty data caches and records which data ids changed. The data source management
 * dialog opens only after unsaved edits have been applied or explicitly skipped.
 */
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Services;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Libs;
using static Ranorex.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ranorex.Controls.Models;
using Ranorex.Core.Testing.Interfaces;
using Point = System.Drawing.Point;

namespace Ranorex.Controls
{
    using CheckBox = System.Windows.Forms.CheckBox;
    using ComboBox = System.Windows.Forms.ComboBox;
    using TabPage = System.Windows.Forms.TabPage;
    using Form = System.Windows.Forms.Form;
    public partial class TestCasePropertyDialog : Form, IDataCacheView
    {
        private void SetGuiFromTestCase()
        {
            // The error behavior choice appears only for a non-root test case, and the progress
            // switch only for the root.
            labelGeneralErrorBehavior.Visible = !testCaseNodeCopy.IsRootTestCase;
            comboBoxGeneralError.Visible = !testCaseNodeCopy.IsRootTestCase;
            checkBoxShowProgress.Visible = testCaseNodeCopy.IsRootTestCase;

            splitContainer.Panel1Collapsed = testCaseNodeCopy.IsRootTestCase;
            htmlEditDescription.Html = testCaseNodeCopy.Comment;
            // The root test case carries suite-wide settings. It loses the data source and
            // condition tabs, and its data binding tab is relabelled as global parameters. Any
            // other test case loses the report and CSV tabs instead.
            if (testCaseNodeCopy.IsRootTestCase)
            {
                tabControlProperties.TabPages.Remove(tabPageDataSource);
                checkBoxShowProgress.Enabled = !IsReadOnly;
                checkBoxShowProgress.Checked = testSuiteEditor.TestSuite.ShowProgressDialog;
                cbShowTestModuleFullPath.Checked = testSuiteEditor.TestSuite.ShowTestModuleFullPath;
                cbShowTestModuleFullPath.Enabled = !IsReadOnly;
                tabPageDataBinding.Text = Ranorex.Controls.Properties.Resources.GlobalParametersText;
                tabControlProperties.TabPages.Remove(conditionTab);
            }
            else
            {
                tabControlProperties.TabPages.Remove(ReportTab);
                tabControlProperties.TabPages.Remove(tabPageCSVExport);
                //As we removed the TabControl, which contains interactive controls, we have to resize the HtmlEditor.
                htmlEditDescription.Height += checkBoxShowProgress.Height + 10;
            }
            // Most enabled states follow !IsReadOnly. The data source and description controls
            // also need StudioMode.
            comboBoxSourceDataSource.Enabled = !IsReadOnly && StudioMode;
            buttonSourceDataSources.Enabled = !IsReadOnly && StudioMode;
            buttonSourceNew.Enabled = !IsReadOnly && StudioMode;
            // Refresh needs only StudioMode, so it stays usable in a read-only dialog.
            buttonSourceRefresh.Enabled = StudioMode;
            // The root test case's name can never be edited here.
            textBoxGeneralName.Enabled = !IsReadOnly && StudioMode && !testCaseNodeCopy.IsRootTestCase;
            htmlEditDescription.Enabled = !IsReadOnly && StudioMode;

            textBoxGeneralName.Text = testCaseNodeCopy.Name;
            checkBoxWarnUnbound.Enabled = !IsReadOnly;

            SetReportLevelComboBox(comboBoxGeneralReport, testCaseNodeCopy);
            comboBoxGeneralReport.Enabled = !IsReadOnly;
            comboBoxGeneralReport.SelectedItem = testCaseNodeCopy.ReportLevel;

            checkBoxWarnUnbound.CheckState = GetWarnUnboundVariables(testCaseNodeCopy);
            // The combo box lists the display names in the mapping's value order. The current
            // behavior is then selected by its integer value: a behavior whose value is 2 selects
            // the third name. The two line up only while the mapping lists the values 0, 1, 2 and
            // so on in that order.
            var errorBehaviorStrings = ErrorBehaviorTypeConverter.GetValueToDisplayNameMapping(typeof(Ranorex.Core.Testing.ErrorBehavior)).Values;
            String[] errorBehaviorStringArray = new String[errorBehaviorStrings.Count];
            errorBehaviorStrings.CopyTo(errorBehaviorStringArray, 0);
            comboBoxGeneralError.DataSource = errorBehaviorStringArray;
            comboBoxGeneralError.Enabled = !IsReadOnly;

            comboBoxGeneralError.SelectedIndex = (int)testCaseNodeCopy.ErrorBehavior;

            // Report Tab
            checkBoxIncludeImages.Checked = testSuiteCopy.ReportSettings.IncludeImages;
            checkBoxIncludeRecordings.Checked = testSuiteCopy.ReportSettings.IncludeRecordings;
            checkBoxOverwriteFile.Checked = testSuiteCopy.ReportSettings.OverwriteFile;
            txtBoxExportPDFDirectory.Text = testSuiteCopy.ReportSettings.SingleReportPDFDirectory;
            txtBoxReportDescription.Text = testSuiteCopy.ReportSettings.ReportDescription;

            // The flag is true only while the two PDF check boxes take their stored values, and it
            // is cleared right after.
            skipEventHandlerForCreateReportPdfCheckBox = true;
            checkBoxCreateSingleReportPDF.Checked = testSuiteCopy.ReportSettings.CreateSingleReportPDF;
            checkBoxCreateIndividualReportPDF.Checked = testSuiteCopy.ReportSettings.CreateIndividualReportPDF;
            skipEventHandlerForCreateReportPdfCheckBox = false;

            if (testCaseNodeCopy.IsRootTestCase)
            {
                // The report, JUnit, filter, interval and CSV controls sit on tabs that only the
                // root test case keeps, so they are filled only here.
                buttonreportDirBrowse.Enabled = !IsReadOnly;
                buttonreportTemplateBrowse.Enabled = !IsReadOnly;
                btnResetToDefault.Enabled = !IsReadOnly;

                checkBoxReportEnabled.Checked = testSuiteCopy.ReportSettings.ReportEnabled;
                checkBoxReportEnabled.Enabled = !IsReadOnly;

                textBoxReportDir.Text = testSuiteCopy.ReportSettings.ReportDirectoryName;
                textBoxReportDir.Enabled = !IsReadOnly;

                checkBoxCompress.Checked = testSuiteCopy.ReportSettings.ReportCompress;
                checkBoxCompress.Enabled = !IsReadOnly;

                cbJUnitReport.Checked = testSuiteCopy.ReportSettings.ShouldCreateJUnitReport;
                cbJUnitReport.Enabled = !IsReadOnly;

                cbAddTestIdToJUnitReport.Checked = testSuiteCopy.ReportSettings.AddTestIdToJUnitReport;
                cbAddTestIdToJUnitReport.Enabled = !IsReadOnly;

                cbShowTestData.Checked = testSuiteCopy.ReportSettings.ShowTestData;
                cbShowTestData.Enabled = !IsReadOnly;

                checkBoxSuccess.Checked = testSuiteCopy.ReportSettings.FilterSuccess;
                checkBoxSuccess.Enabled = !IsReadOnly;

                checkBoxFailed.Checked = testSuiteCopy.ReportSettings.FilterFailed;
                checkBoxFailed.Enabled = !IsReadOnly;

                checkBoxBlocked.Checked = testSuiteCopy.ReportSettings.FilterBlocked;
                checkBoxBlocked.Enabled = !IsReadOnly;

                cbShowJUnitErrAfterStdOut.Checked = testSuiteCopy.ReportSettings.ShowJUnitErrAfterStdOut;
                cbShowJUnitErrAfterStdOut.Enabled = !IsReadOnly;

                textBoxReportFormat.Text = testSuiteCopy.ReportSettings.ReportFormatString;
                textBoxReportFormat.Enabled = !IsReadOnly;


                // Both calls come after the format text and the report switches above have been
                // set, so they start from the stored values.
                UpdateReportFileNamePreview();

                ReactOnEnableReportChanged();

                textBoxReportTemplateFolder.Text = testSuiteCopy.ReportSettings.ReportTemplateFolder;
                textBoxReportTemplateFolder.Enabled = !IsReadOnly;

                // The interval is read from the live suite's settings, not from the copy. SaveData
                // also calls this method to undo an entry it cannot parse.
                SetReportInterval();

                // CSV Export Tab
                chbxEnableCSVExport.Checked = testSuiteCopy.ReportSettings.EnableCSVExport;

                // Exactly one of the two radio buttons ends up checked, matching ExportAllColumns.
                rbCSVExportAll.Checked = testSuiteCopy.ReportSettings.ExportAllColumns;
                rbExportSelected.Checked = !(testSuiteCopy.ReportSettings.ExportAllColumns);

                exportedColumnsList = testSuiteCopy.ReportSettings.ExportedColumnsList;
                // Runs after the switch and both radio buttons hold their stored values, so the
                // column list's enabled state matches the stored choice.
                ReactOnEnableCSVExportChanged();
                SetSelectedActions();

            }
            // The range box is filled and enabled only for a non-null, valid range; otherwise it
            // keeps whatever it already held.
            if (testCaseNodeCopy.DataRange != null && testCaseNodeCopy.IsDataRangeValid)
            {
                textBoxRange.Text = testCaseNodeCopy.DataRange.ToString();
                textBoxRange.Enabled = !IsReadOnly;
            }
            // The range option needs a selected data configuration, and "all rows" is checked
            // whenever the range is inactive.
            radioButtonRange.Enabled = selectedConfig != null && !IsReadOnly;
            radioButtonRange.Checked = testCaseNodeCopy.IsDataRangeActive;

            radioButtonSourceAllRows.Enabled = !IsReadOnly;
            radioButtonSourceAllRows.Checked = !testCaseNodeCopy.IsDataRangeActive;

            ResizeHtmlEditor(testCaseNode);
        }

        private void ResizeHtmlEditor(TestCaseNode testCaseNode)
        {
            // For a non-root test case, offset is the tab height minus the error combo box's
            // bottom edge minus the top margin given by the name box's Y. Example: tab height 400,
            // combo at Y 300 with height 21, name box at Y 10 gives offset = 400 - 321 - 10 = 69.
            // The five lower controls then move down 69 pixels and the editor grows by 69. A
            // negative offset moves them up and shrinks the editor.
            if (!testCaseNode.IsRootTestCase)
            {
                //The ErrorLabel is placed at the bottom of the tab page. 
                //The size of form will be changed dynamically depending on strings inside of the bindings list at the top.
                //Thus we make sure that the Huge HtmlEdit is always bounded by that Label.  
                int offset = tabPageGeneral.Size.Height - (comboBoxGeneralError.Location.Y + comboBoxGeneralError.Height) - textBoxGeneralName.Location.Y;

                //Move the lower controls with respect to the position of bindings list.      
                label3.Location = new Point(label3.Location.X, label3.Location.Y + offset);
                comboBoxGeneralReport.Location = new Point(comboBoxGeneralReport.Location.X, comboBoxGeneralReport.Location.Y + offset);
                checkBoxWarnUnbound.Location = new Point(checkBoxWarnUnbound.Location.X, checkBoxWarnUnbound.Location.Y + offset);
                labelGeneralErrorBehavior.Location = new Point(labelGeneralErrorBehavior.Location.X, labelGeneralErrorBehavior.Location.Y + offset);
                comboBoxGeneralError.Location = new Point(comboBoxGeneralError.Location.X, comboBoxGeneralError.Location.Y + offset);

                //Make sure the size of HtmlEdit is independent of size of bindings list.
                htmlEditDescription.Height += offset;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // A validation failure shows its own message and leaves the dialog open. A dirty
            // dialog closes only if SaveData succeeds; a clean one closes without saving. Setting
            // DialogResult closes the modal dialog.
            if (IsSettingDataValid())
            {
                if(isDirty && !SaveData())
                    return;

                DialogResult = DialogResult.OK;
            }

            // Telemetry depends only on the tab shown when OK is pressed. It is also sent when
            // validation fails, but not after a failed save, because that path returned above.
            if (SelectedTabPage == tabPageDataBinding || SelectedTabPage == tabPageDataSource)
            {
                RxTelemetry.Client.CoreEvents.Track(CoreEvent.ConfigurationChanged);
            }

            if (SelectedTabPage == conditionTab)
            {
                RxTelemetry.Client.CoreEvents.Track(CoreEvent.ConditionsChanged);
            }
        }
        private void buttonApply_Click(object sender, EventArgs e)
        {
            if(IsSettingDataValid())
            {
                // Apply keeps the dialog open, and ApplySave does nothing when no edit is pending.
                ApplySave(); 
            }               
        }
        private bool IsSettingDataValid()
        {
            // Only the custom template folder is checked here. The data range, report format and
            // report directory are checked later, inside SaveData.
            if (CheckCustomReportFolderValid(textBoxReportTemplateFolder.Text))
                return true;

            return false;
        }

        private bool CheckCustomReportFolderValid(string dir)
        {
            string customReportTemplateFolderPath = dir;

            // Empty text means the default template and is accepted at once. Every other path must
            // pass each check below, and each failure shows its own message and returns false.
            if (customReportTemplateFolderPath.Equals(String.Empty))
                return true;

            if (!FileSystem.IsValidPath(customReportTemplateFolderPath))
            {
                MessageBox.Show(this, GetInvalidTemplateFolderPathMessage(), "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A relative path is resolved against the test suite's working directory; for example,
            // "MyTemplate" becomes that directory combined with "MyTemplate".
            if (!Path.IsPathRooted(customReportTemplateFolderPath))
                customReportTemplateFolderPath = Path.Combine(TestSuite.WorkingDirectory, customReportTemplateFolderPath);

            if (!Directory.Exists(customReportTemplateFolderPath))
            {
                MessageBox.Show(this, "Report template folder does not exist.", "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                // The folder serves as both the template and the output argument. Any exception
                // while building the report environment is treated as a folder without a template.
                ReportEnvironment.Create("test", customReportTemplateFolderPath, customReportTemplateFolderPath);
            }
            catch
            {
                MessageBox.Show(this, "Report template folder does not contain a report template. Please provide at least an *.rxlog view file.", "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private bool ApplySave()
        {
            // The dirty flag is cleared only after a successful save. The method returns false
            // both when saving fails and when nothing was dirty.
            if(isDirty && SaveData())
            {
                SetDirty(false);
                return true;
            }

            return false;
        }

        private void SetDirty(bool isDirty)
        {
            // Ignored until Load has finished, and always ignored in read-only mode. This keeps
            // the control changes made during Load from setting isDirty or enabling Apply.
            if(Loaded && !IsReadOnly)
            {
                this.isDirty = isDirty;
                UpdateUserInterfaceState();
            }
        }

        private bool SaveData()
        {
            try
            {
                // A read-only dialog reports success without writing anything.
                if(IsReadOnly)
                    return true;

                string validDataRange = testCaseNodeCopy.DataRangeInvalidString;
                // An empty range text, or a non-null invalid-range message, blocks the save only
                // while the range option is selected. With "all rows" selected, a bad range is
                // kept.
                if (textBoxRange.Text == String.Empty || validDataRange != null)
                {
                    if (radioButtonRange.Checked)
                    {
                        TestSuiteUtil.ShowErrorMessage(new RanorexException(validDataRange));
                        return false;
                    }
                }

                if(testCaseNodeCopy.IsRootTestCase)
                {
                    // Format and directory are checked before any setting is written, so a
                    // rejected save leaves the live suite's report settings untouched.
                    string formatErrorMessage = ReportFileFormatErrorMessage();
                    if(!String.IsNullOrEmpty(formatErrorMessage))
                    { 
                        TestSuiteUtil.ShowErrorMessage(new RanorexException(formatErrorMessage)); 
                        return false; 
                    }

                    string directoryErrorMessage = ReportFileDirectoryErrorMessage();
                    if(!String.IsNullOrEmpty(directoryErrorMessage))
                    {
                        TestSuiteUtil.ShowErrorMessage(new RanorexException(directoryErrorMessage));
                        return false;
                    }

                    // Unlike the combo-box settings, these values go straight from the controls to
                    // the live suite's settings.
                    testSuiteEditor.TestSuite.ReportSettings.ReportEnabled = checkBoxReportEnabled.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.ReportFormatString = textBoxReportFormat.Text;
                    // Stores the raw text, relative or empty, not the resolved path that
                    // CheckCustomReportFolderValid checked.
                    testSuiteEditor.TestSuite.ReportSettings.ReportTemplateFolder = textBoxReportTemplateFolder.Text;
                    testSuiteEditor.TestSuite.ReportSettings.ReportDirectoryName = textBoxReportDir.Text;
                    testSuiteEditor.TestSuite.ReportSettings.ReportCompress = checkBoxCompress.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.ShouldCreateJUnitReport = cbJUnitReport.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.AddTestIdToJUnitReport = cbAddTestIdToJUnitReport.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.ShowTestData = cbShowTestData.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.ShowJUnitErrAfterStdOut = cbShowJUnitErrAfterStdOut.Checked;

                    testSuiteEditor.TestSuite.ReportSettings.CreateSingleReportPDF = checkBoxCreateSingleReportPDF.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.CreateIndividualReportPDF = checkBoxCreateIndividualReportPDF.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.SingleReportPDFDirectory = txtBoxExportPDFDirectory.Text;
                    testSuiteEditor.TestSuite.ReportSettings.IncludeImages = checkBoxIncludeImages.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.IncludeRecordings = checkBoxIncludeRecordings.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.OverwriteFile = checkBoxOverwriteFile.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.ReportDescription = txtBoxReportDescription.Text;
                    testSuiteEditor.TestSuite.ReportSettings.FilterSuccess = checkBoxSuccess.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.FilterFailed = checkBoxFailed.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.FilterBlocked = checkBoxBlocked.Checked;

                    uint reportInterval;
                    // The parse is unsigned, so "-5" or "abc" fails: the stored value is kept and
                    // the box is reset to it. "30" is stored as 30.
                    if (UInt32.TryParse(textBoxReportInterval.Text, out reportInterval))
                    {
                        testSuiteEditor.TestSuite.ReportSettings.ReportWriteIntervalSeconds = reportInterval;
                    }
                    else
                    {
                        SetReportInterval();
                    }

                    testSuiteEditor.TestSuite.ReportSettings.EnableCSVExport = chbxEnableCSVExport.Checked;
                    testSuiteEditor.TestSuite.ReportSettings.ExportAllColumns = rbCSVExportAll.Checked;
                    
                    // The checked column names replace the contents of exportedColumnsList before
                    // it is assigned to the live settings.
                    FillSelectedColumnsList();
                    testSuiteEditor.TestSuite.ReportSettings.ExportedColumnsList = exportedColumnsList;
                    // The action filter is taken from ComboFilterActions, which SetSelectedActions
                    // filled from the live settings at load.
                    testSuiteEditor.TestSuite.ReportSettings.selectedActions = ComboFilterActions.GetSelectedActions();
                }

                try
                {
                    // Tree view updates are suspended while the live model changes, and the
                    // finally block resumes them even if a step throws.
                    testSuiteEditor.TvTestSuite.BeginUpdate();
                    // The grid is written to the cache only when the selected configuration's data
                    // has been loaded and edited.
                    if ((selectedConfig != null) && selectedConfig.ConfigControl.IsDataLoaded)
                    {
                        if(selectedConfig.IsDataDirty)
                        {
                            SaveDataGridIntoDataCache();
                        }
                    }

                    foreach (var dataConnectorConfig in dataConnectorConfigList)
                    {
                        // Each dirty cache is stored, its connector id is recorded as modified and
                        // its flag is cleared, so a later save does not store it again.
                        if (dataConnectorConfig.IsDataDirty)
                        {
                            AddEffectiveModifiedDataId(dataConnectorConfig.DataCache.Connector.Id.ToString());
                            dataConnectorConfig.DataCache.Store();
                            dataConnectorConfig.IsDataDirty = false;
                        }
                    }

                    // copy local changed dataConnectorConfigList into instance
                    DataConnectorConfigList = TestSuiteUtil.CopyDataConnectorConfigList(dataConnectorConfigList, true);
                    // Connectors and data context are rebuilt from the list just copied back,
                    // before the live node takes over the copy's content.
                    SetDataConnectors();
                    SetTestCaseDataContext();

                    // The live node and the suite's binding maps are overwritten from the copies
                    // made at load.
                    testCaseNode.OverwriteInstanceContent(testCaseNodeCopy);
                    testSuiteEditor.TestSuite.DataBindingManager.OverwriteDataBindingMaps(testSuiteCopy);

                    // Copy report settings which are not part of tabPage ReportSettings, but only takes
                    // into account when saving test case properties
                    testSuiteEditor.TestSuite.ReportSettings.ReportTime = testSuiteCopy.ReportSettings.ReportTime;

                    // The screenshot and video values below come from testSuiteCopy, where the
                    // combo box and text box handlers wrote them.
                    testSuiteEditor.TestSuite.ReportSettings.TracingScreenshotQuality = testSuiteCopy.ReportSettings.TracingScreenshotQuality;
                    testSuiteEditor.TestSuite.ReportSettings.TracingScreenshotMode = testSuiteCopy.ReportSettings.TracingScreenshotMode;
                    testSuiteEditor.TestSuite.ReportSettings.EnableTracingScreenshots = testSuiteCopy.ReportSettings.EnableTracingScreenshots;

                    testSuiteEditor.TestSuite.ReportSettings.VideoRecordingMode = testSuiteCopy.ReportSettings.VideoRecordingMode;
                    testSuiteEditor.TestSuite.ReportSettings.VideoSource = testSuiteCopy.ReportSettings.VideoSource;
                    testSuiteEditor.TestSuite.ReportSettings.VideoRecordingBitrate = testSuiteCopy.ReportSettings.VideoRecordingBitrate;
                    testSuiteEditor.TestSuite.ReportSettings.VideoRecordingFps = testSuiteCopy.ReportSettings.VideoRecordingFps;
                    
                    // The progress switch is visible, and therefore written, only for the root
                    // test case.
                    if(checkBoxShowProgress.Visible)
                        testSuiteEditor.TestSuite.ShowProgressDialog = checkBoxShowProgress.Checked;

                    testSuiteEditor.TestSuite.ShowTestModuleFullPath = cbShowTestModuleFullPath.Checked;
                }
                finally
                {
                    testSuiteEditor.TvTestSuite.EndUpdate();
                }
                
                // The editor's HTML is written to the live node after OverwriteInstanceContent, so
                // it is the comment that remains.
                SetFormName();
                testCaseNode.RefreshDescendantModuleDataBindings();
                testCaseNode.Comment = htmlEditDescription.Html;

                if (testCaseNodeCopy.DataSource != null)
                {
                    AddEffectiveModifiedDataId(testCaseNodeCopy.DataSource.Id.ToString());
                }

                if(testCaseNode.DataSource != null)
                {
                    AddEffectiveModifiedDataId(testCaseNode.DataSource.Id.ToString());
                }

                // Conditions are written into the live node, not the copy.
                conditionHostView.SaveConditionToContainer(testCaseNode);

                RefreshAutoGenerateButton();

                // Tells the caller that something was saved. CaptureChangeState is then called on
                // the copy again, as it was at load.
                HasModifiedData = true;
                testSuiteCopy.CaptureChangeState();

                return true;
            }
            catch(Exception exception)
            {
                MessageBox.Show("Failed to save test case properties:\n\n" + exception.GetExceptionFullMessage(), Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
        }

        private void FillSelectedColumnsList()
        {
            // The list is rebuilt from the checked items' text, in the order the list box reports
            // them.
            exportedColumnsList.Clear();

            for (int i = 0; i < chlbCSVExportColumns.CheckedItems.Count; i++)
            {
                exportedColumnsList.Add(chlbCSVExportColumns.CheckedItems[i].ToString());
            }
        }

        private void SetReportInterval()
        {
            var reportInterval = testSuiteEditor.TestSuite.ReportSettings.ReportWriteIntervalSeconds;
            textBoxReportInterval.Text = reportInterval.ToString();
            textBoxReportInterval.Enabled = !IsReadOnly;
        }

        private void SetSelectedActions()
        {
            var selectedActions = testSuiteEditor.TestSuite.ReportSettings.selectedActions;
            ComboFilterActions.SetSelectedItems(selectedActions);
        }

        private void SaveDataGridIntoDataCache()
        {
            if (selectedConfig == null)
                return;

            try
            {
                // Columns are rebuilt before rows because the row collection is built against the
                // new column collection.
                ColumnCollection columnCollection = connectorDataGrid.GetRanorexColumnCollection();
                RowCollection rowCollection = connectorDataGrid.GetRanorexRowCollection(columnCollection);

                if (selectedConfig.DataCache.Columns != null)
                {
                    selectedConfig.DataCache.Columns.Clear();
                }
                foreach (var column in columnCollection)
                {
                    selectedConfig.DataCache.Columns.Add(column);
                }

                if (selectedConfig.DataCache.Rows != null)
                {
                    selectedConfig.DataCache.Rows.Clear();
                }
                foreach (var row in rowCollection)
                {
                    selectedConfig.DataCache.Rows.Add(row);
                }
            }
            catch (System.Exception ex)
            {
                // The error is shown but not rethrown, so SaveData carries on storing the other
                // caches.
                TestSuiteUtil.ShowErrorMessage(new RanorexException("Data connector save error.", ex));
            }
        }

        /// <summary>
        /// Indicates that the input data have changed and should be saved.
        /// </summary>
        /// <param name="sender">Caller</param>
        /// <param name="e">Object containing event information</param>
        private void SetDirtyEventHandler(object sender, EventArgs e)
        {
            if (Loaded)
                SetDirty(true);
        }

        private void buttonDataSources_Click(object sender, EventArgs e)
        {
            if (!OpenSaveChangesDialog(Ranorex.Controls.Properties.Resources.SaveChangesBeforeOpeningManageDataSources))
                return;

            OpenManageDataSourceDialog();
        }

        private bool OpenSaveChangesDialog(string context)
        {
            // Returns whether the caller may go on. With no pending edit, or in read-only mode, it
            // returns true at once. Yes applies the edits and goes on only if the save succeeds,
            // No goes on with the edits still unsaved, and Cancel stops.
            if(isDirty && !IsReadOnly)
            {
                DialogResult result = MessageBox.Show(testCaseNodeCopy.Name + Ranorex.Controls.Properties.Resources.TestCaseModifiedMessage
                                                      + "\n\n" + string.Format(Ranorex.Controls.Properties.Resources.TestCaseModifiedQuestion,
                                                          context),
                    Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if(result == DialogResult.Yes)
                {
                    return ApplySave();
                }
                else if(result == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        private void OpenManageDataSourceDialog()
        {
            // -1 is passed when the test case has no data source. Otherwise it is the index of the
            // configuration whose connector name matches.
            int index = -1;
            if (testCaseNodeCopy.DataSource != null)
            {
                index = TestSuiteUtil.GetConfigListIndexByDataConnectorName(
                    testCaseNodeCopy.DataSource.Name, dataConnectorConfigList);
            }

            using (ManageDataSourcesDialog manageDataSourcesDialog = new ManageDataSourcesDialog(dataConnectorConfigList, testSuiteEditor, index, StudioMode))
            {
                manageDataSourcesDialog.StartPosition = FormStartPosition.CenterParent;
                manageDataSourcesDialog.ShowDialog(this);

                // The management dialog's configuration list and modified ids are adopted only
                // when it reports modified data. In that case the connectors are refreshed and
                // this dialog is marked dirty.
                if (manageDataSourcesDialog.HasModifiedData)
                {
                    HasModifiedData = true;
                    AddEffectiveModifiedDataIds(manageDataSourcesDialog.EffectiveModifiedDataIds);
                    DataConnectorConfigList = manageDataSourcesDialog.DataConnectorConfigList;
                    SetDataConnectors();
                    RefreshDataSource();

                    // The selected configuration's data is reloaded into the UI when its
                    // counterpart in the new list has not been loaded or asks for a reload.
                    if(selectedConfig != null)
                    {
                        DataConnectorConfigWrapper config = DataCacheService.GetDataConnectorConfig(selectedConfig, dataConnectorConfigList);
                        if(config != null)
                        {
                            if(!config.ConfigControl.IsDataLoaded || config.IsReloadDataRequired)
                            {
                                RefreshUIAndDataCache(selectedConfig.DataCache, true);
                            }
                        }
                    }

                    dataCacheService.LoadConfigsIfRequired(dataConnectorConfigList, null);

                    SetDirty(true);
                }
            }
        }

        private void UpdateSelectedConnectorConfig()
        {
            // Replaces selectedConfig with the list entry that has the same connector id, deleting
            // the old config control before creating the new one. Entries without a cache are
            // logged and skipped, and with no match selectedConfig stays as it is.
            if (selectedConfig != null)
            {
                DataCache dataCache = selectedConfig.DataCache;

                if(dataCache == null)
                {
                    logger.Error(() => "Selected configs data cache == null.");
                    return;
                }

                foreach(DataConnectorConfigWrapper connectorConfig in dataConnectorConfigList)
                {
                    DataCache configDataCache = connectorConfig.DataCache;

                    if(configDataCache == null)
                    {
                        logger.Error(() => "Data cache for config '" + connectorConfig.ConnectorTypeName + "' is null.");
                        continue;
                    }

                    if(configDataCache.Connector.Id == dataCache.Connector.Id)
                    {
                        selectedConfig.DeleteConfigControl();
                        selectedConfig = connectorConfig;
                        selectedConfig.CreateConfigControl();
                        break;
                    }
                }
            }
        }

        private void AddEffectiveModifiedDataIds(IList<CaseInsensitiveString> effectiveModifiedDataIds)
        {
            // A null list is ignored; each id goes through AddEffectiveModifiedDataId one at a
            // time.
            if (effectiveModifiedDataIds != null)
            {
                foreach (CaseInsensitiveString id in effectiveModifiedDataIds)
                {
                    AddEffectiveModifiedDataId(id);
                }
            }
        }

        private void TestCasePropertyDialog_Load(object sender, EventArgs e)
        {
            try
            {
                // Bindings on every module are refreshed before the copy is made, so the copy
                // carries current bindings.
                testCaseNode = TestSuiteEntryHierarchy.GetParentTestCase(selectedNode.Entry);

                foreach (TestModuleLeaf testModuleLeaf in testCaseNode.AllModules)
                    testModuleLeaf.RefreshDataBindingsTestSuiteChanged();

                testCaseNodeCopy = testCaseNode.CreateCopyInclOwnerCopy();
                // testSuiteCopy is the copy's own suite, so combo-box edits touch the live suite
                // only when SaveData copies them across.
                testSuiteCopy = testCaseNodeCopy.TestSuite;
                testSuiteCopy.CaptureChangeState();

                SetFormName();
                // Fills the controls before Loaded is set, so the change events this raises leave
                // the dialog clean.
                SetGuiFromTestCase();

                // Caches are deep-copied, so grid and cache edits stay local until SaveData stores
                // them.
                DataConnectorConfigList = DataCacheService.GetDataConnectorConfigs(testSuiteCopy, deepCopyCache: true);

                UpdateCreateTemplateButtonState();

                if (focusCommentEditor)
                    htmlEditDescription.Select();

                // Setting these selections raises their handlers, which write the same values back
                // into testSuiteCopy while SetDirty is still ignored.
                comboBoxTimeSettings.SelectedItem = testSuiteCopy.ReportSettings.ReportTime.GetEnumDescription();
                comboBoxScreenshotQuality.SelectedItem = MapQualityValueToString(testSuiteCopy.ReportSettings.TracingScreenshotQuality);
                comboBoxTracingScreenshot.SelectedItem = GetTracingScreenshotSetting(testSuiteCopy.ReportSettings.EnableTracingScreenshots, testSuiteCopy.ReportSettings.TracingScreenshotMode);
                comboBoxVideoRecordingMode.SelectedItem = testSuiteCopy.ReportSettings.VideoRecordingMode.GetEnumDescription();
                comboBoxVideoRecordingSource.SelectedItem = testSuiteCopy.ReportSettings.VideoSource.GetEnumDescription();
                textBoxVideoRecordingBitrate.Text = testSuiteCopy.ReportSettings.VideoRecordingBitrate.ToString();
                textBoxVideoRecordingFps.Text = testSuiteCopy.ReportSettings.VideoRecordingFps.ToString();

                checkBoxCreateSingleReportPDF.Checked = testSuiteCopy.ReportSettings.CreateSingleReportPDF;
                checkBoxCreateIndividualReportPDF.Checked = testSuiteCopy.ReportSettings.CreateIndividualReportPDF;

                // Conditions are bound only if SetGuiFromTestCase kept the condition tab, which it
                // removes for the root. SetDirty is passed as the change callback.
                if(tabControlProperties.TabPages.Contains(conditionTab))
                    conditionHostView.SetDataContext(testCaseNodeCopy, SetDirty);
                bindingModel = new DataBindingModel(testCaseNodeCopy, ideService);
                
                // Set only here, after every control holds its stored value; from this point on
                // SetDirty takes effect.
                Loaded = true;
                WindowState = Configuration.Current.TestCasePropertyDialog.DialogState;

                showSingleReportPDFUI(checkBoxCreateSingleReportPDF.Checked);
            }
            catch(Exception ex)
            {
                // A load failure is reported and the dialog closes instead of showing partly
                // filled controls.
                MessageBox.Show("Error on testcase property dialog load:\n\n" + ex.GetExceptionFullMessage(), Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }                
    }
}
