/*
 * Reacts to edits in the test case property dialog. Nearly every control's change handler calls
 * SetDirty, which takes effect only once loading has finished and the dialog is writable, and
 * which then updates the Apply button. The CSV, JUnit and PDF switches also show or enable the
 * controls that depend on them. The combo boxes and the video text boxes write their parsed value
 * into testSuiteCopy, and SaveData later copies those settings to the live suite; SaveData reads
 * the other controls directly. The template folder buttons pick, clear or create a folder and keep
 * the create button's state current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NLog;
using Ranorex.Common.Process;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs;

namespace Ranorex.Controls
{
    using Control = System.Windows.Forms.Control;
    using Form = System.Windows.Forms.Form;

    /// <summary>
    /// The handlers that the dialog's designer code wires and the helpers its other parts call: each edit marks the
    /// dialog dirty, the report tab's switches show and enable their controls, and the combo boxes write their
    /// setting to the copy of the test suite that OK takes over.
    /// </summary>
    public partial class TestCasePropertyDialog : Form, IDataCacheView
    {
        /// <summary>
        /// Used here to log a failed template folder creation before the error is shown to the
        /// user.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly List<string> validReportExtensions = new List<string> { ".rxlog" };

        /// <summary>
        /// Apply can be used only while there are unsaved edits in a writable dialog; SetDirty
        /// calls this after every change of the flag.
        /// </summary>
        private void UpdateUserInterfaceState()
        {
            buttonApply.Enabled = isDirty && !IsReadOnly;
        }

        /// <summary>
        /// Create is offered only for a non-empty path that is not yet an existing directory. An
        /// empty box or a folder that already exists both disable the button.
        /// </summary>
        private void UpdateCreateTemplateButtonState()
        {
            var folder = textBoxReportTemplateFolder.Text;
            btnCreateCustomTemplate.Enabled = !IsReadOnly && !string.IsNullOrEmpty(folder) && !Directory.Exists(folder);
        }

        private static string GetInvalidTemplateFolderPathMessage()
        {
            return "The report template folder is not a valid path.";
        }

        /// <summary>
        /// Walks only the parent's own Controls collection, setting each direct child to the same
        /// Enabled value.
        /// </summary>
        private static void ChangeEnabledForChildControls(Control parent, bool enable)
        {
            foreach (Control control in parent.Controls)
                control.Enabled = enable;
        }

        /// <summary>
        /// The two radio buttons follow the export switch, and the column list also needs
        /// rbCSVExportAll to be unchecked. With export on and "all" checked, the list is disabled;
        /// with export on and "all" unchecked, it is enabled; with export off, all three are
        /// disabled.
        /// </summary>
        private void ReactOnEnableCSVExportChanged()
        {
            var enable = chbxEnableCSVExport.Checked && !IsReadOnly;
            rbCSVExportAll.Enabled = enable;
            rbExportSelected.Enabled = enable;
            chlbCSVExportColumns.Enabled = enable && !rbCSVExportAll.Checked;
        }

        /// <summary>
        /// While no single PDF is requested, the PDF directory label, text box and browse button
        /// are hidden rather than disabled.
        /// </summary>
        private void showSingleReportPDFUI(bool show)
        {
            lblExportPDF.Visible = show;
            txtBoxExportPDFDirectory.Visible = show;
            buttonreportFilebrowse.Visible = show;
        }

        private void htmlEditDescription_TextChangedEvent(object sender, EventArgs e)
        {
            SetDirty(true);
        }

        private void chbxEnableCSVExport_CheckedChanged(object sender, EventArgs e)
        {
            // Both the export switch and the all-columns radio button call this, so the column
            // list follows a change to either of them.
            ReactOnEnableCSVExportChanged();
            SetDirty(true);
        }

        private void rbCSVExportAll_CheckedChanged(object sender, EventArgs e)
        {
            ReactOnEnableCSVExportChanged();
            SetDirty(true);
        }

        private void checkBoxCreateSingleReportPDF_CheckedChanged(object sender, EventArgs e)
        {
            showSingleReportPDFUI(checkBoxCreateSingleReportPDF.Checked);
            SetDirty(true);
        }

        private void cbJUnitReport_CheckedChanged(object sender, EventArgs e)
        {
            // The three JUnit options can be edited only while JUnit output is on. They keep their
            // checked values while disabled, and SaveData writes those values either way.
            var enable = cbJUnitReport.Checked && !IsReadOnly;
            cbAddTestIdToJUnitReport.Enabled = enable;
            cbShowTestData.Enabled = enable;
            cbShowJUnitErrAfterStdOut.Enabled = enable;
            SetDirty(true);
        }

        private void checkBoxWarnUnbound_CheckStateChanged(object sender, EventArgs e) => SetDirty(true);

        private void cbTestModuleFullPath_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void textBoxRange_TextChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxBlocked_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxFailed_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxSuccess_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void cbShowJUnitErrAfterStdOut_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void cbAddTestIdToJUnitReport_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void cbShowTestData_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxCreateIndividualReportsPDF_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxIncludeRecordings_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxIncludeImages_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void checkBoxOverwriteFile_CheckedChanged(object sender, EventArgs e) => SetDirty(true);

        private void txtBoxExportPDFDirectory_TextChanged(object sender, EventArgs e) => SetDirty(true);

        private void textBoxReportDescription_TextChanged(object sender, EventArgs e) => SetDirty(true);

        private void textBoxVideoRecordingBitrate_TextChanged(object sender, EventArgs e)
        {
            int value;
            // Text that is not a whole number, such as "1.5" or an empty box, leaves the previous
            // bitrate in the copy, yet the dialog is still marked dirty.
            if (int.TryParse(textBoxVideoRecordingBitrate.Text, out value))
                testSuiteCopy.ReportSettings.VideoRecordingBitrate = value;
            SetDirty(true);
        }

        private void textBoxVideoRecordingFps_TextChanged(object sender, EventArgs e)
        {
            int value;
            // Same rule as the bitrate: only text that parses as an int reaches the copy.
            if (int.TryParse(textBoxVideoRecordingFps.Text, out value))
                testSuiteCopy.ReportSettings.VideoRecordingFps = value;
            SetDirty(true);
        }

        private void comboBoxTimeSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection changes nothing. Otherwise the item text is mapped back to the enum
            // member whose description matches it, which is the reverse of how Load selects the
            // item through GetEnumDescription.
            if (comboBoxTimeSettings.SelectedItem == null)
                return;
            testSuiteCopy.ReportSettings.ReportTime = EnumHelper.GetEnumFromDescription<ReportTimeOption>(comboBoxTimeSettings.SelectedItem.ToString());
            SetDirty(true);
        }

        private void VideoRecordingMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxVideoRecordingMode.SelectedItem == null)
                return;
            testSuiteCopy.ReportSettings.VideoRecordingMode = EnumHelper.GetEnumFromDescription<TestReport.VideoRecordingMode>(comboBoxVideoRecordingMode.SelectedItem.ToString());
            SetDirty(true);
        }

        private void VideoRecordingSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxVideoRecordingSource.SelectedItem == null)
                return;
            testSuiteCopy.ReportSettings.VideoSource = EnumHelper.GetEnumFromDescription<VideoRecordingSource>(comboBoxVideoRecordingSource.SelectedItem.ToString());
            SetDirty(true);
        }

        private void TracingScreenshotQuality_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxScreenshotQuality.SelectedItem == null)
                return;
            // MapQualityStringToValue reverses the MapQualityValueToString call that Load uses to
            // pick the item.
            testSuiteCopy.ReportSettings.TracingScreenshotQuality = MapQualityStringToValue(comboBoxScreenshotQuality.SelectedItem.ToString());
            SetDirty(true);
        }

        private void TracingScreenshotMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            var setting = comboBoxTracingScreenshot.SelectedItem as string;
            if (setting == null)
                return;
            TestReport.ScreenshotMode mode;
            // An item that parses as a ScreenshotMode name turns tracing screenshots on with that
            // mode. Any other text turns them off and leaves the stored mode unchanged.
            var enable = Enum.TryParse(setting, out mode);
            testSuiteCopy.ReportSettings.EnableTracingScreenshots = enable;
            if (enable)
                testSuiteCopy.ReportSettings.TracingScreenshotMode = mode;
            SetDirty(true);
        }

        private void pictureBoxTracingScreenshotInfo_Click(object sender, EventArgs e) => ShowTracingScreenshotInfo();

        private void pictureBoxTracingScreenshotInfo_MouseHover(object sender, EventArgs e) => ShowTracingScreenshotInfo();

        private void pictureBoxTracingScreenshotInfo_MouseLeave(object sender, EventArgs e)
        {
            tt.Hide(pictureBoxTracingScreenshotInfo);
        }

        private void ShowTracingScreenshotInfo()
        {
            // The tooltip is anchored at the picture box's right edge and top (x equals its width,
            // y 0). A click or hover shows it and MouseLeave hides it.
            tt.Show("Tracing screenshots are taken for each action: Off, in the Foreground or in the Background.",
                pictureBoxTracingScreenshotInfo, pictureBoxTracingScreenshotInfo.Width, 0);
        }

        private void btnResetToDefault_Click(object sender, EventArgs e)
        {
            // An empty folder stands for the default template, because
            // CheckCustomReportFolderValid accepts an empty path without further checks.
            textBoxReportTemplateFolder.Text = string.Empty;
        }

        private void btnChooseCustomTemplate_Click(object sender, EventArgs e)
        {
            BrowseReportTemplateFolder();
        }

        private void btnCreateCustomTemplate_Click(object sender, EventArgs e)
        {
            var folder = textBoxReportTemplateFolder.Text;
            // The path is checked before any directory is created, using the same message that
            // validation on OK and Apply shows.
            if (!FileSystem.IsValidPath(folder))
            {
                MessageBox.Show(this, GetInvalidTemplateFolderPathMessage(), "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                // A creation failure is logged and shown but not rethrown, so the dialog stays
                // usable.
                logger.Error(ex);
                MessageBox.Show(this, ex.Message, "Invalid setting", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs on both outcomes. After a successful create the button turns off, because the
            // folder now exists.
            UpdateCreateTemplateButtonState();
        }

        private void buttonreportFileBrowse_Click(object sender, EventArgs e)
        {
            // The browser starts at the current directory text, and Cancel leaves that text as it
            // was. A new path raises the text box's TextChanged handler, which marks the dialog
            // dirty.
            using (var dialog = new FolderBrowserDialog { SelectedPath = txtBoxExportPDFDirectory.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    txtBoxExportPDFDirectory.Text = dialog.SelectedPath;
            }
        }

        private void llTemplateHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            new ProcessService().LaunchInDefaultApplication(HelpKeyword.FromHelpPath("report-templates/").AbsoluteUrl);
        }

        private void linkLabelParameterNote_Click(object sender, EventArgs e)
        {
            new ProcessService().LaunchInDefaultApplication(HelpKeywords.DataBinding.AbsoluteUrl);
        }

        private void buttonAutoGenerate_Click(object sender, EventArgs e)
        {
            // Only a successful generation marks the dialog dirty and refreshes the button; a
            // false result changes nothing.
            if (bindingModel.TryAutoGenerateDataSource())
            {
                SetDirty(true);
                RefreshAutoGenerateButton();
            }
        }

        private void connectorDataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }
    }
}
