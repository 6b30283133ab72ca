/*
 * Runs the data source, data binding, general and report tabs of the test case property dialog
 * against working copies (testCaseNodeCopy, testSuiteCopy). Choosing a connector in the combo box
 * reaches SetSelectedConfigAndUpdateDataViews, which saves grid edits of the previous
 * selectedConfig, switches to the new one and loads its DataCache through RefreshUIAndDataCache.
 * Loads run as background jobs kept in activeRefreshJobs by connector id; every access to that map
 * takes lock(this). Once a cache is loaded, RefreshUIWithLoadedCache binds the grid and
 * RefreshVariableBindingPresenter updates the binding views. Most edit handlers call
 * SetDirty(true), many of them only after Loaded. The report handlers check the directory and file
 * name and show a file name preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Controls
{
    using ComboBox = System.Windows.Forms.ComboBox;
    using DateTime = System.DateTime;
    /// <summary>
    /// Test case properties dialog.
    /// </summary>
    public partial class TestCasePropertyDialog : System.Windows.Forms.Form, IDataCacheView
    {
        /// <summary>
        /// Each combo box lists the descriptions of one enum, in the order that EnumHelper returns
        /// them.
        /// </summary>
        private void FillSettingsComboBoxesWithLocValues()
        {
            comboBoxTimeSettings.DataSource = EnumHelper.GetEnumDescriptions(typeof(ReportTimeOption));
            comboBoxVideoRecordingMode.DataSource = EnumHelper.GetEnumDescriptions(typeof(TestReport.VideoRecordingMode));
            comboBoxVideoRecordingSource.DataSource = EnumHelper.GetEnumDescriptions(typeof(VideoRecordingSource));
        }

        private void RefreshConnectorBindings()
        {
            // refresh all data connector bindings when the editor test suite changes
            foreach (TestModuleLeaf module in testCaseNodeCopy.AllModules)
            {
                module.RefreshDataBindingsTestSuiteChanged();
            }
        }

        /// <summary>
        /// Gives the editor's test suite a copy of the config list and gives testSuiteCopy the list
        /// itself, so the dialog's edits act on the copy suite. It then refreshes the test case
        /// connectors in both suites. Only RanorexException is caught and shown; other exceptions
        /// reach the caller.
        /// </summary>
        private void SetDataConnectors()
        {
            try
            {
                // first we must set the data connectors to the editor test suite
                // because MarkTestCasesContainingChangedDataAsModified makes calls
                // to the test suite's data sources, which would crash otherwise
                TestSuiteUtil.SetDataConnectors(
                    TestSuiteUtil.CopyDataConnectorConfigList(dataConnectorConfigList, false),
                    testSuiteEditor.TestSuite);

                TestSuiteUtil.SetDataConnectors(dataConnectorConfigList, testSuiteCopy);
                UpdateSelectedConnectorConfig();
                // The copy suite is refreshed first, after UpdateSelectedConnectorConfig has run
                // against the newly set connectors.
                DataConnectorManager.RefreshTestCasesDataConnector(testSuiteCopy);
                DataConnectorManager.RefreshTestCasesDataConnector(testSuiteEditor.TestSuite);
            }
            catch (RanorexException e)
            {
                TestSuiteUtil.ShowErrorMessage(e);
            }
        }

        private void RefreshDataSource()
        {
            // The list is sorted by name before it fills the combo box, so the combo entries
            // appear in ascending name order.
            dataConnectorConfigList.Sort(new DataConnectorNameAscendingComparer());

            // Fill content to Data Source combo box
            DataCacheService.SetDataConnectorComboBox(GetAvailableDataConnectors(dataConnectorConfigList, testCaseNodeCopy),
                comboBoxSourceDataSource);
            // The selection is taken from the test case's DataSource name and not from the
            // previous combo selection. Setting SelectedIndex can raise
            // comboBoxSourceDataSource_SelectedIndexChanged, which switches selectedConfig.
            comboBoxSourceDataSource.SelectedIndex = TestSuiteUtil.GetComboBoxIndexByDataConnectorName(
                testCaseNodeCopy.DataSource, comboBoxSourceDataSource);
        }

        private void connectorDataGrid_RxDataGridChanged(object sender, EventArgs e)
        {
            // Grid edits are written back only when a cache exists and is loaded and neither the
            // dialog nor the connector is read-only. In every other case the change is ignored and
            // nothing is marked dirty.
            if (selectedConfig.DataCache != null && !IsReadOnly && !selectedConfig.DataCache.Connector.IsReadOnly && selectedConfig.DataCache.Loaded)
            {
                SaveDataGridIntoDataCache();
                RefreshVariableBindingPresenter();
                selectedConfig.IsDataDirty = true;
                SetDirty(true);
            }
        }

        /// <summary>
        /// Starts at -1, which SetSelectedConfigAndUpdateDataViews treats as "no connector".
        /// </summary>
        private void comboBoxSourceDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            int dataConnectorConfigIndex = -1;
            // An item whose Tag is not a DataConnectorConfigWrapper leaves the config null, which
            // clears the selection.
            DataConnectorConfigWrapper dataConnectorConfig = (comboBoxSourceDataSource.SelectedItem as DataSourceItem).Tag as DataConnectorConfigWrapper;

            if (dataConnectorConfig != null)
            {
                dataConnectorConfigIndex = TestSuiteUtil.GetConfigListIndexByDataConnectorName(dataConnectorConfig.ConnectorName, dataConnectorConfigList);
            }

            // Picking the connector that is already selected (same name as oldDataConnectorName)
            // does nothing. A null config still passes, so choosing the empty entry always clears
            // the views.
            if(dataConnectorConfig == null || dataConnectorConfig.ConnectorName != oldDataConnectorName)
            {
                try
                {
                    SetSelectedConfigAndUpdateDataViews(dataConnectorConfigIndex);
                }
                catch (Exception ex)
                {
                    // A load failure is only reported, and oldDataConnectorName is still updated
                    // below, so choosing the same entry again does not retry.
                    MessageBox.Show("Load data connector error:\n\n" + ExceptionHelper.GetExceptionFullMessage(ex), TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                oldDataConnectorName = dataConnectorConfig != null ? dataConnectorConfig.ConnectorName : string.Empty;

                // Nothing is marked dirty before the dialog has finished loading, so the first
                // selection made while it opens leaves it clean.
                if (Loaded &&
                    (testSuiteCopy.IsDirty || (selectedConfig != null && (selectedConfig.IsConfigDirty || selectedConfig.IsDataDirty))))
                {
                    SetDirty(true);
                }
            }
        }

        private void RefreshVariableBindingPresenter()
        {
            // The wait dialog is entered only on the data binding tab and only when no update is
            // already running. Otherwise the using statement gets null, which C# allows, and
            // nothing is disposed.
            using (updateContext.InUpdate || SelectedTabPage != tabPageDataBinding ? null :
                updateContext.Enter("Refreshing bindings. Please wait...", false, true)
            )
            {
                // Bindings are refreshed only when there is no connector or its column info is
                // loaded; otherwise this method changes nothing.
                if (selectedConfig == null ||
                    selectedConfig.DataCache.ColumnsLoaded)
                {
                    EnsurePresentersInitialized();
                    SetTestCaseDataContext();
                    // The general tab shows no bindings, so module bindings and the presenter are
                    // left alone there.
                    if (SelectedTabPage != tabPageGeneral)
                    {
                        RefreshConnectorBindings(); //required for data setup -> test cases will have transient bindings then
                        variableBindingPresenter.Refresh();
                    }
                }
            }
        }

        private void EnsurePresentersInitialized()
        {
            // Both presenters are created together from the same grid views, testCaseNodeCopy and
            // bindingModel. Their dirty events call SetDirty through OnIsDirtyChanged.
            if (variableBindingPresenter == null ||
                paramBindingPresenter == null)
            {
                variableBindingPresenter = ControlsFactory.CreateTestCaseVariableBindingControl(
                    dataGridViewBinding,
                    testCaseNodeCopy,
                    !StudioMode,
                    !IsReadOnly,
                    bindingModel);

                paramBindingPresenter = ControlsFactory.CreateTestCaseParamBindingControl(
                    dataParamView,
                    testCaseNodeCopy,
                    !StudioMode,
                    !IsReadOnly,
                    bindingModel);

                variableBindingPresenter.EventDirtyChanged += OnIsDirtyChanged;
                paramBindingPresenter.EventDirtyChanged += OnIsDirtyChanged;
            }
        }

        private void SetSelectedConfigAndUpdateDataViews(int dataConnectorConfigIndex)
        {
            try
            {
                // The grid handlers are detached first, so filling the grid for the new connector
                // does not save data into a config or rename bindings.
                connectorDataGrid.RxDataGridChanged -= connectorDataGrid_RxDataGridChanged;
                connectorDataGrid.RxColumnRenamed -= new EventHandler<RxColumnRenamedEventArgs>(connectorDataGrid_RxColumnRenamed);

                if (selectedConfig != null)
                {
                    // Unsaved grid edits of the connector being left are written into its cache
                    // before selectedConfig changes.
                    if (selectedConfig.ConfigControl.IsDataLoaded && selectedConfig.IsDataDirty)
                        SaveDataGridIntoDataCache();
                    selectedConfig = null;
                }
                if (dataConnectorConfigIndex > -1)
                {
                    selectedConfig = dataConnectorConfigList[dataConnectorConfigIndex];
                }

                // With no connector the grid is hidden and the "no data source" panel is shown in
                // its place.
                connectorDataGrid.Visible = selectedConfig != null;
                panelNoDataSource.Visible = selectedConfig == null;

                buttonAutoGenerate.Enabled = bindingModel.AutoGenerateDataSourceEnabled;
                textBoxRange.Enabled = selectedConfig != null && !IsReadOnly;
                radioButtonRange.Enabled = selectedConfig != null && !IsReadOnly;
                radioButtonRange.Checked = selectedConfig != null && testCaseNodeCopy.IsDataRangeActive; //update checked in case of old selected connector
                radioButtonSourceAllRows.Enabled = !IsReadOnly;

                if (selectedConfig != null)
                {
                    //get always the dataCache from the connectorManager instead of the dataCache from the GUI-List
                    DataCache dataCache = testSuiteCopy.DataConnectorManager.GetDataCacheByConnectorId(selectedConfig.DataCache.Connector.Id);
                    // If the manager has no cache for this connector id, the config keeps its own
                    // cache.
                    if (dataCache != null)
                        selectedConfig.DataCache = dataCache;

                    // A reload is forced only when the cache is not loaded yet; a loaded cache is
                    // shown at once.
                    RefreshUIAndDataCache(selectedConfig.DataCache, !selectedConfig.DataCache.Loaded);

                    // The change handler is attached for every selected connector, but the rename
                    // handler only when both the connector and the dialog are editable.
                    connectorDataGrid.RxDataGridChanged += connectorDataGrid_RxDataGridChanged;
                    if (!selectedConfig.DataCache.Connector.IsReadOnly && !IsReadOnly)
                    {
                        connectorDataGrid.RxColumnRenamed += new EventHandler<RxColumnRenamedEventArgs>(connectorDataGrid_RxColumnRenamed);
                    }
                }
                else
                {
                    RefreshVariableBindingPresenter();
                }

                RefreshAutoGenerateButton();
            }
            catch
            {
                connectorDataGrid.ClearTable();
                connectorDataGrid.ReadOnly = true;
            }
        }

        /// <summary>
        /// Always reloads the selected cache, even when it is already loaded.
        /// </summary>
        private void RefreshSelectedDataGrid()
        {
            if (selectedConfig != null)
            {
                var dataCache = selectedConfig.DataCache;
                RefreshUIAndDataCache(dataCache, true);
            }
        }

        private void RefreshUIWithLoadedCache(DataCache dataCache)
        {
            // The grid is bound only when the cache still belongs to the selected connector (same
            // id) and is loaded, so a cache for a connector the user has already left does not
            // replace the grid.
            if(selectedConfig != null && dataCache.Connector.Id == selectedConfig.DataCache.Connector.Id && dataCache.Loaded)
            {
                BindConnectorDataGrid(dataCache);
            }
            // The presenter refresh, the dirty check and the UI state update run even when the
            // grid was not bound.
            RefreshVariableBindingPresenter();
            // Changes made to the suite copy while the cache loaded mark the dialog dirty, unless
            // it is already dirty or read-only.
            if (!isDirty && !IsReadOnly && testSuiteCopy.IsDirty)
            {
                SetDirty(true);
            }
            UpdateUserInterfaceState();
        }

        private void RefreshUIAndDataCache(DataCache dataCache, bool reloadDataCache)
        {
            if (reloadDataCache || !dataCache.Loaded)
            {
                // A job that is running and not canceled for this connector is reused, so asking
                // for the same connector twice does not start a second load.
                Core.BackgroundJobContext job = GetActiveRefreshJob(dataCache);

                if (job == null || job.Canceled)
                {
                    // Before a new load starts, every pending job is canceled, not only this
                    // connector's. For example, switching to connector B while A still loads
                    // cancels A's job. The map is then replaced by the one that LoadCache returns.
                    CancelPendingRefreshJob();
                    lock (this)
                    {
                        activeRefreshJobs = dataCacheService.LoadCache(dataCache, null);
                    }
                }
            }
            else
            {
                // If the dataCache is already loaded, it is safe to call RefreshUIWithLoadedCache() directly
                // instead of passing it as onCompleted to dataCacheService.LoadCache(). The background load
                // operation happens without locking, and may take some time to complete, so not locking RefreshUIWithLoadedCache()
                // avoids unnecessary blocking. 
                RefreshUIWithLoadedCache(dataCache);
            }
        }

        /// <summary>
        /// The jobs are copied while holding the lock and canceled after it is released, so Cancel
        /// calls never run while the dialog lock is held.
        /// </summary>
        private void CancelPendingRefreshJob()
        {
            List<Core.BackgroundJobContext> jobsList;
            lock (this)
            {
                jobsList = new List<Core.BackgroundJobContext>(activeRefreshJobs.Values);
            }
            foreach (Core.BackgroundJobContext job in jobsList)
            {
                job.Cancel();
            }
        }

        /// <summary>
        /// Returns null for a null cache or for a connector id with no job in the map.
        /// </summary>
        private Core.BackgroundJobContext GetActiveRefreshJob(DataCache dataCache)
        {
            Core.BackgroundJobContext activeJob = null;
            if (dataCache != null)
            {
                lock (this)
                {
                    activeRefreshJobs.TryGetValue(dataCache.Connector.Id, out activeJob);
                }
            }
            return activeJob;
        }

        private void ShowWaitDialogIfRequired()
        {
            // An update context that is already open is not entered a second time.
            if (updateContext.InUpdate) 
                return;
            
            Core.BackgroundJobContext activeJob = null;
            if (selectedConfig != null)
                activeJob = GetActiveRefreshJob(selectedConfig.DataCache);

            // The wait dialog is shown only while the selected connector has a job that is not
            // canceled. On the data source tab it always appears; on the data binding tab only
            // while the column info is missing.
            if (activeJob != null && !activeJob.Canceled)
            {
                //show waitdialog, when configuration is being loaded
                //or when binding columns are being loaded
                if (SelectedTabPage == tabPageDataSource || (SelectedTabPage == tabPageDataBinding && !selectedConfig.DataCache.ColumnsLoaded))
                {
                    string waitMessage;
                    if (SelectedTabPage == tabPageDataSource)
                    {
                        // Loading configuration
                        waitMessage = "Loading data from data source. Please wait...";
                    }
                    else
                    {
                        // Loading columns for data binding
                        waitMessage = "Loading data binding column info. Please wait...";
                    }
                    updateContext.Enter(waitMessage, selectedConfig.DataCache.HasAnyCachedColumns, true);
                }
            }
        }

        private void BindConnectorDataGrid(DataCache dataCache)
        {
            // The grid is read-only if the connector or the dialog is read-only, or if the dialog
            // is not in studio mode.
            bool isReadOnly = dataCache.Connector.IsReadOnly || IsReadOnly || !StudioMode;
            // The table is cleared only when the read-only mode changes; otherwise the grid is
            // bound again without clearing.
            if (connectorDataGrid.ReadOnly != isReadOnly)
            {
                connectorDataGrid.ClearTable();
                connectorDataGrid.ReadOnly = isReadOnly;
            }

            connectorDataGrid.BindAsynch(dataCache);
        }

        // Only effective for original datasets (studioMode | modifiers)
        private void connectorDataGrid_RxColumnRenamed(object sender, RxColumnRenamedEventArgs e)
        {
            // Both binding infos use the selected connector's id and the current data context and
            // differ only in the column name. Every binding in the suite copy that uses the old
            // column name is moved to the new one.
            String dataConnectorId = selectedConfig.DataCache.Connector.Id.ToString();
            var oldDataInfo = new DataConnectorBindingInfo(e.OldName,
                    (CaseInsensitiveString)dataConnectorId, testCaseNodeCopy.DataContext);
            var newDataInfo = new DataConnectorBindingInfo(e.NewName,
                    (CaseInsensitiveString)dataConnectorId, testCaseNodeCopy.DataContext);
            testSuiteCopy.DataBindingManager.UpdateAllDataBindingsDataName(oldDataInfo, newDataInfo);
            variableBindingPresenter.Refresh();
        }

        private void SetTestCaseDataContext()
        {
            // With no connector selected, the data context is cleared only if a connector had been
            // selected before. During a switch from the combo box, oldDataConnectorName still
            // holds the previous name at this point.
            if (selectedConfig != null)
            {
                testCaseNodeCopy.SetDataContext(selectedConfig.DataCache);
            }
            else if (!string.IsNullOrEmpty(oldDataConnectorName))
            {
                testCaseNodeCopy.SetDataContext(null);
            }
            // The stored range is applied only when it is both active and valid.
            if (testCaseNodeCopy.IsDataRangeActive && testCaseNodeCopy.IsDataRangeValid)
            {
                testCaseNodeCopy.SetCurrentDataRange();
            }
        }

        private void contextMenuNew_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var item = e.ClickedItem;
            try
            {
                // Menu items whose Tag holds no connector type are ignored.
                var connectorType = (Type)item.Tag;
                if (connectorType == null)
                    return;

                var guid = TestSuiteUtil.GetFactoryIdentifierForDataConnector(connectorType);
                var newConfigEntry = new DataConnectorConfigWrapper(guid, null);
                var newDataConnectorConfig = newConfigEntry.ConfigControl;

                // The name is made unique against the current list, starting from "NewConnector".
                String newName = TestSuiteUtil.MakeUniqueDataConnectorName("NewConnector", dataConnectorConfigList);
                newDataConnectorConfig.TextBoxNameText = newName;//Required if no VariableSet is available

                // A simple connector is saved and added at once, and an inline edit box is placed
                // over the combo box for renaming; editControl_DataModified applies the new name.
                // Every other connector type is set up in ManageDataSourcesDialog.
                if (newDataConnectorConfig is SimpleDataConnectorConfig)
                {
                    newDataConnectorConfig.SaveConfigData();
                    connectorDataGrid.ReadOnly = !StudioMode;
                    dataConnectorConfigList.Add(newConfigEntry);
                    editControl.EditTextBox.Text = newDataConnectorConfig.TextBoxNameText;
                    editControl.Width = comboBoxSourceDataSource.Width + 1;
                    editControl.Height = comboBoxSourceDataSource.Height;
                    editControl.Show(tabPageDataSource, comboBoxSourceDataSource.Bounds.Location);
                    editControl.EditTextBox.Focus();
                    editControl.EditTextBox.SelectAll();
                }
                else
                {
                    using (var dlg = new ManageDataSourcesDialog(dataConnectorConfigList,
                        testSuiteEditor, -1, StudioMode))
                    {
                        dlg.AddConnectorAndShowConfig(newConfigEntry);
                        dlg.StartPosition = FormStartPosition.CenterParent;
                        dlg.ShowDialog(this);
                        // Only when the dialog reports changes is its list adopted and its changed
                        // ids recorded, including the id of the data source the test case
                        // currently uses.
                        if (dlg.HasModifiedData)
                        {
                            HasModifiedData = true;
                            DataConnectorConfigList = dlg.DataConnectorConfigList;
                            RefreshDataSource();
                            AddEffectiveModifiedDataIds(dlg.EffectiveModifiedDataIds);
                            // an existing connector has changed (e.g. connector type)
                            if (testCaseNode.DataSource != null)
                            {
                                AddEffectiveModifiedDataId((CaseInsensitiveString) testCaseNode.DataSource.Id.ToString());
                            }
                        }
                    }
                }
                // Both paths end here: the new connector's cache becomes the data context, and the
                // connector is looked up by name in the sorted list and selected.
                testCaseNodeCopy.SetDataContext(newDataConnectorConfig.DataCache);
                dataConnectorConfigList.Sort(new DataConnectorNameAscendingComparer());
                int index = TestSuiteUtil.GetConfigListIndexByDataConnectorName(newDataConnectorConfig.ConnectorName, dataConnectorConfigList);
                SetSelectedConfigAndUpdateDataViews(index);
                RefreshDataSource();
            }
            catch (Exception ex)
            {
                TestSuiteUtil.ShowErrorMessage(ex);
            }
        }

        private void AddEffectiveModifiedDataId(CaseInsensitiveString id)
        {
            // A null id or one already in the list is not added, so each id appears at most once.
            if (id != null && !effectiveModifiedDataIds.Contains(id))
            {
                effectiveModifiedDataIds.Add(id);
            }
        }

        private void editControl_DataModified(object sender, EventArgs e)
        {
            // The typed name is normalized first. It is applied only if it is not empty and no
            // connector uses it yet (the lookup returns null); otherwise the edit is ignored
            // without a message.
            var newName = StringTools2.FixNameWithMinimalReplaceSet(editControl.EditTextBox.Text);
            if (!string.IsNullOrEmpty(newName) && TestSuiteUtil.IsDataConnectorNameUsed(newName, dataConnectorConfigList) == null)
            {
                selectedConfig.ConfigControl.TextBoxNameText = newName;
                selectedConfig.ConfigControl.SaveConfigData();
                RefreshDataSource();
            }
        }

        private void buttonSourcePrev_Click(object sender, EventArgs e)
        {
            // If the save changes dialog returns false, the preview does not open.
            if (!OpenSaveChangesDialog(Properties.Resources.SaveChangesBeforeOpeningEffectiveDataSet))
            {
                return;
            }

            using (var dlg = new EffectiveDataSetDialog(testCaseNodeCopy.DataContext))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ShowDataGrid();
                dlg.ShowDialog(this);
            }
        }

        private void comboBoxGeneralError_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Loaded)
            {
                return;
            }

            // The combo index is cast straight to ErrorBehavior, so the combo items must be in the
            // same order as the enum values.
            testCaseNodeCopy.ErrorBehavior = (ErrorBehavior) comboBoxGeneralError.SelectedIndex;
            SetDirty(true);
        }

        private void comboFilterActions_itemCheck(object sender, EventArgs e)
        {
            if (!Loaded)
            {
                return;
            }
            
            SetDirty(true);
        }

        private void textBoxGeneralName_Validating(object sender, CancelEventArgs e)
        {
            // An invalid name cancels validation, which keeps the focus in the name box.
            e.Cancel = !CheckName();
        }

        private bool CheckName()
        {
            var newName = textBoxGeneralName.Text;
            // newName is passed by reference and comes back in its fixed form. The test case gets
            // the fixed name, and the dialog is marked dirty even if the name has not changed.
            var errorMessage = FixNameAndSetErrorMessage(ref newName);
            if (errorMessage != null)
            {
                MessageBox.Show(errorMessage, TestSuiteUtil.PropertyDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            ((TestSuiteEntry)testCaseNodeCopy).Name = newName;
            SetDirty(true);
            return true;
        }

        /// <summary>
        /// An empty name fails before it is fixed. The uniqueness check excludes the original
        /// testCaseNode, so keeping the current name passes; the error message shows the fixed
        /// name.
        /// </summary>
        private string FixNameAndSetErrorMessage(ref string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                return "It is not allowed to use an empty name";
            }

            newName = TestSuiteEntryUtil.FixName(newName);
            if (((ITestSuiteEntryRootInternal)testSuiteEditor.TestSuite).IsNameUsed(newName, Opt.From(testCaseNode)))
            {
                return "The name '" + newName + "' is already used.";
            }
            return null;
        }

        private void comboBoxGeneralReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 (no selection) does not change the report level.
            if (Loaded && comboBoxGeneralReport.SelectedIndex > -1)
            {
                SetReportLevelFromGui(comboBoxGeneralReport, testCaseNodeCopy);
                SetDirty(true);
            }
        }

        private void checkBoxShowProgress_CheckedChanged(object sender, EventArgs e)
        {
            SetDirty(true);
        }

        private void textBoxReportAutoSave_TextChanged(object sender, EventArgs e)
        {
            SetDirty(true);
        }

        private void buttonSourceRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // A refresh needs a selected connector with a cache, and the user must accept the
                // save changes dialog before the data is reloaded.
                if ((selectedConfig!=null) && (selectedConfig.DataCache != null))
                {
                    if (!OpenSaveChangesDialog(Properties.Resources.SaveChangesBeforeRefreshing))
                    {
                        return;
                    }

                    RefreshSelectedDataGrid();
                }
            }
            catch (Exception exception)
            {
                // The error is wrapped with a refresh prefix before it is shown.
                TestSuiteUtil.ShowErrorMessage(new RanorexException("Data connector refresh error: ", exception));
            }
        }

        private void checkBoxCompress_CheckedChanged(object sender, EventArgs e)
        {
            if (Loaded)
            {
                SetDirty(true);
            }
        }

        private void visibleWhitespace_CheckedChanged(object sender, EventArgs e)
        {
            if (Loaded)
            {
                SetDirty(true);
            }
        }

        private void radioButtonSourceFrom_CheckedChanged(object sender, EventArgs e)
        {
            if (!Loaded)
            {
                return;
            }
            try
            {
                // Choosing all rows resets the data context to its full range. The active flag
                // then follows the range button, so one handler serves both buttons.
                if (radioButtonSourceAllRows.Checked)
                {
                    testCaseNodeCopy.DataContext.SetFullRange();                    
                }
                testCaseNodeCopy.IsDataRangeActive = radioButtonRange.Checked;
                SetDirty(true);
                UpdateUserInterfaceState();
            }
            catch (Exception exception)
            {
                // If applying the range fails, the selection returns to all rows and the error is
                // shown.
                radioButtonSourceAllRows.Checked = true;
                TestSuiteUtil.ShowErrorMessage(exception);
            }
        }

        private void radioButtonSourceAllRows_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUserInterfaceState();
        }

        private void contextMenuItemRange_Click(Object sender, EventArgs e)
        {
            // Nothing happens when no rows are selected. Otherwise the indices come back sorted,
            // and a single DataRange is tried first; when that returns null, a DataRangeSet is
            // built from the same indices.
            var rows = TestSuiteUtil.GetIndexSortedSelectedRows(connectorDataGrid.SelectedRows);
            if (rows.Count > 0)
            {
                var sortedRows = new int[rows.Count];
                for (int i = 0; i < rows.Count; i++)
                {
                    sortedRows[i] = rows[i].Index;
                }
                var dataRange = DataRange.TryCreateFromIndices(sortedRows) ?? DataRangeSet.TryCreateFromIndices(sortedRows);
                // The range is written into the text box and applied at once through SetRange,
                // without waiting for validation.
                textBoxRange.Text = dataRange.ToString();
                radioButtonRange.Checked = true;
                SetRange();
            }
        }
        private void OnIsDirtyChanged()
        {
            SetDirty(true);
        }

        #region ReportOptionsTab
        private void buttonreportXSLBrowse_Click (object sender, EventArgs e)
        {
            BrowseReportTemplateFolder();
        }

        private void BrowseReportTemplateFolder()
        {
            try
            {
                // The browser starts in the project folder if there is one. When the box holds a
                // path, it is made relative to the project (or kept as typed) and combined with
                // the project path; Path.Combine returns the second part unchanged when it is
                // rooted. The result is used only if the folder exists.
                string path = textBoxReportTemplateFolder.Text;
                var fbd = new FolderBrowserDialog();
                ideService.CurrentProjectFolder.Map(v => fbd.SelectedPath = v);
                if (path != string.Empty)
                {
                    if (ideService.CurrentProjectFolder.HasValue)
                    {
                        string projectPath = ideService.CurrentProjectFolder.Value;
                        string relPath = ideService.GetRelativePathToProjectFolder(path).UnwrapOr(path);
                        string fullPath = Path.Combine(projectPath, relPath);
                        if (Directory.Exists(fullPath))
                        {
                            fbd.SelectedPath = fullPath;
                        }
                    }
                }

                // The chosen folder is added to the project, with any failure shown by
                // ShowAddToProjectFail. The box then stores the path relative to the project when
                // one can be built, otherwise the absolute path.
                if (fbd.ShowDialog(this) == DialogResult.OK && CheckCustomReportFolderValid(fbd.SelectedPath))
                {
                    string p = fbd.SelectedPath;

                    ideService.AddExistingFolderToProject(p, ShowAddToProjectFail);
                    ideService.GetRelativePathToProjectFolder(fbd.SelectedPath)
                        .Map(relativePath => p = relativePath);
                    textBoxReportTemplateFolder.Text = p;
                }
                UpdateCreateTemplateButtonState();
            }
            catch (Exception ex)
            {
                // Any failure is shown as a fixed message and written to the log as a warning.
                MessageBox.Show(this, "Failed to change report template folder.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                logger.Warn(ex);
            }
        }

        private void ShowAddToProjectFail(string reason)
        {
            MessageBox.Show(this, $"{reason}",
                 Properties.Resources.TestCasePropertyDialogFolderNotIncludedIntoProject,
                 MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void buttonreportDirBrowse_Click (object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            // The chosen path is used as is, with no project-relative conversion; the TextChanged
            // handler checks it.
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                textBoxReportDir.Text = fbd.SelectedPath;
            }
        }

        private void textBoxReportDir_TextChanged (object sender, EventArgs e)
        {
            // Each edit updates the preview and the error icon and marks the dialog dirty, even
            // while the dialog loads.
            UpdateReportFileNamePreview();
            SetReportErrorProvider(textBoxReportDir, ReportFileDirectoryErrorMessage());
            SetDirty(true);
        }

        private void SetReportErrorProvider(System.Windows.Forms.Control control, string errorMessage)
        {
            errorProviderReportFileName.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
            errorProviderReportFileName.SetError(control, errorMessage);
        }

        private void textBoxReportFormat_TextChanged (object sender, EventArgs e)
        {
            SetReportErrorProvider(textBoxReportFormat, ReportFileDirectoryErrorMessage());
            SetReportErrorProvider(textBoxReportFormat, ReportFileFormatErrorMessage());
            UpdateReportFileNamePreview();
            SetDirty(true);
        }

        private void UpdateReportFileNamePreview()
        {
            // Status placeholders are resolved first, then date placeholders against the current
            // time. The directory and file name are joined with the platform separator only when
            // the directory is not empty.
            var directory = ResolveStatusPreview(textBoxReportDir.Text);
            var filename = ResolveStatusPreview(textBoxReportFormat.Text);
            directory = TestReport.ResolvePlaceholders(directory, DateTime.Now);
            filename = TestReport.ResolvePlaceholders(filename, DateTime.Now);
            if (!string.IsNullOrEmpty(directory))
                filename = directory + Path.DirectorySeparatorChar + filename;
            labelReportFileNamePreview.Text = filename;
        }

        private string ReportFileDirectoryErrorMessage()
        {
            try
            {
                string directory = textBoxReportDir.Text;
                if (string.IsNullOrEmpty(directory))
                {
                    // An empty directory counts as valid and gives an empty message, which clears
                    // the error icon.
                    return string.Empty;
                }
                if (!FileSystem.IsValidPath(directory))
                {
                    // The message lists every character that Path reports as invalid in a path.
                    var invalidCharsString = ToReadableList(Path.GetInvalidPathChars());
                    return string.Format(Localization.TestCasePropertyDialogReportDirectoryInvalid1A, invalidCharsString);
                }
                // The directory is checked for result placeholders with a trailing backslash
                // added.
                var resultPlaceholderError = GetTestResultPlaceholderError(directory + "\\");
                if (!string.IsNullOrEmpty(resultPlaceholderError))
                {
                    return resultPlaceholderError;
                }
                return string.Empty;
            }
            catch
            {
                // Any exception during the check gives the general invalid directory message.
                return Localization.TestCasePropertyDialogReportDirectoryInvalid;
            }
        }

        private string ReportFileFormatErrorMessage()
        {
            try
            {
                var filename = textBoxReportFormat.Text;

                // The checks run in a fixed order: invalid characters, result placeholders, then
                // the extension. Only the first failure is reported.
                var invalidCharMessage = GetInvalidFileNameCharMessage(filename, Localization.TestCasePropertyDialogReportFilenameInvalidChar1A);
                if (!string.IsNullOrEmpty(invalidCharMessage))
                {
                    return invalidCharMessage;
                }
                var resultPlaceholderError = GetTestResultPlaceholderError(filename);
                if (!string.IsNullOrEmpty(resultPlaceholderError))
                {
                    return resultPlaceholderError;
                }
                // The extension is lower-cased before it is looked up in validReportExtensions, so
                // the comparison ignores case.
                if (!validReportExtensions.Contains(Path.GetExtension(filename).ToLowerInvariant()))
                {
                    return string.Format(Localization.TestCasePropertyDialogReportFilenameInvalid1A, ToReadableList(validReportExtensions));
                }
                return string.Empty;
            }
            catch
            {
                return Localization.TestCasePropertyDialogReportFilenameInvalid;
            }
        }

        private void textBoxReportTemplateFolder_TextChanged(object sender, EventArgs e)
        {
            SetDirty(true);
            UpdateCreateTemplateButtonState();
        }

        private void textBoxRange_Enter(object sender, EventArgs e)
        {
            radioButtonRange.Checked = true;
        }
        #endregion

        private void TestCasePropertyDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // make sure to always restore the window size, also in maximized state
            Size currentFormSize = WindowState == FormWindowState.Normal ? base.Size : base.RestoreBounds.Size;

            // User settings are saved only when the size has changed.
            if (Core.Configuration.Current.TestCasePropertyDialog.DialogSize != currentFormSize)
            {
                // save form size
                Core.Configuration.Current.TestCasePropertyDialog.DialogSize = currentFormSize;
                Core.Configuration.Current.TrySaveToUserSettings();
            }
            // save form state
            Core.Configuration.Current.TestCasePropertyDialog.DialogState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
        }

        #region DataSource event handling

        private void textBoxSourceFrom_Validating(object sender, CancelEventArgs e)
        {
            SetRange();
        }

        private void SetRange()
        {
            // The range text is applied only while the range button is selected; otherwise null
            // clears the range.
            if (radioButtonRange.Checked)
            {
                testCaseNodeCopy.SetRange(textBoxRange.Text);
            }
            else
            {
                testCaseNodeCopy.SetRange(null);
            }
        }
        #endregion

        private void tabControlProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab changes that arrive before the suite copy exists are ignored.
            if (testSuiteCopy == null)
            {
                return;
            }
            if (SelectedTabPage != tabPageGeneral)
            {
                // RefreshDataSource can switch selectedConfig through the combo box event, and
                // that handler already updates the views. The views are refreshed here only when
                // the selection has stayed the same.
                var selectedConfigHelper = selectedConfig;
                RefreshDataSource();
                if (selectedConfigHelper == selectedConfig)
                {
                    if (selectedConfig == null ||
                        selectedConfig.DataCache.ColumnsLoaded)
                    {
                        RefreshVariableBindingPresenter();
                    }
                    else
                    {
                        // If the column info is missing, the cache is loaded without forcing a
                        // reload.
                        RefreshUIAndDataCache(selectedConfig.DataCache, false);
                    }
                }
                // Runs after any load has started, so a job that is now running can bring up the
                // wait dialog.
                ShowWaitDialogIfRequired();
            }
            if (SelectedTabPage == conditionTab)
            {
                // The condition tab reloads its sources each time it is shown.
                conditionHostView.RefreshSources();
            }
        }

        #region Report Tab Event Handling

        private void checkBoxReportEnabled_CheckedChanged(object sender, EventArgs e)
        {
            ReactOnEnableReportChanged();
        }

        private void ReactOnEnableReportChanged()
        {
            if (Loaded)
            {
                SetDirty(true);
            }
            // The groups are shown or hidden by the check box alone. Their child controls are
            // enabled only when the report is enabled and the dialog is not read-only.
            bool reportEnabled = checkBoxReportEnabled.Checked;
            groupBoxReport.Visible = reportEnabled;
            groupBoxReportTemplate.Visible = reportEnabled;
            groupBoxScreenshotSettings.Visible = reportEnabled;
            groupBoxVideoSettings.Visible = reportEnabled;
            reportDisabledPanel.Visible = !reportEnabled;

            bool enable = !IsReadOnly && reportEnabled;
            ChangeEnabledForChildControls(groupBoxReport, enable);
            ChangeEnabledForChildControls(groupBoxReportTemplate, enable);
            ChangeEnabledForChildControls(groupBoxScreenshotSettings, enable);
            ChangeEnabledForChildControls(groupBoxVideoSettings, enable);
        }
        #endregion
    }
}
