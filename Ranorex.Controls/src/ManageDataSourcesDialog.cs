/*
 * Edits a working copy of a test suite's data connector configurations in a modal WinForms dialog.
 * The grid shows one row per configuration (name, connector type, usage count), and each row's Tag
 * holds its DataConnectorConfigWrapper. Selecting a row swaps that wrapper's config control into
 * the panel and hooks name validation and change events onto it. Adding, cloning, renaming,
 * deleting or editing marks the dialog dirty and records affected connector ids. Apply or OK
 * rebuilds the working list from the grid rows, saves dirty configurations and lets the
 * TestSuiteEditor veto the save. The results are exposed through HasModifiedData,
 * EffectiveModifiedDataIds and DataConnectorConfigList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Data;
using NLog;
using Ranorex.Controls.Utils;
using Ranorex.Core.Repository;
using Ranorex.Libs;
namespace Ranorex.Controls
{
  using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
  using Form = System.Windows.Forms.Form;
  using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
  public class ManageDataSourcesDialog : Form
  {
    /// <summary>
    /// When false, New is disabled from the start, Delete and Clone stay disabled because both
    /// selection properties return false, and every config control shown is disabled.
    /// </summary>
    private readonly bool studioMode;

    private const string dialogName = "Manage Data Sources";
    private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger ();
    private readonly IList<DataConnectorConfigWrapper> dataConnectorConfigList;
    private readonly TestSuiteEditor testSuiteEditor;
    private readonly DataSortInfo sortInfo;
    private readonly IEnumerable<DataConnector> usedDataConnectors;
    /// <summary>
    /// True while the grid or a config holds unsaved changes; it drives the Apply button and
    /// decides whether OK saves before closing.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// Stays false until InitDataConnectorList has filled the grid, so SetDirty and the
    /// SelectionChanged handler ignore the events raised while the initial rows are added.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// Index of the row to preselect on opening; after a delete it holds the index of the row that
    /// gets selected instead.
    /// </summary>
    private int dataSourceIndex;
    /// <summary>
    /// The wrapper whose control sits in the panel and carries this dialog's event handlers;
    /// SetConfigControl detaches those handlers before replacing it.
    /// </summary>
    private DataConnectorConfigWrapper selectedConfig;
    /// <summary>
    /// A row selected before the form is shown; OnShown selects it again if the selection has
    /// changed by then.
    /// </summary>
    private DataGridViewRow pendingRowSelection;
    private System.ComponentModel.IContainer components;
    private SplitButton buttonNew;
    private System.Windows.Forms.Button buttonDelete;
    private System.Windows.Forms.Panel panelDataSourceConfig;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripNew;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.Button buttonApply;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    private DataGridViewEx dataGridViewDataSources;
    private System.Windows.Forms.GroupBox groupBoxDataSourceConfig;
    private System.Windows.Forms.Button buttonClone;
    private System.Windows.Forms.DataGridViewTextBoxColumn DataSourceName;
    private System.Windows.Forms.DataGridViewTextBoxColumn DataConnectorType;
    private System.Windows.Forms.DataGridViewTextBoxColumn NumberOfUsages;
    /// <summary>
    /// Ids of existing connectors that were renamed, edited or deleted. Entries are never removed
    /// and duplicates are kept.
    /// </summary>
    private readonly List<CaseInsensitiveString> effectiveModifiedDataIds = new List<CaseInsensitiveString> ();

    /// <summary>
    /// Works on a copy of the caller's list, so the caller's list is untouched unless it later
    /// reads DataConnectorConfigList. The assignment order matters: testSuiteEditor is needed for
    /// the usage counts, and sortInfo and studioMode are needed before InitDataConnectorList, which
    /// sorts rows and shows the first config.
    /// </summary>
    internal ManageDataSourcesDialog (IList<DataConnectorConfigWrapper> dataConnectorConfigList, TestSuiteEditor testSuiteEditor, int dataSourceIndex, bool studioMode)
    {
      InitializeComponent ();
      // Lets Cancel take focus and close the dialog without running the name box's Validating
      // handler, which could otherwise cancel the focus change over an invalid name.
      this.buttonCancel.CausesValidation = false;

      this.testSuiteEditor = testSuiteEditor;
      this.dataSourceIndex = dataSourceIndex;
      HasModifiedData = false;
      this.dataConnectorConfigList = TestSuiteUtil.CopyDataConnectorConfigList (dataConnectorConfigList, true);
      usedDataConnectors = this.testSuiteEditor.TestSuite.GetUsedDataConnectorsInTestSuite ();
      sortInfo = new DataSortInfo (this.DataSourceName);
      this.studioMode = studioMode;
      InitDataConnectorList ();

      buttonDelete.Enabled = AreDataSourceRowsSelected;
      buttonClone.Enabled = IsOneDataSourceRowSelected;
      buttonNew.Enabled = studioMode;
      WinFormsThemeManager.Apply (this, true);
    }

    /// <summary>
    /// Set to true only by a save that succeeds while changes are pending, and never reset
    /// afterwards.
    /// </summary>
    public bool HasModifiedData { get; private set; }

    /// <summary>
    /// A read-only wrapper over the live list, so ids recorded after this property is read still
    /// show up through it.
    /// </summary>
    internal IList<CaseInsensitiveString> EffectiveModifiedDataIds
    {
      get
      {
        return effectiveModifiedDataIds.AsReadOnly ();
      }
    }

    /// <summary>
    /// Each call returns a new copy of the saved working list sorted by name. Unsaved grid changes
    /// are only included after Apply or OK has run SaveData.
    /// </summary>
    internal List<DataConnectorConfigWrapper> DataConnectorConfigList
    {
      get
      {
        var list = TestSuiteUtil.CopyDataConnectorConfigList (dataConnectorConfigList, true);
        list.Sort (new DataConnectorNameAscendingComparer ());
        return list;
      }
    }

    private bool AreDataSourceRowsSelected
    {
      get
      {
        return studioMode && dataGridViewDataSources.SelectedRows.Count > 0;
      }
    }
    private bool IsOneDataSourceRowSelected
    {
      get
      {
        return studioMode && dataGridViewDataSources.SelectedRows.Count == 1;
      }
    }

    /// <summary>
    /// Marking the control as loaded and dirty stops SelectionChanged from calling SetConfigData on
    /// it, keeps SetConfigControl from discarding it, and makes SaveData persist it. The row is
    /// kept as an object, not an index, because SortRows moves it.
    /// </summary>
    internal void AddConnectorAndShowConfig (DataConnectorConfigWrapper config)
    {
      config.ConfigControl.IsConfigLoaded = true;
      config.ConfigControl.IsConfigDirty = true;
      SetConfigControl (config);
      var row = AddConfigToDataGridView (config);
      config.ConfigControl.ShowConfig ();
      SetDirty (true);
      SortRows ();
      SelectDataSourceRow (row);
      // Kept so OnShown selects the row again if it was added before the dialog was shown.
      pendingRowSelection = row;
      if (!row.Displayed)
      {
        // Scrolls the sorted grid so the newly added row is visible.
        dataGridViewDataSources.FirstDisplayedScrollingRowIndex = row.Index;
      }
    }

    /// <summary>
    /// Takes the pending row exactly once. It skips the row if it has already been removed from the
    /// grid, and it only selects again when the selection is not exactly that single row.
    /// </summary>
    protected override void OnShown (EventArgs e)
    {
      base.OnShown (e);
      var row = pendingRowSelection;
      pendingRowSelection = null;
      if (row?.DataGridView == null) { return; }

      if ((dataGridViewDataSources.SelectedRows.Count != 1) || (!row.Selected))
      {
        SelectDataSourceRow (row);
      }
    }

    /// <summary>
    /// The cells are added in the same order as the grid's columns: name, type, then usage count.
    /// </summary>
    private static DataGridViewRow CreateDataSourceRow (string name, string type, int numberOfUsages)
    {
      var dataSourceRow = new DataGridViewRow ();
      DataGridViewCell cell = new DataGridViewTextBoxCell ();
      cell.Value = name;
      dataSourceRow.Cells.Add (cell);

      cell = new DataGridViewTextBoxCell { Value = type };
      dataSourceRow.Cells.Add (cell);

      cell = new DataGridViewTextBoxCell { Value = numberOfUsages };
      dataSourceRow.Cells.Add (cell);
      return dataSourceRow;
    }

    /// <summary>
    /// Fills and sorts the grid and clamps a negative index to 0; for example, an index of -1 with
    /// three rows selects row 0. loaded is set before the selection so that SelectionChanged loads
    /// the chosen row's config. The index refers to the sorted order.
    /// </summary>
    private void InitDataConnectorList ()
    {
      RefreshDataGridViewDataSources ();
      var rows = dataGridViewDataSources.RowCount;
      if (rows > 0 && dataSourceIndex < 0)
      {
        dataSourceIndex = 0;
      }
      loaded = true;
      if (rows > 0)
      {
        var selectedRow = dataGridViewDataSources.Rows[dataSourceIndex];
        SelectDataSourceRow (selectedRow);
        pendingRowSelection = selectedRow;
      }
    }

    /// <summary>
    /// Clearing the selection first leaves exactly one row selected; setting CurrentCell moves the
    /// grid's current position to that row as well.
    /// </summary>
    private void SelectDataSourceRow (DataGridViewRow row)
    {
      dataGridViewDataSources.ClearSelection();
      dataGridViewDataSources.CurrentCell = row.Cells [0];
      row.Selected = true;
    }

    /// <summary>
    /// Each menu item's Tag carries the connector Type, and items without one are ignored. The new
    /// connector's name starts from "NewConnector" and is made unique against the grid rows. Any
    /// exception is shown to the user instead of being propagated.
    /// </summary>
    private void contextMenuStripNew_ItemClicked (object sender, ToolStripItemClickedEventArgs e)
    {
      var menuItem = e.ClickedItem;
      try
      {
        var dataConnectorType = (Type)menuItem.Tag;
        if (dataConnectorType == null)
        {
          return;
        }
        var dcName = TestSuiteUtil.MakeUniqueName ("NewConnector", -1, dataGridViewDataSources.Rows);
        var config = new DataConnectorConfigWrapper (TestSuiteUtil.GetFactoryIdentifierForDataConnector (dataConnectorType), null);

        config.ConfigControl.TextBoxNameText = dcName;
        AddConnectorAndShowConfig (config);
      }
      catch (Exception ex)
      {
        TestSuiteUtil.ShowErrorMessage (ex);
      }
    }

    /// <summary>
    /// Null ids are skipped, and an id is added again even if it is already present.
    /// </summary>
    private void AddEffectiveModifiedDataId (CaseInsensitiveString id)
    {
      if (id != null)
      {
        effectiveModifiedDataIds.Add (id);
      }
    }

    /// <summary>
    /// Ignored before loading finishes, so the Apply button stays in its designer state during
    /// initialisation.
    /// </summary>
    private void SetDirty (bool dirty)
    {
      if (loaded)
      {
        isDirty = dirty;
        buttonApply.Enabled = isDirty;
      }
    }

    /// <summary>
    /// Connectors without a DataCache, such as newly created ones, show 0 usages. The Tag links the
    /// row to its config; saving, deleting, cloning and selection all read it back from there.
    /// </summary>
    private DataGridViewRow AddConfigToDataGridView (DataConnectorConfigWrapper config)
    {
      var numberOfUsages = config.DataCache != null ? GetNumberOfUsages (config.DataCache.Connector) : 0;
      var row = CreateDataSourceRow (config.ConnectorName, config.ConnectorTypeName, numberOfUsages);
      row.Tag = config;
      dataGridViewDataSources.Rows.Add (row);
      return row;
    }

    /// <summary>
    /// Detaches the handlers from the previous wrapper and discards its control unless it holds
    /// unsaved edits. It then fits the new control to the panel width minus 2 pixels, keeping its
    /// height, and anchors it so it stretches horizontally. The handlers are removed before being
    /// added, so even reselecting the same config leaves one subscription per event. Passing null
    /// only detaches the handlers and clears the selection.
    /// </summary>
    private void SetConfigControl (DataConnectorConfigWrapper config)
    {
      if (selectedConfig != null)
      {
        selectedConfig.ConfigControl.TextBoxName.KeyDown -= new KeyEventHandler (this.TextBoxName_KeyDown);
        selectedConfig.ConfigControl.TextBoxName.Validating -= new CancelEventHandler (this.TextBoxName_Validating);
        selectedConfig.ConfigControl.DataConnectorConfigChanged -= new EventHandler (dataConnectorConfig_DataConnectorConfigChanged);
        if (!selectedConfig.ConfigControl.IsConfigDirty)
        {
          selectedConfig.DeleteConfigControl ();
        }
      }
      selectedConfig = config;
      if (config != null && config.ConfigControl != null)
        WinFormsThemeManager.Apply (config.ConfigControl, true);
      if (selectedConfig != null)
      {
        selectedConfig.ConfigControl.SuspendLayout ();
        selectedConfig.ConfigControl.ClientSize =
          new Size (panelDataSourceConfig.ClientSize.Width - 2, selectedConfig.ConfigControl.ClientSize.Height);
        selectedConfig.ConfigControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        selectedConfig.ConfigControl.Enabled = studioMode;
        ControlsUtil.ClearControlCollection (panelDataSourceConfig.Controls, false);
        panelDataSourceConfig.Controls.Add (selectedConfig.ConfigControl);
        selectedConfig.ConfigControl.Visible = true;
        selectedConfig.ConfigControl.ResumeLayout ();

        selectedConfig.ConfigControl.TextBoxName.KeyDown += new KeyEventHandler (this.TextBoxName_KeyDown);
        selectedConfig.ConfigControl.TextBoxName.Validating += new CancelEventHandler (this.TextBoxName_Validating);
        selectedConfig.ConfigControl.DataConnectorConfigChanged += new EventHandler (dataConnectorConfig_DataConnectorConfigChanged);
      }
    }

    /// <summary>
    /// Enter moves focus to the next control, which fires the name box's Validating handler.
    /// </summary>
    private void TextBoxName_KeyDown (object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        SelectNextControl (selectedConfig.ConfigControl.TextBoxName, true, true, false, true);
      }
    }

    /// <summary>
    /// Compares the cleaned text with the selected row's name cell. A name already used by another
    /// row, or an empty name, shows an error, cancels the focus change, restores OldTextBoxName and
    /// selects the text. An accepted name is written back to both the cell and the text box,
    /// records the connector id, marks the dialog dirty and re-sorts the grid. An unchanged name
    /// does nothing.
    /// </summary>
    private void TextBoxName_Validating (object sender, CancelEventArgs e)
    {
      if (dataGridViewDataSources.SelectedRows.Count < 1)
      {
        return;
      }
      var oldName = dataGridViewDataSources.SelectedRows [0].Cells [0].Value.ToString ();
      var newName = StringTools2.FixNameWithMinimalReplaceSet (selectedConfig.ConfigControl.TextBoxNameText);
      if (newName != oldName)
      {
        var excludeRow = dataGridViewDataSources.SelectedRows [0].Index;
        var warning = TestSuiteUtil.IsNameUsed (newName, excludeRow, dataGridViewDataSources.Rows);
        if (warning != null)
        {
          MessageBox.Show (warning, dialogName, MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
          e.Cancel = true;
        }
        else if (string.IsNullOrEmpty(newName))
        {
          MessageBox.Show ("Empty string is not allowed.",
                           dialogName, MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
          e.Cancel = true;
        }
        else
        {
          dataGridViewDataSources.SelectedRows [0].Cells [0].Value = newName;
          selectedConfig.ConfigControl.TextBoxNameText = newName;
          if (selectedConfig.ConfigControl.DataCache != null)
          {
            AddEffectiveModifiedDataId (selectedConfig.DataCache.Connector.Id.ToString());
          }
          SetDirty (true);
          SortRows ();
          return;
        }
        selectedConfig.ConfigControl.TextBoxNameText = selectedConfig.ConfigControl.OldTextBoxName;
        selectedConfig.ConfigControl.TextBoxName.Focus ();
        selectedConfig.ConfigControl.TextBoxName.SelectAll ();
      }
    }

    /// <summary>
    /// The sender is the config control raising the event; any edit to an existing connector
    /// records its id and enables Apply.
    /// </summary>
    private void dataConnectorConfig_DataConnectorConfigChanged (object sender,
                                                                 EventArgs e)
    {
      var config = (DataConnectorConfig)sender;
      if (config.DataCache != null)
      {
        AddEffectiveModifiedDataId (config.DataCache.Connector.Id.ToString());
      }
      SetDirty (true);
    }

    private void buttonApply_Click (object sender, EventArgs e)
    {
      if (isDirty)
      {
        SaveData ();
      }
    }

    /// <summary>
    /// Replaces the working list with the grid rows in their current order, so deleted rows drop
    /// out and new or cloned rows are added; it then saves each dirty config. If the editor rejects
    /// the save, or anything throws, it returns false and isDirty stays true, so Apply remains
    /// enabled and OK does not close. The list has already been replaced by then.
    /// </summary>
    private bool SaveData ()
    {
      try
      {
        dataConnectorConfigList.Clear ();
        foreach (DataGridViewRow row in dataGridViewDataSources.Rows)
        {
          var dataConnectorConfig = (DataConnectorConfigWrapper)row.Tag;
          dataConnectorConfigList.Add (dataConnectorConfig);
        }
        foreach (var config in dataConnectorConfigList)
        {
          if (config.IsConfigDirty)
          {
            config.ConfigControl.SaveConfigData ();
          }
        }
        if (testSuiteEditor != null)
        {
          var e = new DataSourceDialogSavingEventArgs (this);
          testSuiteEditor.OnManageDataSourceDialogSaving (e);
          if (!e.IsValid)
          {
            return false;
          }
        }
        if (isDirty)
        {
          HasModifiedData = true;
        }
        SetDirty (false);
      }
      catch (Exception ex)
      {
        TestSuiteUtil.ShowErrorMessage (ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Removing all rows and re-adding one per working config resets the grid to the saved state,
    /// sorted by the current sort settings.
    /// </summary>
    private void RefreshDataGridViewDataSources ()
    {
      dataGridViewDataSources.Rows.Clear ();
      foreach (var config in dataConnectorConfigList)
      {
        AddConfigToDataGridView (config);
      }
      SortRows ();
    }

    /// <summary>
    /// Re-applies the remembered column and direction, so added or renamed rows fall into the order
    /// the user chose.
    /// </summary>
    private void SortRows ()
    {
      dataGridViewDataSources.Sort (sortInfo.Column, sortInfo.SortMode);
    }

    /// <summary>
    /// Saves only when there are pending changes; a failed save keeps the dialog open. Setting
    /// DialogResult closes the modal form.
    /// </summary>
    private void buttonOk_Click (object sender, EventArgs e)
    {
      if (isDirty && !SaveData())
      {
        return;
      }
      DialogResult = DialogResult.OK;
    }

    private void buttonDelete_Click (object sender, EventArgs e)
    {
      DeleteSelectedDataConnectors ();
    }

    /// <summary>
    /// Copies the selection before clearing it, because removing rows changes the live SelectedRows
    /// collection.
    /// </summary>
    private void DeleteSelectedDataConnectors ()
    {
      var rows = new ArrayList (dataGridViewDataSources.SelectedRows);
      dataGridViewDataSources.ClearSelection ();
      DeleteDataConnectors (rows);
    }

    /// <summary>
    /// Each removed row has its config disposed and its connector id recorded. lastIndex ends as
    /// one less than the highest index read, where each index is read after the earlier removals.
    /// For example, with five rows and rows 4 then 2 selected, it becomes 3, which is clamped to 2
    /// once three rows remain. If the grid ends empty, nothing is selected.
    /// </summary>
    private void DeleteDataConnectors (IEnumerable dataConnectors)
    {
      bool hasDeleted = false;
      int lastIndex = -1;
      foreach (DataGridViewRow row in dataConnectors)
      {
        var index = row.Index;
        dataGridViewDataSources.Rows.Remove (row);
        var config = (DataConnectorConfigWrapper)row.Tag;
        var dataCache = config.DataCache;
        if (dataCache != null)
        {
          AddEffectiveModifiedDataId (dataCache.Connector.Id.ToString());
        }
        config.Dispose ();
        if (!hasDeleted)
        {
          hasDeleted = true;
        }
        if (index > lastIndex)
        {
          lastIndex = index - 1;
        }
      }
      if (dataGridViewDataSources.RowCount > 0)
      {
        dataSourceIndex = Math.Max(0, Math.Min(lastIndex, dataGridViewDataSources.RowCount - 1));
        dataGridViewDataSources.ClearSelection();
        dataGridViewDataSources.Rows[dataSourceIndex].Selected = true;
      }
      if (hasDeleted)
      {
        SetDirty (true);
      }
    }

    /// <summary>
    /// Ignored until loading finishes. It shows the first selected row's config, calls
    /// SetConfigData only the first time that config is loaded, and does this while a progress
    /// dialog is open. When the grid is empty, it hides the current control and detaches it.
    /// </summary>
    private void dataGridViewDataSources_SelectionChanged (object sender, EventArgs e)
    {
      if (!loaded)
      {
        return;
      }
      buttonDelete.Enabled = AreDataSourceRowsSelected;
      buttonClone.Enabled = IsOneDataSourceRowSelected;

      if (dataGridViewDataSources.SelectedRows.Count > 0)
      {
        var config = (DataConnectorConfigWrapper)dataGridViewDataSources.SelectedRows [0].Tag;
        var message = string.Format("Loading data source configuration '{0}'.",
                                     config.ConnectorName);

        using (var dialog = ProgressDialogFactory.GetBackgroundThreadProgressDialog ("Data Sources", false, true, 1000))
        {
          dialog.ProgressTask.Text = message;
          SetConfigControl (config);
          if (!config.IsConfigLoaded)
          {
            config.ConfigControl.SetConfigData ();
          }
        }
        config.ConfigControl.ShowConfig ();
      }
      if (dataGridViewDataSources.Rows.Count < 1)
      {
        if (selectedConfig != null)
        {
          selectedConfig.ConfigControl.Visible = false;
        }
        SetConfigControl (null);
      }
    }

    /// <summary>
    /// The Delete key works the same as the Delete button, except that it is not blocked by
    /// studioMode.
    /// </summary>
    private void dataGridViewDataSources_KeyDown (object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
      {
        DeleteSelectedDataConnectors ();
      }
    }

    /// <summary>
    /// Rebuilds the menu items on every click and opens the menu just below the button.
    /// </summary>
    private void buttonNew_Click (object sender, EventArgs e)
    {
      TestSuiteUtil.SetNewDataConnectorContextMenu (contextMenuStripNew);
      contextMenuStripNew.Show (buttonNew, new Point (0, buttonNew.Height));
    }

    /// <summary>
    /// Remembers the clicked column and its glyph direction, so that later calls to SortRows keep
    /// the user's order. A failure is only logged as a warning.
    /// </summary>
    private void dataGridViewDataSources_ColumnHeaderMouseClick (object sender,
                                                                 DataGridViewCellMouseEventArgs e)
    {
      try
      {
        sortInfo.Column = dataGridViewDataSources.Columns [e.ColumnIndex];
        sortInfo.SortMode = sortInfo.Column.HeaderCell.SortGlyphDirection == SortOrder.Ascending ?
          ListSortDirection.Ascending : ListSortDirection.Descending;
      }
      catch (Exception exception)
      {
        logger.Warn(() => "Could not change column sort mode. " + exception);
      }
    }

    /// <summary>
    /// Iterates over a snapshot because AddConnectorAndShowConfig changes the selection. Each copy
    /// gets a unique name derived from its source's name.
    /// </summary>
    private void buttonClone_Click (object sender, EventArgs e)
    {
      foreach (DataGridViewRow row in new ArrayList (dataGridViewDataSources.SelectedRows))
      {
        var sourceConfig = (DataConnectorConfigWrapper)row.Tag;
        var name = TestSuiteUtil.MakeUniqueName (sourceConfig.ConnectorName, -1, dataGridViewDataSources.Rows);
        var config = sourceConfig.CopyConfig (name);
        AddConnectorAndShowConfig (config);
      }
    }

    /// <summary>
    /// Counts the entries in usedDataConnectors whose Id equals this connector's Id.
    /// </summary>
    private int GetNumberOfUsages (DataConnector dataConnector)
    {
      return usedDataConnectors.Count (dc => dc.Id == dataConnector.Id);
    }

    /// <summary>
    /// Disposes the selected wrapper and every wrapper in the working list, then detaches the
    /// dialog's handlers. Callers therefore need to read DataConnectorConfigList before disposing
    /// the dialog.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        if (selectedConfig != null)
        {
          selectedConfig.Dispose ();
        }
        foreach (var config in dataConnectorConfigList)
        {
          config.Dispose ();
        }
        SetConfigControl (null);
        components.Dispose ();
      }
      base.Dispose (disposing);
    }

    /// <summary>
    /// Creates and lays out the controls. Localised sizes and texts come from the form's resources,
    /// and all event handlers are wired here.
    /// </summary>
    private void InitializeComponent ()
    {
      components = new System.ComponentModel.Container ();
      ComponentResourceManager resources = new ComponentResourceManager (typeof (ManageDataSourcesDialog));
      this.panelDataSourceConfig = new System.Windows.Forms.Panel ();
      this.buttonDelete = new System.Windows.Forms.Button ();
      this.contextMenuStripNew = new System.Windows.Forms.ContextMenuStrip (this.components);
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem ();
      this.buttonApply = new System.Windows.Forms.Button ();
      this.buttonOk = new System.Windows.Forms.Button ();
      this.buttonCancel = new System.Windows.Forms.Button ();
      this.groupBoxDataSourceConfig = new System.Windows.Forms.GroupBox ();
      this.dataGridViewDataSources = new Ranorex.Controls.DataGridViewEx ();
      this.DataSourceName = new System.Windows.Forms.DataGridViewTextBoxColumn ();
      this.DataConnectorType = new System.Windows.Forms.DataGridViewTextBoxColumn ();
      this.NumberOfUsages = new System.Windows.Forms.DataGridViewTextBoxColumn ();
      this.buttonNew = new Ranorex.Controls.SplitButton ();
      this.buttonClone = new System.Windows.Forms.Button ();
      this.contextMenuStripNew.SuspendLayout ();
      this.groupBoxDataSourceConfig.SuspendLayout ();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDataSources)).BeginInit ();
      this.SuspendLayout ();
      // 
      // panelDataSourceConfig
      // 
      resources.ApplyResources (this.panelDataSourceConfig, "panelDataSourceConfig");
      this.panelDataSourceConfig.BackColor = System.Drawing.Color.Transparent;
      this.panelDataSourceConfig.Name = "panelDataSourceConfig";
      // 
      // buttonDelete
      // 
      this.buttonDelete.Image = Images.IconDelete16;
      resources.ApplyResources (this.buttonDelete, "buttonDelete");
      this.buttonDelete.Name = "buttonDelete";
      this.buttonDelete.UseVisualStyleBackColor = true;
      this.buttonDelete.Click += new System.EventHandler (this.buttonDelete_Click);
      // 
      // contextMenuStripNew
      // 
      this.contextMenuStripNew.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
      this.contextMenuStripNew.Name = "contextMenuStripNew";
      resources.ApplyResources (this.contextMenuStripNew, "contextMenuStripNew");
      this.contextMenuStripNew.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler (this.contextMenuStripNew_ItemClicked);
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      resources.ApplyResources (this.toolStripMenuItem1, "toolStripMenuItem1");
      // 
      // buttonApply
      // 
      resources.ApplyResources (this.buttonApply, "buttonApply");
      this.buttonApply.Name = "buttonApply";
      this.buttonApply.UseVisualStyleBackColor = true;
      this.buttonApply.Click += new System.EventHandler (this.buttonApply_Click);
      // 
      // buttonOk
      // 
      resources.ApplyResources (this.buttonOk, "buttonOk");
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler (this.buttonOk_Click);
      // 
      // buttonCancel
      // 
      resources.ApplyResources (this.buttonCancel, "buttonCancel");
      // Cancel closes the dialog with DialogResult.Cancel and does not save, so the caller's list
      // keeps its original state.
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // groupBoxDataSourceConfig
      // 
      resources.ApplyResources (this.groupBoxDataSourceConfig, "groupBoxDataSourceConfig");
      this.groupBoxDataSourceConfig.Controls.Add (this.panelDataSourceConfig);
      this.groupBoxDataSourceConfig.Name = "groupBoxDataSourceConfig";
      this.groupBoxDataSourceConfig.TabStop = false;
      // 
      // dataGridViewDataSources
      // 
      this.dataGridViewDataSources.AllowUserToAddRows = false;
      this.dataGridViewDataSources.AllowUserToDeleteRows = false;
      this.dataGridViewDataSources.AllowUserToResizeRows = false;
      resources.ApplyResources (this.dataGridViewDataSources, "dataGridViewDataSources");
      this.dataGridViewDataSources.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dataGridViewDataSources.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridViewDataSources.Columns.AddRange (new System.Windows.Forms.DataGridViewColumn[] {
            this.DataSourceName,
            this.DataConnectorType,
            this.NumberOfUsages});
      this.dataGridViewDataSources.Name = "dataGridViewDataSources";
      this.dataGridViewDataSources.ReadOnly = true;
      this.dataGridViewDataSources.RowHeadersVisible = false;
      this.dataGridViewDataSources.RowTemplate.Height = 24;
      // With full-row selection, a click on any cell selects the whole row, so SelectedRows
      // reflects what the user picked.
      this.dataGridViewDataSources.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dataGridViewDataSources.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler (this.dataGridViewDataSources_ColumnHeaderMouseClick);
      this.dataGridViewDataSources.SelectionChanged += new System.EventHandler (this.dataGridViewDataSources_SelectionChanged);
      this.dataGridViewDataSources.KeyDown += new System.Windows.Forms.KeyEventHandler (this.dataGridViewDataSources_KeyDown);
      // 
      // DataSourceName
      // 
      this.DataSourceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources (this.DataSourceName, "DataSourceName");
      this.DataSourceName.Name = "DataSourceName";
      this.DataSourceName.ReadOnly = true;
      // 
      // DataConnectorType
      // 
      this.DataConnectorType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources (this.DataConnectorType, "DataConnectorType");
      this.DataConnectorType.Name = "DataConnectorType";
      this.DataConnectorType.ReadOnly = true;
      // 
      // NumberOfUsages
      // 
      resources.ApplyResources (this.NumberOfUsages, "NumberOfUsages");
      this.NumberOfUsages.Name = "NumberOfUsages";
      this.NumberOfUsages.ReadOnly = true;
      // 
      // buttonNew
      // 
      this.buttonNew.AlwaysDropDown = true;
      this.buttonNew.AlwaysHoverChange = true;
      resources.ApplyResources (this.buttonNew, "buttonNew");
      this.buttonNew.Name = "buttonNew";
      this.buttonNew.UseVisualStyleBackColor = true;
      this.buttonNew.Click += new System.EventHandler (this.buttonNew_Click);
      // 
      // buttonClone
      // 
      this.buttonClone.Image = Images.DataSources_Clone16;
      resources.ApplyResources (this.buttonClone, "buttonClone");
      this.buttonClone.Name = "buttonClone";
      this.buttonClone.UseVisualStyleBackColor = true;
      this.buttonClone.Click += new System.EventHandler (this.buttonClone_Click);
      // 
      // ManageDataSourcesDialog
      // 
      this.AcceptButton = this.buttonOk;
      resources.ApplyResources (this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add (this.buttonClone);
      this.Controls.Add (this.dataGridViewDataSources);
      this.Controls.Add (this.groupBoxDataSourceConfig);
      this.Controls.Add (this.buttonCancel);
      this.Controls.Add (this.buttonNew);
      this.Controls.Add (this.buttonOk);
      this.Controls.Add (this.buttonApply);
      this.Controls.Add (this.buttonDelete);
      this.DoubleBuffered = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ManageDataSourcesDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.contextMenuStripNew.ResumeLayout (false);
      this.groupBoxDataSourceConfig.ResumeLayout (false);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDataSources)).EndInit ();
      this.ResumeLayout (false);
    }

    /// <summary>
    /// Holds the current sort column and direction; the constructor starts it ascending on the name
    /// column.
    /// </summary>
    private class DataSortInfo
    {
      public DataSortInfo (DataGridViewColumn column)
      {
        SortMode = ListSortDirection.Ascending;
        Column = column;
      }

      internal DataGridViewColumn Column { get; set; }
      internal ListSortDirection SortMode { get; set; }
    }
  }
}
