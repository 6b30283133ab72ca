/*
 * Edits the variables of one VariableStore in a three-column grid (status icon, name, default
 * value) and writes the grid back to the store only when OK is pressed in a writable container.
 * The Shown handler fills the grid from VariableStoreEditorFormHelpers entries, tagging each row
 * with a StoreVar; rows added by hand or pasted carry no tag until they are committed. Edits pass
 * through grid_CellValidating, which may ask whether the linked variable of the associated store
 * should be renamed or changed too and stores the answer on the StoreVar. They then pass through
 * grid_CellValueChanged, which forces a fixed, unique name and keeps the last value in each cell's
 * Tag. CommitChanges then removes, renames and adds variables in that order. The dialog size and
 * window state are kept in Configuration between openings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ranorex.Controls.Data;
using Ranorex.Controls.Dialogs;
using Ranorex.Controls.Properties;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs.IO;

namespace Ranorex.Controls;
using Button = System.Windows.Forms.Button;
using Form = System.Windows.Forms.Form;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

/// <summary>
///   Form to edit a set of Ranorex variables.
/// </summary>
public sealed class VariableStoreEditorForm : Form
{
    /// <summary>
    /// The store being edited; the grid is a working copy and changes reach the store only through
    /// CommitChanges.
    /// </summary>
    private readonly VariableStore variableStore;
    /// <summary>
    /// Taken once from the container's IsReadOnly; when set, editing, add, paste, delete and commit
    /// are all blocked.
    /// </summary>
    private readonly bool readOnlyMode;
    /// <summary>
    /// Name to select once the grid has been filled in the Shown handler; may be null.
    /// </summary>
    private readonly CaseInsensitiveString initialSelectedVarName;
    /// <summary>
    /// Designer positions of the not-used legend labels, so UpdateLegend can move them into the
    /// repository label's slot and back.
    /// </summary>
    private readonly Point labelNotUsedOrigLocation;
    private readonly Point labelNotUsedColorOrigLocation;
    private readonly IScrolly treeScrolly;
    /// <summary>
    /// True while FillGridFromStore rebuilds the rows, so the validation and name fixing handlers
    /// skip changes made by code.
    /// </summary>
    private bool updating;

    private IContainer components;
    private DataGridViewEx grid;
    private ToolStrip toolStrip;
    private ToolStripButton toolStripButtonAdd;
    private Button buttonOk;
    private Button buttonCancel;
    private ToolStripButton toolStripButtonRemove;
    private Panel panelLegend;
    private Label labelRecInUse;
    private Label labelNotUsed;
    private Label labelRepInUseColor;
    private Label labelNotUsedColor;
    private Label labelRecInUseColor;
    private Label labelRepInUse;
    private ToolStripDropDownButton buttonCopyFromRepository;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton toolStripButtonCopy;
    private ToolStripButton toolStripButtonPaste;
    private DataGridViewImageColumn ColumnImg;
    private DataGridTextBoxColumnEx columnName;
    private DataGridTextBoxColumnEx columnDefaultValue;

    /// <summary>
    ///   Creates and initializes a new instance of the <see cref = "VariableStoreEditorForm">attribute editor
    ///   form</see> class.
    /// </summary>
    /// <param name="variableStore">The variable store to edit.</param>
    /// <param name="initialSelectedVarName">Optional name to select by default</param>
    public VariableStoreEditorForm(VariableStore variableStore, CaseInsensitiveString initialSelectedVarName)
    {
        this.variableStore = variableStore;
        this.initialSelectedVarName = initialSelectedVarName;

        InitializeComponent();

        // restore dialog size
        var size = Configuration.Current.VariableStoreEditorForm.DialogSize;
        // A stored size is applied only if one was saved (not Size.Empty) and it differs from the
        // designer size.
        if (size != Size.Empty && size != Size)
            Size = size;

        readOnlyMode = variableStore.Container.IsReadOnly;

        // set dialog title
        Text += " of " + variableStore.Container.Name;

        // Captured after InitializeComponent, because the resources applied there set the real
        // positions.
        labelNotUsedOrigLocation = labelNotUsed.Location;
        labelNotUsedColorOrigLocation = labelNotUsedColor.Location;

        // support theming
        WinFormsThemeManager.SetupScrolly(grid, out treeScrolly);
        WinFormsThemeManager.Apply(this, true);
        WinFormsThemeManager.Apply(grid, true);
        WinFormsThemeManager.Apply(toolStrip, true);
    }

    public void SelectVariableByName(CaseInsensitiveString variableName)
    {
        if (variableName == null)
            return;

        foreach (DataGridViewRow row in grid.Rows)
        {
            // Column 1 holds the name; the first matching row becomes the current cell. A null
            // name or no match leaves the selection unchanged.
            var cell = row.Cells[1];
            if ((CaseInsensitiveString)SafeToString(cell.Value) == variableName)
            {
                grid.ClearSelection();
                grid.CurrentCell = cell;
                return;
            }

            // set theming parameters
            WinFormsThemeManager.Apply(grid, true);
        }
    }

    /// <summary>
    /// initialSelection defaults to null, which selects nothing in particular.
    /// </summary>
    internal static VariableStoreEditorForm Create(VariableStore store, CaseInsensitiveString initialSelection = null)
    {
        return new VariableStoreEditorForm(store, initialSelection);
    }

    /// <summary>
    /// Copy and paste shortcuts are taken at form level only outside cell editing, so the edit box
    /// keeps its own clipboard handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // do not intercept shortcuts while editing a cell
        if (!grid.IsCurrentCellInEditMode)
        {
            // check if shortcut is Copy
            if (ControlsUtil.IsCopyShortcut(new KeyEventArgs(keyData)))
            {
                CopyToClipboard();
                return true;
            }

            if (ControlsUtil.IsPasteShortcut(new KeyEventArgs(keyData)))
            {
                // In read-only mode the paste shortcut is still consumed (returns true) but adds
                // nothing.
                if (!readOnlyMode)
                    AddVarsFromClipboard();

                return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);

        // When maximized or minimized, RestoreBounds gives the normal-state size, so the stored
        // size is always the one to restore.
        var size = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
        if (Configuration.Current.VariableStoreEditorForm.DialogSize != size)
        {
            Configuration.Current.VariableStoreEditorForm.DialogSize = size;
            // User settings are written only when the size has changed.
            Configuration.Current.TrySaveToUserSettings();
        }

        // Minimized is stored as Normal so the Load handler never reopens the dialog minimized.
        Configuration.Current.VariableStoreEditorForm.DialogState = WindowState == FormWindowState.Minimized
            ? FormWindowState.Normal
            : WindowState;
    }

    /// <summary>
    /// Null cells become an empty string, so name and value comparisons never see null.
    /// </summary>
    private static string SafeToString(object obj)
    {
        return obj == null ? string.Empty : obj.ToString();
    }

    private void FillGridFromStore()
    {
        // The finally block resets the flag even if filling throws, otherwise validation would
        // stay off for the rest of the dialog.
        updating = true;
        try
        {
            grid.Rows.Clear();
            foreach (var sv in VariableStoreEditorFormHelpers.CreateEntriesFromStore(variableStore, true))
                AddRow(sv);
        }
        finally
        {
            updating = false;
        }
    }

    private void AddRow(StoreVar sv)
    {
        // A StoreVar with VarName belongs to this store; one without VarName exists only in the
        // associated store under AssociatedVarName. The default value is read from whichever store
        // owns the name.
        var varName = sv.VarName ?? sv.AssociatedVarName;
        var store = sv.VarName != null ? variableStore : sv.AssociatedStore;
        var row = AddRow(varName, store.GetDefaultValue(varName));
        row.Tag = sv;

        // Rows that may not be deleted get an in-use icon: the in-use icon when the variable lives
        // and is used in this store, otherwise the from-repository icon. Deletable rows keep the
        // not-in-use icon set by the other AddRow.
        if (!sv.AllowDelete)
            row.Cells[0].Value = sv.VarName != null && sv.InUseInCurrentStore
                ? Images.Variables_IconInUse16
                : Images.Variables_IconInUseFromRepo16;
    }

    private void toolStripButtonAdd_Click(object sender, EventArgs e)
    {
        // An empty input falls back to the default new-variable name, suffixed 1, 2, … until free.
        // The row has no Tag, so CommitRow adds it as a new variable.
        var name = CreateFixedUniqueName(string.Empty);
        var cell = AddRow(name, string.Empty).Cells[1];
        cell.Value = name;
        grid.CurrentCell = cell;
        // Passing true selects the whole text, so typing replaces the generated name.
        grid.BeginEdit(true);
    }

    private DataGridViewRow AddRow(CaseInsensitiveString varName, string defaultValue)
    {
        // New rows start with the not-in-use icon and no Tag. Setting the values raises
        // CellValueChanged, which records each value in the cell Tag.
        var idx = grid.Rows.Add();
        var row = grid.Rows[idx];
        row.Cells[0].Value = Images.Variables_IconNotInUse16;
        row.Cells[1].Value = varName;
        row.Cells[2].Value = defaultValue;
        return row;
    }

    private IList<KeyValuePair<string, string>> GetSelectedVariablesData()
    {
        var result = new List<KeyValuePair<string, string>>();
        // Selected cells are reduced to distinct rows and sorted, so clipboard order follows grid
        // order whatever the selection order was.
        var rowIndices = GetSelectedRowIndices();
        rowIndices.Sort();
        foreach (var rowIndex in rowIndices)
        {
            var cells = grid.Rows[rowIndex].Cells;
            result.Add(new KeyValuePair<string, string>(SafeToString(cells[1].Value), SafeToString(cells[2].Value)));
        }
        return result;
    }

    private void CopyToClipboard()
    {
        // The grid's own clipboard content is kept, so other programs still get text. The
        // name/value pairs are added under the private format; an empty DataObject is used when
        // the grid returns none.
        var dataObj = grid.GetClipboardContent() ?? new DataObject();
        var selectedVarsData = GetSelectedVariablesData();
        dataObj.SetData(VariableClipboardType, selectedVarsData);

        ClipboardUtil.TryClipboardSetDataObject(dataObj);
    }

    private void AddVarsFromClipboard()
    {
        if (readOnlyMode)
            return;

        // Only data in the private format that reads back as a list of pairs is used. Each name is
        // made unique against all rows; e.g. pasting Foo while Foo exists gives Foo1, or Foo2 if
        // Foo1 is taken. Pasted rows have no Tag, so they are committed as new variables.
        if (ClipboardUtil.TryClipboardGetData(VariableClipboardType) is IList<KeyValuePair<string, string>> data)
        {
            foreach (var kvp in data)
                AddRow(CreateFixedUniqueName(kvp.Key), kvp.Value);
        }
    }

    private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
        if (updating)
            return;

        // Index -1 is the header row.
        if (e.RowIndex <= -1)
            return;

        var sv = grid.Rows[e.RowIndex].Tag as StoreVar;
        // Rows without a StoreVar are not linked to any other store and need no confirmation.
        if (sv == null)
            return;

        if (e.ColumnIndex == 1)
        {
            // name column value changed
            var isNew = sv.VarName == null;
            // Normalizes the typed name and makes it unique, ignoring the edited row itself.
            var cellValue = CreateFixedUniqueName(SafeToString(e.FormattedValue), e.RowIndex);
            // The question is asked only for rows linked to an associated variable that have no
            // stored answer yet. The name must also be new for this store (or the row must exist
            // only in the associated store), and it must differ from the associated name.
            if (sv.AssociatedVarName != null 
                && !sv.RenameAssociatedVarName.HasValue 
                && (isNew || cellValue != sv.VarName.ToString())
                && cellValue != sv.AssociatedVarName.ToString())
            {
                // Recomputed so the proposed name also avoids names already in the associated
                // store.
                cellValue = CreateFixedUniqueName(SafeToString(e.FormattedValue), e.RowIndex, sv.AssociatedStore);
                // For rows that exist only in the associated store, isNew adds an info text and
                // offers OK/Cancel instead of Yes/No/Cancel.
                var result = AskRenameAssociatedVariable(sv, cellValue, isNew);
                if (result == DialogResult.Cancel)
                {
                    // Cancelling validation keeps focus in the cell until the user enters another
                    // value or escapes.
                    e.Cancel = true;
                    return;
                }
                // The answer is stored once per row, so later edits of the same row do not ask
                // again; OK counts like Yes.
                sv.RenameAssociatedVarName = result == DialogResult.Yes || result == DialogResult.OK;
            }
        }
        else if (e.ColumnIndex == 2)
        {
            // default value column value changed
            if (sv.AssociatedVarName != null && !sv.ChangeAssociatedVarValue.HasValue)
            {
                var newVal = SafeToString(e.FormattedValue);
                var oldVal = sv.AssociatedStore.GetDefaultValue(sv.AssociatedVarName);
                // The cell's Value still holds the pre-edit text here. The question is asked only
                // if the new text differs from it and from the associated store's value.
                if (newVal != SafeToString(grid[e.ColumnIndex, e.RowIndex].Value)
                    && newVal != oldVal)
                {
                    var result = AskChangeAssociatedVariableValue(oldVal, newVal);
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Only Yes marks the associated value for change; any other non-cancel answer
                    // stores false.
                    sv.ChangeAssociatedVarValue = result == DialogResult.Yes;
                }
            }
        }
    }

    private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if ((!updating) && (e.ColumnIndex == 1) && (e.RowIndex > -1))
        {
            var cell = grid[e.ColumnIndex, e.RowIndex];
            VariableStore filteredStore = null;
            var sv = grid.Rows[e.RowIndex].Tag as StoreVar;
            if (sv != null)
            {
                filteredStore = sv.AssociatedStore;
            }
            // The committed name is rewritten to a fixed, unique name. For linked rows it also
            // avoids names in the associated store.
            var newValue = CreateFixedUniqueName(SafeToString(cell.Value), e.RowIndex, filteredStore);
            cell.Value = newValue;

            // update copy from button
            UpdateCopyFromButton();
        }

        // Every cell's Tag tracks its last value. During the next validation it still holds the
        // previous name, which OnlyCapitalizationDiffersFromOriginalName compares against.
        if (e.ColumnIndex > -1 && e.RowIndex > -1)
        {
            var cell = grid[e.ColumnIndex, e.RowIndex];
            cell.Tag = cell.Value;
        }
    }

    private void CommitChanges()
    {
        var rows = grid.Rows;
        // Used as a set of this store's variable names that still have a row.
        var visitedVars = new Dictionary<CaseInsensitiveString, object>();

        // sort out rows with associated stores in contrast to fresh new rows
        var associatedRows = new List<DataGridViewRow>(rows.Count);
        var newVarRows = new List<DataGridViewRow>(rows.Count);
        // Rows whose StoreVar has a VarName map to existing variables. All others, untagged rows
        // and associated-only rows alike, go to newVarRows.
        foreach (DataGridViewRow row in rows)
        {
            var sv = row.Tag as StoreVar;
            if ((sv != null) && (sv.VarName != null))
            {
                associatedRows.Add(row);
                visitedVars.Add(sv.VarName, null);
            }
            else
                newVarRows.Add(row);
        }

        // remove all variables that are no longer used
        var varsToRemove = new List<CaseInsensitiveString>();
        // Variables whose rows were deleted are collected first, so the store is not changed while
        // its names are enumerated. Removing them before renames frees their names.
        foreach (var varName in variableStore.VariableNames)
            if (!visitedVars.ContainsKey(varName))
                varsToRemove.Add(varName);

        foreach (var varName in varsToRemove)
            variableStore.RemoveVariable(varName);

        // process all rows with associated store variables first. with this way
        // we try to avoid name conflicts
        while (associatedRows.Count > 0)
        {
            for (var rowIdx = associatedRows.Count - 1; rowIdx >= 0; rowIdx--)
            {
                var row = associatedRows[rowIdx];
                if (CommitRow(row))
                    associatedRows.RemoveAt(rowIdx); // only remove if no name conflict
            }
        }

        // now process all the others rows
        foreach (var row in newVarRows)
            CommitRow(row);

        // Set only after everything is committed; buttonOk_Click then closes the form.
        DialogResult = DialogResult.OK;
    }

    private bool CommitRow(DataGridViewRow row)
    {
        var result = true;
        var varName = SafeToString(row.Cells[1].Value);
        var defaultValue = SafeToString(row.Cells[2].Value);

        var sv = row.Tag as StoreVar;
        if (sv != null)
        {
            // The name the row started with: its name in this store, or its associated name for
            // associated-only rows.
            var oldVarName = sv.VarName ?? sv.AssociatedVarName;
            var store = sv.VarName != null ? variableStore : sv.AssociatedStore;
            var isNew = sv.VarName == null;
            var nameChanged = varName != oldVarName.ToString();
            // Compared against the value currently held by the store that owns the old name.
            var defValueChanged = defaultValue != store.GetDefaultValue(oldVarName);

            // update associated store
            if (defValueChanged && sv.ChangeAssociatedVarValue.GetValueOrDefault())
                sv.AssociatedStore.SetDefaultValue(sv.AssociatedVarName, defaultValue);
            if (nameChanged && sv.RenameAssociatedVarName.GetValueOrDefault())
            {
                // AssociatedVarName is updated so the row stays linked to the renamed variable.
                sv.AssociatedStore.RenameVariable(sv.AssociatedVarName, varName);
                sv.AssociatedVarName = varName;
            }
            // update original store
            if (isNew)
            {
                if (defValueChanged || sv.Copied)
                {
                    variableStore.EnsureVariableExists(varName, defaultValue);
                    sv.VarName = varName;
                }
            }
            else if (nameChanged)
            {
                // A name still held by another variable makes RenameVariable throw
                // ArgumentException. The fallback takes a name unique among the grid rows and
                // returns false, so CommitChanges retries the row.
                try
                {
                    variableStore.RenameVariable(sv.VarName, varName, defaultValue);
                }
                catch (ArgumentException)
                {
                    varName = CreateFixedUniqueName(varName);
                    variableStore.RenameVariable(sv.VarName, varName, defaultValue);
                    result = false;
                }
                sv.VarName = varName;
            }
            else if (defValueChanged)
                variableStore.SetDefaultValue(sv.VarName, defaultValue);
        }
        else
        {
            // also store as StoreVar in new row so we can reference the
            // variable store, the current variable name and the initial variable
            // name
            variableStore.AddVariable(varName, defaultValue);
            sv = new StoreVar(varName);
            row.Tag = sv;
        }
        return result;
    }

    private DialogResult AskRenameAssociatedVariable(StoreVar sv, string newName, bool prependInformation)
    {
        // prependInformation is true for associated-only rows; the info text is then put before
        // the question and only OK/Cancel is offered.
        return MessageBox.Show(
            this,
            (prependInformation ? Resources.VariableEditorVariableOnlyUsedFromRepositoryInfo : string.Empty)
            + string.Format(Resources.VariableEditorRenameRepositoryVariableQuestion,
                            sv.AssociatedVarName, newName),
            Resources.VariableEditorRenameVariableCaption,
            prependInformation ? MessageBoxButtons.OKCancel : MessageBoxButtons.YesNoCancel,
            MessageBoxIcon.Question);
    }

    private DialogResult AskChangeAssociatedVariableValue(string oldValue, string newValue)
    {
        // The question text gets the old and new values; the caller treats only Yes as consent and
        // Cancel as abort.
        return ConfirmationVarsDialog.Show(
                   this,
                   string.Format(
                       Properties.Resources.VariableEditorChangeDefaultValueInRepositoryQuestion,
                       oldValue, newValue));
    }

    private string CreateFixedUniqueName(string name)
    {
        // -1 means no row is being edited, so every row counts as a conflict.
        return CreateFixedUniqueName(name, -1);
    }

    private string CreateFixedUniqueName(string name, int editedRowIndex)
    {
        return CreateFixedUniqueName(name, editedRowIndex, null);
    }

    private string CreateFixedUniqueName(string name, int editedRowIndex, VariableStore associatedStore)
    {
        // FixVariableName normalizes the text; if nothing is left, the default new-variable name
        // is used.
        var varName = VariableStore.FixVariableName(name);
        if (varName == string.Empty)
            varName = Resources.VariableEditorNewVariableName;
        var fixedName = varName;
        var extensionIndex = 1;
        // Tries varName, then varName1, varName2, … until the name is free among the other rows,
        // in the associated store and among the container's forbidden names. The loop is skipped
        // when the edited row's name differs only in case from its previous value, so the case
        // change is kept as typed.
        while (!OnlyCapitalizationDiffersFromOriginalName(name, editedRowIndex)
               && (VariableNameUsed(fixedName, editedRowIndex)
                   || VariableNameUsedInAssociatedStore(fixedName, editedRowIndex, associatedStore)
                   || variableStore.Container.ForbiddenVariableNames.Contains((CaseInsensitiveString)fixedName)))
        {
            fixedName = varName + extensionIndex.ToString();
            ++extensionIndex;
        }
        return fixedName;
    }

    private bool VariableNameUsed(CaseInsensitiveString name, int editedRowIndex)
    {
        // With editedRowIndex -1 every row is checked; otherwise that row is skipped so a row
        // never conflicts with itself.
        foreach (DataGridViewRow row in grid.Rows)
            if ((editedRowIndex == -1 || row.Index != editedRowIndex)
                && row.Cells[1].Value != null
                && name.Equals((CaseInsensitiveString)row.Cells[1].Value.ToString()))
                return true;
        return false;
    }

    private bool VariableNameUsedInAssociatedStore(CaseInsensitiveString newNameCand, int editedRowIndex, VariableStore associatedStore)
    {
        // A candidate equal to the row's own associated name is not a conflict, so a linked row
        // can keep or return to that name.
        return !EqualsAssociatedVariableName(newNameCand, editedRowIndex)
               && associatedStore != null
               && associatedStore.ContainsVariable(newNameCand);
    }

    private bool EqualsAssociatedVariableName(CaseInsensitiveString newNameCand, int editedRowIndex)
    {
        // A Tag of null casts to null and counts as having no associated name.
        var sv = editedRowIndex > -1 ? (StoreVar)grid.Rows[editedRowIndex].Tag : null;
        return sv != null && sv.AssociatedVarName != null && sv.AssociatedVarName.Equals(newNameCand);
    }

    private bool OnlyCapitalizationDiffersFromOriginalName(string newVarName, int editedRowIndex)
    {
        // Without an edited row there is no previous name to compare.
        if (editedRowIndex == -1)
            return false;

        // The name cell's Tag holds the value from the last CellValueChanged, i.e. the name before
        // the current edit.
        var oldObj = grid.Rows[editedRowIndex].Cells[1].Tag;
        if (oldObj == null)
            return false;

        return new CaseInsensitiveString(oldObj.ToString()).Equals(new CaseInsensitiveString(newVarName));
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
        // In read-only mode the form just closes and nothing is written.
        if (!readOnlyMode)
            CommitChanges();
        Close();
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void buttonRemove_Click(object sender, EventArgs e)
    {
        DeleteSelectedRowsIfAllowed();
    }

    private void grid_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter outside cell editing acts as OK; Delete removes the selected deletable rows.
        if (e.KeyData == Keys.Enter
            && !grid.IsCurrentCellInEditMode
            && grid.SelectionMode == DataGridViewSelectionMode.CellSelect)
        {
            buttonOk.PerformClick();
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Delete)
            DeleteSelectedRowsIfAllowed();
    }

    private void DeleteSelectedRowsIfAllowed()
    {
        if (!IsDeleteAllowed())
            return;

        // Indices are removed from highest to lowest so each removal leaves the remaining indices
        // valid. Rows that may not be deleted are skipped without notice.
        var rowIndices = GetSelectedRowIndices();
        rowIndices.Sort();
        rowIndices.Reverse();
        foreach (var rowIndex in rowIndices)
            if (IsDeleteAllowed(rowIndex))
            {
                grid.Rows.RemoveAt(rowIndex);
                grid.EditingPanel.Visible = false;
            }

        UpdateCopyFromButton();
    }

    private List<int> GetSelectedRowIndices()
    {
        // Each row appears once, in selection order; callers sort when order matters.
        var rowIndices = new List<int>();
        foreach (DataGridViewCell cell in grid.SelectedCells)
        {
            var rowIndex = cell.RowIndex;
            if (!rowIndices.Contains(rowIndex))
                rowIndices.Add(rowIndex);
        }
        return rowIndices;
    }

    private bool IsDeleteAllowed()
    {
        // Deletion is offered if at least one selected row may be deleted. Untagged rows always
        // may; tagged rows only if AllowDelete is set.
        if (readOnlyMode || grid.IsCurrentCellInEditMode || grid.SelectedCells.Count == 0)
            return false;
        foreach (var rowIndex in GetSelectedRowIndices())
            if (IsDeleteAllowed(rowIndex))
                return true;
        return false;
    }

    private bool IsDeleteAllowed(int rowIndex)
    {
        return !readOnlyMode && IsDeleteAllowed(grid.Rows[rowIndex]);
    }

    private bool IsDeleteAllowed(DataGridViewRow row)
    {
        if (readOnlyMode)
            return false;
        var sv = row.Tag as StoreVar;
        return sv == null || sv.AllowDelete;
    }

    private void grid_CurrentCellChanged(object sender, EventArgs e)
    {
        UpdateRemoveButton();
    }

    private void UpdateRemoveButton()
    {
        toolStripButtonRemove.Enabled = IsDeleteAllowed();
    }

    private void UpdateButtons()
    {
        UpdateButtons(grid.IsCurrentCellInEditMode);
    }

    /// <summary>
    /// Copy needs a selection; paste and add also need a writable store. All three are off while a
    /// cell is being edited.
    /// </summary>
    private void UpdateButtons(bool inEditMode)
    {
        toolStripButtonCopy.Enabled = !inEditMode && grid.SelectedCells.Count > 0;
        toolStripButtonPaste.Enabled = !readOnlyMode && !inEditMode;
        toolStripButtonAdd.Enabled = !readOnlyMode && !inEditMode;
    }

    private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
        // Remove stays off during editing. In read-only mode the edit is cancelled before it
        // starts.
        toolStripButtonRemove.Enabled = false;
        if (readOnlyMode)
            e.Cancel = true;
        else
            UpdateButtons(true);
    }

    private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        UpdateRemoveButton();
        UpdateButtons();
    }

    private void grid_SelectionChanged(object sender, EventArgs e)
    {
        UpdateRemoveButton();
        UpdateButtons();
    }

    private void buttonCopyFromRepository_DropDownOpening(object sender, EventArgs e)
    {
        // Rebuilt each time the dropdown opens, so it lists only associated-store names that have
        // no row yet.
        buttonCopyFromRepository.DropDownItems.Clear();
        foreach (var varName
                 in GetRepoVarNamesAvailableForCopy())
            buttonCopyFromRepository.DropDownItems.Add(varName.ToString()).Click += copyVariableFromRepository_Click;

        // set theming
        foreach (ToolStripItem item in buttonCopyFromRepository.DropDownItems)
            item.ForeColor = WinFormsThemeManager.Get(ThemeColors.ChromeForeground).Color;
    }

    private void copyVariableFromRepository_Click(object sender, EventArgs e)
    {
        var dropDownItem = sender as ToolStripItem;
        if (dropDownItem == null)
            return;

        var varName = dropDownItem.Text;
        // The row is tagged as associated-only with Copied set, so CommitRow adds it to this store
        // even if its value is left unchanged.
        var row = AddRow(varName, variableStore.AssociatedStore.GetDefaultValue(varName) ?? string.Empty);
        var sv = new StoreVar((CaseInsensitiveString)null, varName, variableStore.AssociatedStore) { Copied = true };
        row.Tag = sv;
        grid.CurrentCell = row.Cells[1];
    }

    private List<CaseInsensitiveString> GetRepoVarNamesAvailableForCopy()
    {
        var result = new List<CaseInsensitiveString>();
        var filteredStore = variableStore.AssociatedStore;
        if (filteredStore != null)
        {
            // Names of all current rows, including unsaved ones, are excluded from the copy list.
            var alreadyUsedNames = new List<CaseInsensitiveString>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                var varName = SafeToString(row.Cells[1].Value);
                alreadyUsedNames.Add(varName);
            }
            foreach (var varName
                     in filteredStore.VariableNames)
                if (!alreadyUsedNames.Contains(varName))
                    result.Add(varName);
        }
        return result;
    }

    private void UpdateCopyFromButton()
    {
        // The button is shown only for a writable store with an associated store. It is enabled
        // only while at least one associated name is still free to copy.
        buttonCopyFromRepository.Visible = !readOnlyMode
                                           && variableStore.AssociatedStore != null;
        buttonCopyFromRepository.Enabled = !readOnlyMode
                                           && GetRepoVarNamesAvailableForCopy().Count > 0;
    }

    private void UpdateLegend()
    {
        // Without an associated store the repository legend is hidden and the not-used legend
        // moves into its place.
        var hasAssociatedVarStore = variableStore.AssociatedStore != null;
        labelRepInUse.Visible = hasAssociatedVarStore;
        labelRepInUseColor.Visible = hasAssociatedVarStore;
        labelNotUsed.Location = hasAssociatedVarStore
            ? labelNotUsedOrigLocation
            : labelRepInUse.Location;
        labelNotUsedColor.Location = hasAssociatedVarStore
            ? labelNotUsedColorOrigLocation
            : labelRepInUseColor.Location;
    }

    private void VariableStoreEditorForm_Load(object sender, EventArgs e)
    {
        // Restores the state assigned in OnFormClosing, which is never Minimized.
        WindowState = Configuration.Current.VariableStoreEditorForm.DialogState;
    }

    /// <summary>
    ///   Called when the form is completely loaded and shown.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The event arguments.</param>
    private void VariableStoreEditorForm_Shown(object sender, EventArgs e)
    {
        // The grid is filled before the buttons, copy button and legend are updated, because their
        // states depend on the rows and the selection.
        Refresh();
        FillGridFromStore();
        UpdateRemoveButton();
        UpdateButtons();
        UpdateCopyFromButton();
        UpdateLegend();

        // Selection moves only if the current cell is not already on the wanted name.
        if (initialSelectedVarName != null
            && grid.CurrentCell != null
            && grid.CurrentCell.Value != null
            && (CaseInsensitiveString)grid.CurrentCell.Value.ToString() != initialSelectedVarName)
            SelectVariableByName(initialSelectedVarName);
    }

    private void toolStripButtonCopy_Click(object sender, EventArgs e)
    {
        CopyToClipboard();
    }

    private void toolStripButtonPaste_Click(object sender, EventArgs e)
    {
        AddVarsFromClipboard();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// The grid columns are added in the order image, name, default value, which is why the code
    /// indexes cells 0, 1 and 2.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(VariableStoreEditorForm));
        toolStrip = new ToolStrip();
        toolStripButtonCopy = new ToolStripButton();
        toolStripButtonPaste = new ToolStripButton();
        toolStripSeparator1 = new ToolStripSeparator();
        toolStripButtonAdd = new ToolStripButton();
        toolStripButtonRemove = new ToolStripButton();
        buttonCopyFromRepository = new ToolStripDropDownButton();
        buttonOk = new Button();
        buttonCancel = new Button();
        panelLegend = new Panel();
        labelRepInUse = new Label();
        labelRecInUse = new Label();
        labelNotUsed = new Label();
        labelRepInUseColor = new Label();
        labelNotUsedColor = new Label();
        labelRecInUseColor = new Label();
        grid = new DataGridViewEx();
        ColumnImg = new DataGridViewImageColumn();
        columnName = new DataGridTextBoxColumnEx();
        columnDefaultValue = new DataGridTextBoxColumnEx();
        toolStrip.SuspendLayout();
        panelLegend.SuspendLayout();
        ((ISupportInitialize)grid).BeginInit();
        SuspendLayout();
        // 
        // toolStrip
        // 
        toolStrip.AllowMerge = false;
        toolStrip.GripStyle = ToolStripGripStyle.Hidden;
        toolStrip.Items.AddRange(new ToolStripItem[]
        {
            toolStripButtonCopy,
            toolStripButtonPaste,
            toolStripSeparator1,
            toolStripButtonAdd,
            toolStripButtonRemove,
            buttonCopyFromRepository
        });
        resources.ApplyResources(toolStrip, "toolStrip");
        toolStrip.Name = "toolStrip";
        // 
        // toolStripButtonCopy
        // 
        toolStripButtonCopy.DisplayStyle = ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(toolStripButtonCopy, "toolStripButtonCopy");
        toolStripButtonCopy.Image = Images.IconCopy16;
        toolStripButtonCopy.Name = "toolStripButtonCopy";
        toolStripButtonCopy.Click += toolStripButtonCopy_Click;
        // 
        // toolStripButtonPaste
        // 
        toolStripButtonPaste.DisplayStyle = ToolStripItemDisplayStyle.Image;
        toolStripButtonPaste.Image = Images.IconPaste16;
        resources.ApplyResources(toolStripButtonPaste, "toolStripButtonPaste");
        toolStripButtonPaste.Name = "toolStripButtonPaste";
        toolStripButtonPaste.Click += toolStripButtonPaste_Click;
        // 
        // toolStripSeparator1
        // 
        toolStripSeparator1.Name = "toolStripSeparator1";
        resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
        // 
        // toolStripButtonAdd
        // 
        toolStripButtonAdd.Image = Images.TestSuite_AddRun16;
        resources.ApplyResources(toolStripButtonAdd, "toolStripButtonAdd");
        toolStripButtonAdd.Name = "toolStripButtonAdd";
        toolStripButtonAdd.Click += toolStripButtonAdd_Click;
        // 
        // toolStripButtonRemove
        // 
        resources.ApplyResources(toolStripButtonRemove, "toolStripButtonRemove");
        toolStripButtonRemove.Image = Images.IconDelete16;
        toolStripButtonRemove.Name = "toolStripButtonRemove";
        toolStripButtonRemove.Click += buttonRemove_Click;
        // 
        // buttonCopyFromRepository
        // 
        buttonCopyFromRepository.Image = Images.IconCopy16;
        resources.ApplyResources(buttonCopyFromRepository, "buttonCopyFromRepository");
        buttonCopyFromRepository.Name = "buttonCopyFromRepository";
        buttonCopyFromRepository.DropDownOpening += buttonCopyFromRepository_DropDownOpening;
        // 
        // buttonOk
        // 
        resources.ApplyResources(buttonOk, "buttonOk");
        buttonOk.Name = "buttonOk";
        buttonOk.UseVisualStyleBackColor = true;
        buttonOk.Click += buttonOk_Click;
        // 
        // buttonCancel
        // 
        resources.ApplyResources(buttonCancel, "buttonCancel");
        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Name = "buttonCancel";
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += buttonCancel_Click;
        // 
        // panelLegend
        // 
        resources.ApplyResources(panelLegend, "panelLegend");
        panelLegend.Controls.Add(labelRepInUse);
        panelLegend.Controls.Add(labelRecInUse);
        panelLegend.Controls.Add(labelNotUsed);
        panelLegend.Controls.Add(labelRepInUseColor);
        panelLegend.Controls.Add(labelNotUsedColor);
        panelLegend.Controls.Add(labelRecInUseColor);
        panelLegend.Name = "panelLegend";
        // 
        // labelRepInUse
        // 
        resources.ApplyResources(labelRepInUse, "labelRepInUse");
        labelRepInUse.Name = "labelRepInUse";
        // 
        // labelRecInUse
        // 
        resources.ApplyResources(labelRecInUse, "labelRecInUse");
        labelRecInUse.Name = "labelRecInUse";
        // 
        // labelNotUsed
        // 
        resources.ApplyResources(labelNotUsed, "labelNotUsed");
        labelNotUsed.Name = "labelNotUsed";
        // 
        // labelRepInUseColor
        // 
        labelRepInUseColor.BackColor = Color.Transparent;
        labelRepInUseColor.Image = Images.Variables_IconInUseFromRepo16;
        resources.ApplyResources(labelRepInUseColor, "labelRepInUseColor");
        labelRepInUseColor.Name = "labelRepInUseColor";
        // 
        // labelNotUsedColor
        // 
        labelNotUsedColor.BackColor = Color.Transparent;
        labelNotUsedColor.Image = Images.Variables_IconNotInUse16;
        resources.ApplyResources(labelNotUsedColor, "labelNotUsedColor");
        labelNotUsedColor.Name = "labelNotUsedColor";
        // 
        // labelRecInUseColor
        // 
        labelRecInUseColor.BackColor = Color.Transparent;
        labelRecInUseColor.Image = Images.Variables_IconInUse16;
        resources.ApplyResources(labelRecInUseColor, "labelRecInUseColor");
        labelRecInUseColor.Name = "labelRecInUseColor";
        // 
        // grid
        // 
        grid.AllowUserToAddRows = false;
        grid.AllowUserToResizeRows = false;
        resources.ApplyResources(grid, "grid");
        grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        grid.BackgroundColor = SystemColors.Window;
        grid.BorderStyle = BorderStyle.Fixed3D;
        grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        grid.Columns.AddRange(new DataGridViewColumn[] { ColumnImg, columnName, columnDefaultValue });
        grid.Name = "grid";
        grid.RowHeadersVisible = false;
        grid.RowTemplate.Resizable = DataGridViewTriState.False;
        grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
        grid.CellBeginEdit += grid_CellBeginEdit;
        grid.CellEndEdit += grid_CellEndEdit;
        grid.CellValidating += grid_CellValidating;
        grid.CellValueChanged += grid_CellValueChanged;
        grid.CurrentCellChanged += grid_CurrentCellChanged;
        grid.SelectionChanged += grid_SelectionChanged;
        grid.KeyDown += grid_KeyDown;
        // 
        // ColumnImg
        // 
        ColumnImg.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        ColumnImg.Frozen = true;
        resources.ApplyResources(ColumnImg, "ColumnImg");
        ColumnImg.Name = "ColumnImg";
        ColumnImg.ReadOnly = true;
        // 
        // columnName
        // 
        columnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        columnName.Frozen = true;
        resources.ApplyResources(columnName, "columnName");
        columnName.Name = "columnName";
        // 
        // columnDefaultValue
        // 
        resources.ApplyResources(columnDefaultValue, "columnDefaultValue");
        columnDefaultValue.Name = "columnDefaultValue";
        // 
        // VariableStoreEditorForm
        // 
        AcceptButton = buttonOk;
        AccessibleRole = AccessibleRole.None;
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = buttonCancel;
        Controls.Add(panelLegend);
        Controls.Add(buttonCancel);
        Controls.Add(buttonOk);
        Controls.Add(toolStrip);
        Controls.Add(grid);
        MinimizeBox = false;
        Name = "VariableStoreEditorForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        Load += VariableStoreEditorForm_Load;
        Shown += VariableStoreEditorForm_Shown;
        toolStrip.ResumeLayout(false);
        toolStrip.PerformLayout();
        panelLegend.ResumeLayout(false);
        panelLegend.PerformLayout();
        ((ISupportInitialize)grid).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// The same format is used for copy and paste, so only data written by CopyToClipboard is
    /// pasted as variables.
    /// </summary>
    private static readonly string VariableClipboardType =
        RanorexEnvironment.FormatVersionName("Ranorex.Variable", 4);
}
