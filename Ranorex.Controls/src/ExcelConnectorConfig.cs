/*
 * Edits an Excel data connector: it adds worksheet and range combo boxes to the base
 * file-connector editor and fills them from the chosen workbook. SetConfigData copies the
 * connector's saved worksheet and range into the combos while IsConfigLoaded is false, so the
 * change handlers stay silent. OnRefresh opens a workbook context, checks the file, then merges
 * the workbook's worksheets and the selected sheet's ranges into the lists. Each validator returns
 * an exception rather than throwing, so refresh code can use it as a test, while
 * CheckInputRequirements throws the first failure it finds. SaveConfigData either builds a new
 * ExcelDataConnector or updates the existing one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NLog;
using Ranorex.Core.Data;
using Ranorex.Controls.Utils;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    [DisplayName("Excel connector...")]
    public partial class ExcelConnectorConfig : FileConnectorConfig, IFactoryIdentifier
    {
        public ExcelConnectorConfig()
        {
            InitializeComponent();
        }

        public override string ConnectorTypeName => typeof(ExcelDataConnector).Name;

        /// <summary>
        /// Holds the workbook context opened by OnRefresh. The setter disposes the previous context
        /// before storing the new one, and Dispose in the designer part disposes the last one held.
        /// </summary>
        public IWorkbookContext ActiveWorkbookContext
        {
            get
            {
                return activeWorkbookContext;
            }
            set
            {
                // drop an old instance before overwriting it
                activeWorkbookContext?.Dispose();
                activeWorkbookContext = value;
            }
        }

        /// <summary>
        /// Null when there is no DataCache or its connector is not an ExcelDataConnector. Several
        /// methods treat null as a connector that has not been saved yet.
        /// </summary>
        ExcelDataConnector ExcelDataSource => DataCache?.Connector as ExcelDataConnector;

        /// <summary>
        /// Does nothing unless an Excel connector is present. The base call fills the file name and
        /// include-file state first.
        /// </summary>
        public override void SetConfigData()
        {
            if (ExcelDataSource != null)
            {
                base.SetConfigData();
                // Cleared after the base call so the combo selections below do not run the
                // SelectedIndexChanged handlers' reload and config-changed logic.
                IsConfigLoaded = false;

                // SelectedItem only accepts an item that is already in the list, so the saved
                // worksheet is added even when the workbook no longer contains it.
                if (!comboBoxWorksheets.Items.Contains(ExcelDataSource.WorksheetName))
                {
                    comboBoxWorksheets.Items.Add(ExcelDataSource.WorksheetName);
                }

                comboBoxWorksheets.SelectedItem = ExcelDataSource.WorksheetName;

                if (!comboBoxRange.Items.Contains(ExcelDataSource.WorksheetRange))
                {
                    comboBoxRange.Items.Add(ExcelDataSource.WorksheetRange);
                }

                comboBoxRange.SelectedItem = ExcelDataSource.WorksheetRange;

                IsConfigLoaded = true;
            }
        }

        /// <summary>
        /// Validation throws before anything is changed. For a new source, the connector is built
        /// from the current controls and wrapped in a new DataCache. base.SaveConfigData then runs
        /// CheckInputRequirements again and, because DataCache is now set, writes the file name and
        /// include-file state into the connector.
        /// </summary>
        public override void SaveConfigData()
        {
            CheckInputRequirements();

            if (DataCache == null)
            {
                var newsource = new ExcelDataConnector(TextBoxNameText, FileNameTextBox.Text, (string)comboBoxWorksheets.SelectedItem, (string)comboBoxRange.SelectedItem, CheckState.Unchecked);
                DataCache = new DataCache(newsource);
            }
            else
            {
                var newWorkSheet = (string)comboBoxWorksheets.SelectedItem;
                var newWorkSheetRange = (string)comboBoxRange.SelectedItem;

                // A reload is flagged when either value differs. For example, switching from
                // "Sheet1" to "Sheet2" with the same range sets it, while unchanged values leave
                // the flag as it was.
                if (ExcelDataSource.WorksheetName != newWorkSheet || ExcelDataSource.WorksheetRange != newWorkSheetRange)
                {
                    IsReloadDataRequired = true;
                }

                ExcelDataSource.WorksheetName = newWorkSheet;
                ExcelDataSource.WorksheetRange = newWorkSheetRange;
            }

            base.SaveConfigData();
        }

        public string GetFactoryIdentifier()
        {
            return ExcelDataConnector.FactorySerializationKey;
        }

        /// <summary>
        /// The copy gets no DataCache, so saving it takes the new-connector branch of
        /// SaveConfigData. List items are copied before SelectedItem is set, so that each selection
        /// can match an item in the copied list.
        /// </summary>
        internal override DataConnectorConfig CreateCopy(string newName)
        {
            var config = new ExcelConnectorConfig
            {
                TextBoxNameText = newName
            };

            config.FileNameTextBox.Text = FileNameTextBox.Text;

            foreach (var item in comboBoxWorksheets.Items)
            {
                config.comboBoxWorksheets.Items.Add(item);
            }
            config.comboBoxWorksheets.Enabled = comboBoxWorksheets.Enabled;
            config.comboBoxWorksheets.SelectedItem = comboBoxWorksheets.SelectedItem;

            foreach (var item in comboBoxRange.Items)
            {
                config.comboBoxRange.Items.Add(item);
            }
            config.comboBoxRange.Enabled = comboBoxRange.Enabled;
            config.comboBoxRange.SelectedItem = comboBoxRange.SelectedItem;

            config.checkBoxAutoLoad.CheckState = checkBoxAutoLoad.CheckState;
            config.CopyFileCheckBox.CheckState = CopyFileCheckBox.CheckState;

            return config;
        }

        /// <summary>
        /// Checks run in a fixed order: name and file, then workbook validity, then worksheet, then
        /// range. Only the first failure is thrown, and later checks do not run. Each validator
        /// also sets or clears the error mark on its label.
        /// </summary>
        protected override void CheckInputRequirements()
        {
            var e = CheckInputRequirementsIntern();
            if (null != e)
                throw e;

            e = ValidateSelectedWorksheet();
            if (null != e)
                throw e;

            e = ValidateSelectedRange();
            if (null != e)
                throw e;
        }

        /// <summary>
        /// Showing the controls triggers a refresh, so the lists match the file as it is now.
        /// </summary>
        protected override void ConfigControlsVisible(bool visible)
        {
            base.ConfigControlsVisible(visible);

            labelName.Visible = visible;
            comboBoxWorksheets.Visible = visible;
            labelWorksheet.Visible = visible;
            labelRange.Visible = visible;
            comboBoxRange.Visible = visible;

            if (visible)
                OnRefresh();
        }

        /// <summary>
        /// Called from the base class's debounced filename timer. It replaces the base
        /// filename-only check with a full refresh, which checks the file through
        /// CheckInputRequirementsIntern, and it signals a change only once the config is loaded.
        /// </summary>
        protected override void OnFilenameTextChanged()
        {
            if (IsConfigLoaded)
            {
                OnRefresh();
                OnConfigChanged();
            }
        }

        /// <summary>
        /// The base call re-registers the file-change watcher first. Opening the workbook and
        /// filling the lists are wrapped in separate try blocks, so a failure to open is logged and
        /// the lists are still updated or disabled according to the file check.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            using (var progress = ProgressDialogFactory.GetBackgroundThreadProgressDialog("Excel Data Connector", true, true, 2000))
            {
                try
                {
                    // Cancelling the progress dialog closes whatever workbook context is currently
                    // held.
                    progress.Canceled += (sender, e) =>
                    {
                        if (null != ActiveWorkbookContext)
                        {
                            ExcelDataConnector.CloseWorkBook(ActiveWorkbookContext);
                        }
                    };
                    progress.ProgressTask.Text = "Opening workbook. Please wait...";
                    // Assigning through the property disposes the context opened by the previous
                    // refresh.
                    ActiveWorkbookContext = ExcelDataConnector.GetWorkbookContext(ResolvedFileName);
                }
                catch (Exception ex)
                {
                    // When opening fails, nothing is assigned, and ActiveWorkbookContext keeps its
                    // earlier value.
                    logger.Warn($"OnRefresh GetWorkbookContext failed. for ResolvedFileName: {ResolvedFileName} Error: {ex}");
                }
                try
                {
                    if (null == CheckInputRequirementsIntern())
                    {
                        Cursor = Cursors.WaitCursor;

                        UpdateComboBoxWorksheets();

                        comboBoxWorksheets.Enabled = true;
                        comboBoxRange.Enabled = true;

                        // The first sheet is chosen only when nothing is selected. Once the config
                        // is loaded, this raises SelectedIndexChanged, which fills the range list.
                        if (comboBoxWorksheets.SelectedIndex < 0 &&
                            comboBoxWorksheets.Items.Count > 0)
                        {
                            comboBoxWorksheets.SelectedIndex = 0;
                        }

                        if (null == ValidateSelectedWorksheet() && IsConfigLoaded)
                        {
                            UpdateComboBoxRange(true);
                            // The returned exception is ignored. The call is made only to set or
                            // clear the error mark on the range label.
                            ValidateSelectedRange();
                        }
                    }
                    else
                    {
                        // Runs only when the combos are currently enabled. The worksheet list is
                        // cleared, while the range items are only disabled.
                        if (comboBoxWorksheets.Enabled)
                        {
                            comboBoxRange.Enabled = false;
                            comboBoxWorksheets.Items.Clear();
                            comboBoxWorksheets.Enabled = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Warn(ex, "OnRefresh Failed");
                }
                finally
                {
                    // Restores the cursor even when filling the lists throws.
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Returns, rather than throws, the first file-level problem: a base failure as is, or an
        /// ArgumentException for an invalid workbook. A null result means the file passed, and the
        /// filename error mark is then cleared.
        /// </summary>
        private Exception CheckInputRequirementsIntern()
        {
            try
            {
                base.CheckInputRequirements();
            }
            catch (Exception e)
            {
                return e;
            }
            ExcelDataConnector.ValidateLoadingPreference(ResolvedFileName);

            if (!ExcelDataConnector.IsWorkBookValid(ResolvedFileName))
            {
                var message = "File '" + FileNameTextBox.Text + "' is not valid.";
                SetFileNameError(message);
                return new ArgumentException(message);
            }

            ClearFileNameError();
            return null;
        }

        /// <summary>
        /// Ignored while SetConfigData is filling the controls and when nothing is selected.
        /// Otherwise the range list is rebuilt for the new sheet; the change notice is sent whether
        /// or not the file and sheet are valid.
        /// </summary>
        private void comboBoxWorksheets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsConfigLoaded || comboBoxWorksheets.SelectedItem == null)
                return;

            try
            {
                if (null == CheckInputRequirementsIntern() && null == ValidateSelectedWorksheet())
                {
                    Cursor = Cursors.WaitCursor;

                    // Cleared first so the previous sheet's ranges do not survive the merge in
                    // UpdateComboBoxRange, which removes only items missing from the new sheet.
                    comboBoxRange.Items.Clear();
                    UpdateComboBoxRange(true);

                    comboBoxRange.Enabled = true;

                    // After a sheet change with no surviving selection, the auto range is
                    // preferred; otherwise the first sorted entry is used.
                    if (comboBoxRange.SelectedItem == null && comboBoxRange.Items.Count > 0)
                    {
                        // prefer the "auto" range, because it will select the whole sheet, when no object is in the way...
                        if (comboBoxRange.Items.Contains(ExcelDataConnector.AutoRangeLocalizedString))
                        {
                            comboBoxRange.SelectedItem = ExcelDataConnector.AutoRangeLocalizedString;
                        }
                        else
                        {
                            comboBoxRange.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    comboBoxRange.Items.Clear();
                    comboBoxRange.Enabled = false;
                }
                OnConfigChanged();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Subscribed from UpdateComboBoxRange after it restores a selection. During SetConfigData
        /// it does nothing because IsConfigLoaded is false.
        /// </summary>
        private void comboBoxRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsConfigLoaded)
            {
                ValidateSelectedRange();
                OnConfigChanged();
            }
        }

        /// <summary>
        /// Turns free text into a list item and selects it, because saving and validation read
        /// SelectedItem, not Text. For example, typing "A1:C10" adds and selects it. Cancel is
        /// never set, so focus can always leave.
        /// </summary>
        private void comboBoxRange_Validating(object sender, CancelEventArgs e)
        {
            if (!comboBoxRange.Items.Contains(comboBoxRange.Text))
            {
                comboBoxRange.Items.Add(comboBoxRange.Text);
                comboBoxRange.SelectedItem = comboBoxRange.Text;
            }
        }

        /// <summary>
        /// Enter without modifiers moves focus to the file name box. Leaving the combo raises
        /// Validating, which commits the typed range.
        /// </summary>
        private void comboBoxRange_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
            {
                FileNameTextBox.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Merges rather than rebuilds the list. Entries no longer in the workbook are removed,
        /// except the connector's saved worksheet, and new names are appended, so existing items
        /// keep their order. Removals are collected first because changing Items during the foreach
        /// would throw.
        /// </summary>
        private void UpdateComboBoxWorksheets()
        {
            var workSheetNames = ExcelDataConnector.GetWorkSheetNames(ResolvedFileName);

            var workSheetsToRemove = new System.Collections.Generic.List<string>();
            foreach (var item in comboBoxWorksheets.Items)
            {
                var worksheet = (string)item;
                if (!workSheetNames.Contains(worksheet))
                {
                    if (ExcelDataSource == null || worksheet != ExcelDataSource.WorksheetName)
                    {
                        workSheetsToRemove.Add(worksheet);
                    }
                }
            }

            foreach (var item in workSheetsToRemove)
            {
                comboBoxWorksheets.Items.Remove(item);
            }

            foreach (var workSheetName in workSheetNames)
            {
                if (!comboBoxWorksheets.Items.Contains(workSheetName))
                {
                    comboBoxWorksheets.Items.Add(workSheetName);
                }
            }
        }

        /// <summary>
        /// Refreshes the sheet names each time the list opens. On failure the warning is logged and
        /// the list keeps its old contents.
        /// </summary>
        private void comboBoxWorksheets_DropDown(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                UpdateComboBoxWorksheets();
            }
            catch
            {
                logger.Warn(() => "Failed to UpDateComboBoxWorksheets.");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Uses the same merge as UpdateComboBoxWorksheets for the ranges of the selected sheet,
        /// keeping the connector's saved range. The list is Sorted, so added items take their
        /// alphabetical place. Any failure is logged and leaves the list partly or fully unchanged.
        /// </summary>
        private void UpdateComboBoxRange(bool searchForEffective)
        {
            try
            {
                var workSheetRanges = ExcelDataConnector.GetWorkSheetRangeNames(ResolvedFileName, (string)comboBoxWorksheets.SelectedItem, searchForEffective);
                // Captured before the merge, so the user's range text can be reselected if it is
                // still in the list afterwards.
                var previousValue = comboBoxRange.Text;

                var workSheetRangesToRemove = new System.Collections.Generic.List<string>();

                for (var i = 0; i < comboBoxRange.Items.Count; i++)
                {
                    var range = (string)comboBoxRange.Items[i];
                    if (!workSheetRanges.Contains(range))
                    {
                        if (ExcelDataSource == null || range != ExcelDataSource.WorksheetRange)
                        {
                            workSheetRangesToRemove.Add(range);
                        }
                    }
                }

                foreach (var item in workSheetRangesToRemove)
                {
                    comboBoxRange.Items.Remove(item);
                }

                foreach (var workSheetRange in workSheetRanges)
                {
                    if (!comboBoxRange.Items.Contains(workSheetRange))
                    {
                        comboBoxRange.Items.Add(workSheetRange);
                    }
                }

                // restore the range selection
                if (previousValue != null && comboBoxRange.Items.Contains(previousValue))
                {
                    // The handler is detached while the earlier text is reselected, so restoring
                    // it does not run range validation or send a change notice, and then it is
                    // attached.
                    comboBoxRange.SelectedIndexChanged -= comboBoxRange_SelectedIndexChanged;
                    comboBoxRange.SelectedItem = previousValue;
                    comboBoxRange.SelectedIndexChanged += comboBoxRange_SelectedIndexChanged;
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to update range selection combo box");
            }
        }

        private IWorkbookContext activeWorkbookContext;

        /// <summary>
        /// Closing the drop-down without a choice selects the first sheet.
        /// </summary>
        private void comboBoxWorksheets_DropDownClosed(object sender, EventArgs e)
        {
            if (comboBoxWorksheets.SelectedItem == null)
                comboBoxWorksheets.SelectedIndex = 0;
        }

        /// <summary>
        /// Supplies the open-file dialog filter that the base class requests through
        /// FileFilterRequest.
        /// </summary>
        private void ExcelConnectorConfig_FileFilterRequest(object sender, FileFilterRequestArgs e)
        {
            e.FileFilter = "Excel Files (*.xlsb;*.xls;*.xlsx)|*.xlsb;*.xls;*.xlsx|All Files|*.*";
        }

        /// <summary>
        /// Every change notice from this class goes through this guard, so nothing is reported
        /// while SetConfigData is loading values.
        /// </summary>
        private void OnConfigChanged()
        {
            if (IsConfigLoaded)
            {
                OnDataConnectorConfigChanged();
            }
        }

        /// <summary>
        /// Checks the selected sheet against the resolved file and sets or clears the worksheet
        /// label's error. A null selection is passed on as null.
        /// </summary>
        private Exception ValidateSelectedWorksheet()
        {
            Exception e = null;
            if (!ExcelDataConnector.IsWorkSheetValid(ResolvedFileName, (string)comboBoxWorksheets.SelectedItem))
            {
                var message = "The selected worksheet does not exist. Please select another worksheet.";
                SetInputError(labelWorksheet, message);
                e = new ArgumentException(message);
            }
            else
            {
                ClearInputError(labelWorksheet);
            }
            return e;
        }

        /// <summary>
        /// Checks the selected range within the selected sheet of the resolved file, and sets or
        /// clears the error mark on the range label.
        /// </summary>
        private Exception ValidateSelectedRange()
        {
            Exception e = null;
            if (!ExcelDataConnector.IsRangeValid(ResolvedFileName, (string)comboBoxWorksheets.SelectedItem, (string)comboBoxRange.SelectedItem))
            {
                var message = "Selected range is not valid.";
                SetInputError(labelRange, message);
                e = new ArgumentException(message);
            }
            else
            {
                ClearInputError(labelRange);
            }
            return e;
        }
    }
}
