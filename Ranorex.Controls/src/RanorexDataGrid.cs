/*
 * Extends a WinForms DataGridView into an editable string table with a trailing placeholder column
 * (addNewColumn) and a trailing placeholder row (addNewRow). Both placeholders are read-only, gray
 * and act as targets for appending columns and rows. BindAsynch clears the grid and queues a job.
 * PopulateDataRows builds columns and rows into the dgCols and dgrows staging lists, and
 * InsertDataIntoGrid then adds them to the grid in batches through SafeInvoke. User edits report
 * through the Rx* events and mostly end in OnRxDataGridChanged: context menus, keys, header
 * renaming, drag moves, and clipboard copy/cut/paste of rows, columns or cells as XML or
 * tab-separated text. Index checks treat addNewRow.Index and addNewColumn.Index as the exclusive
 * end of real data, so new rows and columns are inserted at Count - 1, just before the
 * placeholder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.WinApi;
using Ranorex.Controls.Data.Resources;
using Ranorex.Controls.Utils;
using Ranorex.Libs;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;
using NLog;
using Ranorex.Common.Extensions;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using Column = Ranorex.Core.Data.Column;
    /// <summary>Provides the external data grid.</summary>
    public class RanorexDataGrid : DataGridViewMultiLineEdit
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        static readonly String AddColumnText = DataBindingResources.AddColumnText;
        static readonly String AddRowText = DataBindingResources.AddRowText;
        /// <summary>
        /// Private clipboard format for the XML payload. PasteClipboardData tries this format
        /// before falling back to plain text, and the row menu shows Paste only when text exists
        /// under it.
        /// </summary>
        static readonly String ClipBoardFormatString = RanorexEnvironment.FormatVersionName("RanorexCopyPasteXml", 4);
        /// <summary>
        /// Element names shared by the writers (GetSelected*AsXmlDoc) and the readers
        /// (Insert*OnCurrentPosition). Changing a name on one side makes previously copied data
        /// unreadable on the other.
        /// </summary>
        static readonly String XmlRowName = "row";
        static readonly String XmlColName = "col";

        /// <summary>
        /// Cell copies store each cell's position relative to the top-left of the selection, plus
        /// its text, under these attribute keys.
        /// </summary>
        static readonly String XmlCellName = "cell";
        static readonly String XMlCellRowIndexName = "rowindex";
        static readonly String XmlCellColIndexName = "columnindex";
        static readonly String XmlCellTextName = "text";

        /// <summary>
        /// Win32 message sent by BeginUpdate (wParam 0) and EndUpdate (wParam 1) to switch painting
        /// off and on around bulk changes.
        /// </summary>
        const uint WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Placeholder row whose first cell shows AddRowText. It is read-only, and a left click or
        /// Enter on it inserts a real row at its index. Real data rows are those with Index &lt;
        /// addNewRow.Index.
        /// </summary>
        protected DataGridViewRow addNewRow;
        /// <summary>
        /// Placeholder column at the right end. Its Visible flag is the backing store of
        /// EditableColumns, and real columns are those with Index &lt; addNewColumn.Index.
        /// </summary>
        protected DataGridViewColumn addNewColumn;
        /// <summary>
        /// Gray style copied from DefaultCellStyle in the constructor. SetAddRowStyle assigns it to
        /// placeholder cells unless the grid is read-only.
        /// </summary>
        private readonly DataGridViewCellStyle editCellStyle;
        /// <summary>
        /// Drag permissions checked by OnMouseDown, OnMouseMove, OnDragOver, OnDragDrop and
        /// OnCellPainting. They are set together with EditableRows and EditableColumns.
        /// </summary>
        private bool allowRowDrop;
        private bool allowColDrop;
        /// <summary>
        /// Cached copy of the ReadOnly property, refreshed by UpdateReadOnlyState. PopulateDataRows
        /// reads this field inside the queued job when it marks the new cells read-only.
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Raw flag behind EditableRows. The getter also requires a placeholder row and more than
        /// one column.
        /// </summary>
        private bool editableRows;
        /// <summary>
        /// Header text captured by EditColumn when the header editor opens. The confirm handler
        /// compares against it to detect a real rename and passes it as the old name to
        /// RxColumnRenamed.
        /// </summary>
        private string selectedColumnName;
        /// <summary>
        /// Box of the system drag size centered on the mouse-down point. OnMouseMove starts a drag
        /// only after the pointer leaves it, and Rectangle.Empty means no drag is armed.
        /// </summary>
        private Rectangle dragDropRectangle;
        /// <summary>
        /// Handle of the current BindAsynch job. CancelGridUpdateWorker cancels it, and the job's
        /// completion callback clears it only if it still refers to that same job.
        /// </summary>
        private BackgroundJobContext activeGridUpdateContext;
        private IContainer components;
        private ContextMenuStrip contextMenuEditColumn;
        private ToolStripMenuItem contextMenuItemColumnRemove;
        private ToolStripMenuItem contextMenuItemColumnInsert;
        private ToolStripMenuItem contextMenuItemColumnRename;
        private ToolStripDropDownTextBox toolStripEditColumnTextBox;
        private ToolStripSeparator contextMenuItemColumnSeparator;
        private ContextMenuStrip contextMenuEditRow;
        private ToolStripMenuItem contextMenuItemRowRemove;
        private ToolStripMenuItem contextMenuItemRowInsert;
        private ToolStripSeparator contextMenuItemRowSeparator1;
        private ToolStripMenuItem contextMenuItemCopy;
        private ToolStripMenuItem contextMenuItemPaste;
        private ToolStripMenuItem contextMenuItemCut;
        private ToolStripSeparator contextMenuItemColumnSeparator1;
        private ToolStripMenuItem contextMenuItemColumnCut;
        private ToolStripMenuItem contextMenuItemColumnCopy;
        private ToolStripMenuItem contextMenuItemColumnPaste;
        private ContextMenuStrip contextMenuCell;
        private ToolStripMenuItem contextMenuItemCellClear;
        private ToolStripSeparator contextMenuSeparatorClearCells;
        private ToolStripMenuItem contextMenuItemCellCopy;
        private ToolStripMenuItem contextMenuItemCellPaste;
        private ToolStripMenuItem contextMenuItemCellCut;
        private SpinningWheelControl spinningWheel;
        /// <summary>
        /// Staging lists that PopulateDataRows fills inside the job and InsertDataIntoGrid moves
        /// into the grid on the UI thread. They are rebuilt from scratch on each load.
        /// </summary>
        private readonly List<DataGridViewColumn> dgCols = new List<DataGridViewColumn>();
        private readonly List<DataGridViewRow> dgrows = new List<DataGridViewRow>();
        /// <summary>
        /// Selected column index captured on mouse down. OnMouseUp opens the header editor only
        /// when the released header matches it, so the first click on a header selects it and a
        /// second click edits it.
        /// </summary>
        private int oldColumnIndex = -1;
        /// <summary>
        /// Row of the last cell click or row-header click, -1 until then. It is the target for row
        /// insert and row paste and feeds IsCopyRowAllowed and IsRemoveRowAllowed.
        /// </summary>
        private int selectedRowIndex = -1;
        /// <summary>
        /// Index of the column or row being dragged, chosen in OnMouseDown.
        /// </summary>
        private int dragDropSourceIndex = -1;
        /// <summary>
        /// Column or row currently under the drag pointer, -1 when none. OnCellPainting draws the
        /// red drop marker from it, and OnDragOver invalidates the grid only when it changes.
        /// </summary>
        private int dragDropCurrentIndex = -1;
        /// <summary>
        /// Drag kind: 0 means column, 1 means row, -1 means nothing armed.
        /// </summary>
        private int dragDropType = -1;

        /// <summary>
        /// Creates a new data grid.
        /// </summary>
        public RanorexDataGrid()
        {
            // Must run first: it creates the menus, the header text box and the spinning wheel
            // that the following lines subscribe to and position.
            InitializeComponent();
            InitializeSpinningWheel();
            // Columns come only from GetNewColumn and the placeholder; the grid does not derive
            // any from a data source.
            AutoGenerateColumns = false;

            // These menu items get their Click handlers here; InitializeComponent wires only the
            // row menu items and the column rename, remove and insert items.
            contextMenuItemColumnCut.Click += contextMenuItemColumnCut_Click;
            contextMenuItemColumnCopy.Click += contextMenuItemColumnCopy_Click;
            contextMenuItemColumnPaste.Click += contextMenuItemColumnPaste_Click;
            contextMenuItemCellClear.Click += contextMenuItemCellClear_Click;
            contextMenuItemCellCut.Click += contextMenuItemCellCut_Click;
            contextMenuItemCellCopy.Click += contextMenuItemCellCopy_Click;
            contextMenuItemCellPaste.Click += contextMenuItemCellPaste_Click;

            // Sets the real control property to accept drops. The AllowDrop property declared
            // below hides it and returns a computed, read-only value that the drag handlers use.
            base.AllowDrop = true;
            DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            DefaultCellStyle.Font = new Font("Segoe UI", 9f, FontStyle.Regular);
            DoubleBuffered = true;

            toolStripEditColumnTextBox.DataModified += toolStripEditTextBox_DataModified;

            // Copied after the default style is configured, so the placeholder style keeps the
            // same font, wrap mode and alignment and changes only the colors.
            editCellStyle = new DataGridViewCellStyle(DefaultCellStyle)
            {
                BackColor = Color.LightGray,
                SelectionBackColor = Color.LightGray
            };

            // AddEditColumn must come before AddEditRow because a DataGridView cannot hold rows
            // without columns. Both placeholders start hidden. UpdateReadOnlyState then shows the
            // column unless ReadOnly is set, but the row stays hidden because EditableRows needs
            // ColumnCount > 1 and only the placeholder column exists.
            AddEditColumn();
            AddEditRow();
            UpdateReadOnlyState();
            WinFormsTheme.WinFormsThemeManager.Apply(contextMenuCell, true, Array.Empty<Control>());
        }

        /// <summary>
        /// The event is raised whenever a column is inserted.
        /// </summary>
        public event DataGridViewColumnEventHandler RxColumnInserted;

        /// <summary>
        /// The event is raised whenever a column is removed.
        /// </summary>
        public event DataGridViewColumnEventHandler RxColumnRemoved;

        /// <summary>
        /// The event is raised whenever a column is renamed.
        /// </summary>
        public event EventHandler<RxColumnRenamedEventArgs> RxColumnRenamed;

        /// <summary>
        /// The event is raised whenever a row is removed.
        /// </summary>
        public event EventHandler<RxRowRemovedEventArgs> RxRowRemoved;

        /// <summary>
        /// The event is raised whenever a row is inserted.
        /// </summary>
        public event DataGridViewRowEventHandler RxRowInserted;

        /// <summary>
        /// The event is raised whenever a row is pasted.
        /// </summary>
        public event DataGridViewRowEventHandler RxRowPasted;

        /// <summary>
        /// The event is raised whenever a row is moved.
        /// </summary>
        public event EventHandler<RxRowMovedEventArgs> RxRowMoved;

        /// <summary>
        /// The event is raised whenever a cell value is changed.
        /// </summary>
        public event DataGridViewCellEventHandler RxCellChanged;

        /// <summary>
        /// The event is raised whenever the data grid is changed.
        /// </summary>
        public event EventHandler RxDataGridChanged;

        /// <summary>
        /// The event is raised whenever a row gets dragged.
        /// </summary>
        public event DataGridViewRowEventHandler RxRowDrag;

        /// <summary>
        /// Gets or sets a list of columns.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns
        {
            // Hidden from the property grid and designer serialization, so the placeholder column
            // never ends up in designer code.
            get { return base.Columns; }
        }

        /// <summary>
        /// Gets or sets default cell style.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewCellStyle DefaultCellStyle
        {
            get { return base.DefaultCellStyle; }
            set { base.DefaultCellStyle = value; }
        }

        /// <summary>
        /// Gets or sets a flag that indicates whether column headers are automatically generated.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool AutoGenerateColumns
        {
            get { return base.AutoGenerateColumns; }
            set { base.AutoGenerateColumns = value; }
        }

        /// <summary>
        /// Gets or sets the data that is loaded.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DataLoaded { get; set; }

        #region Public Properties

        /// <summary>
        /// Gets or sets the value of the data specific designer property.
        /// </summary>
        [Category("Misc"), Description("Allow adding/editing columns"), DefaultValue(false)]
        public bool EditableColumns
        {
            get
            {
                // No separate field: the placeholder column's visibility is the flag. Without a
                // placeholder column the result is false.
                return addNewColumn != null && addNewColumn.Visible;
            }

            set
            {
                // Needs addNewColumn to exist; it throws if called after Cleanup has released the
                // placeholder.
                addNewColumn.Visible = value;
                allowColDrop = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the data specific designer property.
        /// </summary>
        [Category("Misc"), Description("Allow adding/editing rows"), DefaultValue(false)]
        public bool EditableRows
        {
            get
            {
                // Example: right after construction only the placeholder column exists
                // (ColumnCount 1), so this is false even when editableRows is true. Adding one
                // real column makes it true.
                return editableRows && addNewRow != null && ColumnCount > 1;
            }

            set
            {
                editableRows = value;
                allowRowDrop = value;
                // Shows or hides the placeholder row and restyles it to match the new flag.
                UpdateAddRowVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the value of the data specific designer property.
        /// </summary>
        [Category("Misc"), Description("Show row numbers (only shown if RowHeadersVisible is true)"), DefaultValue(true)]
        public bool ShowRowNumbers { get; set; } = true;

        /// <summary>
        /// Gets or sets the filling table detail message.
        /// </summary>
        /// <value>The filling table detail message.</value>
        public string FillingTableDetailMessage { get; set; } = "Data table is being filled with content from data source...";
        #endregion

        /// <summary>
        /// Gets access to the context menu for the rows.
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip ContextMenuRow
        {
            get { return contextMenuEditRow; }
        }

        /// <summary>
        /// Gets whether dragging is enabled for this control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool AllowDrop
        {
            // Drag moves are off while IsInEditMode is set, so header editing and dragging do not
            // overlap.
            get { return (allowRowDrop || allowColDrop) && !IsInEditMode; }
        }

        internal static BackgroundJobQueueWorker GridUpdateQueue
        {
            // Static: every grid instance enqueues on whatever queue DataCacheService.JobQueue
            // returns.
            get { return DataCacheService.JobQueue; }
        }
        
        internal DataGridViewRow AddNewRowRow { get { return this.addNewRow; } }

        /// <summary>
        /// Indicate whether the can row can be removed (in externals)
        /// </summary>
        internal Func<bool> IsRemoveRowAllowedExternalOverride { get; set; }

        /// <summary>
        /// Indicate whether pasting a row is allowed (in externals)
        /// </summary>
        internal bool? IsExternalIsPasteRowAllowedOverride { get; set; }

        #region Virtual properties

        /// <summary>
        /// Gets whether copying a row is allowed.
        /// </summary>
        protected virtual bool IsCopyRowAllowed
        {
            // True without a placeholder row or when the clicked row lies above it. Example: with
            // 3 data rows the placeholder has index 3, so clicking it gives false.
            // selectedRowIndex -1 (no click yet) gives true.
            get { return addNewRow == null || selectedRowIndex < addNewRow.Index; }
        }

        /// <summary>
        /// Gets whether removing a row is allowed.
        /// </summary>
        protected virtual bool IsRemoveRowAllowed
        {
            get
            {
                // A supplied override replaces the whole default rule, including the
                // selection-mode and placeholder checks.
                if (IsRemoveRowAllowedExternalOverride != null)
                    return IsRemoveRowAllowedExternalOverride();
                // Requires row-header selection, editable rows, and a clicked row above the
                // placeholder.
                return SelectionMode == DataGridViewSelectionMode.RowHeaderSelect && EditableRows &&
                       selectedRowIndex < addNewRow.Index;
            }
        }

        /// <summary>
        /// Gets whether clearing of the currently selected cells is allowed.
        /// </summary>
        protected virtual bool IsClearCellsAllowed
        {
            get
            {
                // Only in cell selection mode. Every selected cell must pass IsClearCellAllowed,
                // and an empty selection counts as allowed.
                if (SelectionMode != DataGridViewSelectionMode.CellSelect)
                {
                    return false;
                }

                foreach (DataGridViewCell cell in SelectedCells)
                {
                    if (!IsClearCellAllowed(cell))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets whether copying a column is allowed.
        /// </summary>
        protected virtual bool IsCopyColumnAllowed
        {
            // Copying a column follows the same rule as removing one.
            get { return IsRemoveColumnAllowed; }
        }

        /// <summary>
        /// Gets whether removing a column is allowed.
        /// </summary>
        protected virtual bool IsRemoveColumnAllowed
        {
            get
            {
                // Requires column-header selection, editable columns, and a selected column left
                // of the placeholder. With nothing selected, SelectedColumnIndex is -1 and passes
                // the index test.
                return SelectionMode == DataGridViewSelectionMode.ColumnHeaderSelect &&
                       EditableColumns && SelectedColumnIndex < addNewColumn.Index;
            }
        }

        /// <summary>
        /// Gets whether pasting a row is allowed.
        /// </summary>
        protected virtual bool IsPasteRowAllowed
        {
            // The nullable override wins whenever it has a value; otherwise pasting rows follows
            // EditableRows.
            get { return IsExternalIsPasteRowAllowedOverride ?? EditableRows; }
        }

        /// <summary>
        /// Gets whether pasting a column is allowed.
        /// </summary>
        protected virtual bool IsPasteColumnAllowed { get { return EditableColumns; } }
        #endregion

        /// <summary>
        /// Gets the selected column index by the user
        /// </summary>
        protected int SelectedColumnIndex
        {
            get
            {
                // Takes the first entry of SelectedColumns without sorting, so with several
                // columns selected it is whichever the collection lists first.
                if (SelectedColumns.Count > 0)
                {
                    return SelectedColumns[0].Index;
                }

                return -1;
            }
        }

        /// <summary>Returns the index of the best selected row.
        /// This index is useful if external applications need to know the
        /// index of a row so they don't have to react to the different selection modes
        /// like Ranorex.ComponentModel.Design.RanorexDataDesigner.UpdateDataGridRanorexDataSets</summary>
        protected int BestSelectedRowIndex
        {
            get
            {
                // Always -1 in column-header mode. Otherwise it falls back from the first selected
                // row, to the first selected cell's row, to the last row, which is the placeholder
                // row when one is present.
                int bestSelectedIndex = -1;
                if (SelectionMode != DataGridViewSelectionMode.ColumnHeaderSelect)
                {
                    if (SelectedRows.Count > 0)
                    {
                        bestSelectedIndex = SelectedRows[0].Index;
                    }
                    else if (SelectedCells.Count > 0)
                    {
                        bestSelectedIndex = SelectedCells[0].RowIndex;
                    }
                    else
                    {
                        bestSelectedIndex = Rows.Count - 1;
                    }
                }

                return bestSelectedIndex;
            }
        }

        /// <summary>Returns the indices of the best selected rows.
        /// This is useful if external applications need to know the
        /// indices of all selected rows so they don't have to react to the different selection modes
        /// like Ranorex.ComponentModel.Design.RanorexDataDesigner.UpdateDataGridRanorexDataSets</summary>
        protected IList<int> BestSelectedRowsIndices
        {
            get
            {
                // Ignores SelectionMode. It returns the selected rows' indices, otherwise the
                // distinct row indices of the selected cells in collection order, and an empty
                // list when nothing is selected.
                IList<int> res = new List<int>();
                if (SelectedRows.Count > 0)
                {
                    foreach (DataGridViewRow row in SelectedRows)
                    {
                        res.Add(row.Index);
                    }
                }
                else if (SelectedCells.Count > 0)
                {
                    foreach (DataGridViewCell cell in SelectedCells)
                    {
                        if (!res.Contains(cell.RowIndex))
                        {
                            res.Add(cell.RowIndex);
                        }
                    }
                }

                return res;
            }
        }
        
        #region Public methods

        /// <summary>
        /// Binds a data cache asynchronously to the grid view. Make sure to load data from the connector before please
        /// </summary>
        /// <param name="dataCache">Instance of the Ranorex data cache</param>
        public void BindAsynch(DataCache dataCache)
        {
            // Cancels any earlier load before the grid is cleared, so an older job that checks
            // CancellationPending stops instead of adding rows into the emptied grid.
            CancelGridUpdateWorker();
            BeginDataBindingUpdate();
            // Runs synchronously on the caller's thread, removing all rows and columns including
            // both placeholders; they come back through the staging lists.
            ClearData();
            // The first delegate is the load body and changes the grid only through SafeInvoke.
            // The second delegate runs when the job completes.
            activeGridUpdateContext = GridUpdateQueue.Enqueue(context =>
            {
                try
                {
                    spinningWheel.ShowEx(1);
                    Thread.Sleep(1);
                    DataLoaded = false;
                    Exception exception;
                    // Returns false when cancelled, when the data cache yields no rows, or when
                    // building fails. In the last case the error is passed out through exception
                    // instead of being thrown.
                    bool loadSucceeded = PopulateDataRows(dataCache, context, out exception);

                    // Checked after staging so a cancelled load never touches the grid.
                    if (context.CancellationPending)
                    {
                        return;
                    }
                    if (loadSucceeded)
                    {
                        // DataLoaded is set on the UI thread before the rows are inserted.
                        SafeInvoke((Action)(() => { DataLoaded = true; }));
                        InsertDataIntoGrid(context);
                    }
                    else if (exception != null)
                    {
                        // Rethrown so the handler below logs it and shows the connector error. A
                        // false result with no exception (cancelled or no rows) ends silently.
                        throw exception;
                    }
                }
                catch (ObjectDisposedException)
                { }
                catch (Exception ex)
                {
                    // The message names the data cache's connector and includes the full exception
                    // message chain.
                    var errorMessage = string.Format(Localization.RanorexDataGridLoadingConnectorError2A, dataCache.Connector.Name,
                        ExceptionHelper.GetExceptionFullMessage(ex));
                    logger.Error(() => $"{errorMessage} {ex}");
                    MessageBox.Show(errorMessage, TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                finally
                {
                    // Hides the wheel on success, failure and cancellation alike.
                    EndDataBindingUpdate();
                }
            },
            context =>
            {
                // Completion step: hides the wheel again and releases the job handle on the UI
                // thread.
                spinningWheel.HideEx();
                
                SafeInvoke((Action)(() =>
                {
                    // A newer BindAsynch may already have replaced the field. Clearing it
                    // unconditionally would lose that newer handle, and CancelGridUpdateWorker
                    // could no longer cancel the newer job.
                    if (ReferenceEquals(context, activeGridUpdateContext))
                    {
                        activeGridUpdateContext = null;
                    }
                }));
            }, null);
        }

        /// <summary>
        /// Returns all valid rows that are editable.
        /// </summary>
        /// <returns>The collection of valid rows.</returns>
        public IList<DataGridViewRow> GetEditableRows()
        {
            List<DataGridViewRow> resultItems = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in Rows)
            {
                // The placeholder is skipped explicitly only when rows are editable; otherwise it
                // is hidden and the Visible test removes it anyway. Any other hidden row is left
                // out too.
                if ((EditableRows && row == addNewRow) || !row.Visible)
                {
                    continue;
                }

                resultItems.Add(row);
            }

            return resultItems;
        }

        /// <summary>
        /// Gets the columns as Ranorex column collection.
        /// </summary>
        /// <returns></returns>
        public ColumnCollection GetRanorexColumnCollection()
        {
            // Header texts in Columns collection order, not display order.
            ColumnCollection colCollection = new ColumnCollection();
            foreach (DataGridViewColumn column in Columns)
            {
                colCollection.Add(new Column(column.HeaderText));
            }

            // The last entry is dropped as the placeholder only when EditableColumns is true.
            if (EditableColumns && colCollection.Count > 0)
            {
                colCollection.RemoveAt(colCollection.Count - 1);
            }

            return colCollection;
        }

        /// <summary>
        /// Gets the rows as Ranorex row collection.
        /// </summary>
        /// <param name="colCollection">Column collection</param>
        /// <returns></returns>
        public RowCollection GetRanorexRowCollection(ColumnCollection colCollection)
        {
            // Rows marked ReadOnly are skipped, including the placeholder row. Only as many cells
            // per row are read as colCollection has columns, so a collection from
            // GetRanorexColumnCollection leaves out the placeholder column.
            RowCollection rowCollection = new RowCollection(colCollection);

            foreach (DataGridViewRow row in Rows)
            {
                if (row.ReadOnly)
                    continue;

                String[] values = new String[rowCollection.Columns.Count];
                for (int col = 0; col < rowCollection.Columns.Count; col++)
                {
                    // Uses the formatted display text; empty results are stored as string.Empty.
                    string str = row.Cells[col].FormattedValue.ToString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        values[col] = str;
                    }
                    else
                    {
                        values[col] = string.Empty;
                    }
                }

                rowCollection.Add(values);
            }

            return rowCollection;
        }

        /// <summary>
        /// End edit mode and reset all controls.
        /// </summary>
        public void EndEditMode()
        {
            // Only clears the header editor's text; the popup itself is not closed here.
            toolStripEditColumnTextBox.EditTextBox.Text = string.Empty;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raises the RxDataGridChanged event.
        /// </summary>
        internal virtual void OnRxDataGridChanged()
        {
            // General change notification. Callers that change several cells or rows raise it once
            // after the loop instead of per item.
            if (RxDataGridChanged != null)
            {
                RxDataGridChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Internal/protected methods

        internal DataGridViewRow AddNewRow()
        {
            // Inserts just above the placeholder row, then raises RxRowInserted and
            // RxDataGridChanged for the new row's index.
            var res = AddNewRowInternal();
            OnRxNewRowInserted(res.Index);
            return res;
        }

        /// <summary>
        /// Gets called when a new data source binding begins.
        /// </summary>
        internal void BeginDataBindingUpdate()
        {
            spinningWheel.ShowEx(1);
        }

        /// <summary>
        /// Gets called when the data grid has finished binding to the data source.
        /// </summary>
        internal void EndDataBindingUpdate()
        {
            spinningWheel.HideEx();
        }

        /// <summary>
        /// Cancel any pending operation on the grid
        /// </summary>
        internal void CancelGridUpdateWorker()
        {
            // Cancellation is cooperative: the job polls CancellationPending between steps.
            // Clearing the field also makes the completion callback's identity check fail for the
            // cancelled job.
            if (activeGridUpdateContext != null)
            {
                activeGridUpdateContext.Cancel();
                activeGridUpdateContext = null;
            }
        }

        internal void ClearTable()
        {
            try
            {
                // Paired in try/finally so redraw and layout are always switched back on, even if
                // clearing throws.
                this.BeginUpdate();
                ClearRows();
                ClearColumns();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Clears all rows.
        /// </summary>
        internal void ClearRows()
        {
            // Collects the rows to dispose before Rows.Clear, then puts the placeholder row back.
            // The placeholder is reused, never disposed here.
            IList<DataGridViewRow> rowListToDelete = new List<DataGridViewRow>();
            // True when the grid held at least one row before clearing; only then is the
            // placeholder row added back.
            var isrowEmpty = Rows.Count > 0;

            foreach (DataGridViewRow row in Rows)
            {
                if (row != addNewRow)
                {
                    rowListToDelete.Add(row);
                }
            }

            Rows.Clear();

            if (isrowEmpty)
            {
                Rows.Add(addNewRow);
            }

            foreach (DataGridViewRow delRow in rowListToDelete)
            {
                // Only the removed data rows are disposed, and only after they have left the
                // collection.
                delRow.Dispose();
            }
        }

        /// <summary>
        /// Sets the add new row style.
        /// </summary>
        /// <param name="row"></param>
        internal void SetAddRowStyle(DataGridViewRow row)
        {
            // Checkbox-typed columns are matched by cell type name and skipped. A cell without an
            // owning column compares as different and is styled.
            foreach (DataGridViewCell c in row.Cells)
            {
                if (c.OwningColumn?.CellType.Name != "DataGridViewCheckBoxCell")
                {
                    SetAddRowStyle(c);
                }
            }
        }

        /// <summary>
        /// Dispose all resources attached to the control.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Cleanup(bool disposing)
        {
            // Cancels the load first, because the queued job's PopulateDataRows uses the
            // placeholder row and column disposed below.
            if (disposing)
            {
                CancelGridUpdateWorker();

                if (addNewRow != null)
                {
                    addNewRow.Dispose();
                    addNewRow = null;
                }
                if (addNewColumn != null)
                {
                    addNewColumn.Dispose();
                    addNewColumn = null;
                }
                if (toolStripEditColumnTextBox != null)
                {
                    // Unsubscribes before disposing so the confirm handler cannot run against a
                    // released text box.
                    toolStripEditColumnTextBox.DataModified -= toolStripEditTextBox_DataModified;
                    toolStripEditColumnTextBox.Dispose();
                    toolStripEditColumnTextBox = null;
                }
            }
        }

        /// <summary>
        /// Inserts a row object that is read from the Xml node.
        /// </summary>
        /// <param name="node">Row node that is read from the xml</param>
        /// <param name="index">Insert index of the new row</param>
        /// <returns>Row object or null if reading failed</returns>
        protected virtual DataGridViewRow InsertRowFromXmlNode(XmlNode node, int index)
        {
            // Nodes that are not row elements return null, which InsertRowsOnCurrentPosition
            // treats as skip.
            if (node.Name == XmlRowName)
            {
                // The row is inserted at index before any values are set, pushing the row
                // previously at index down by one.
                DataGridViewRow row = InsertNewRowInternal(index);

                // Copies at most min(cell count, attribute count) values, looked up by the string
                // keys "0", "1", and so on. Example: a node with keys 0 to 2 pasted into a row
                // with 5 cells fills cells 0 to 2.
                var size = Math.Min(row.Cells.Count, node.Attributes.Count);
                for (int i = 0; i < size; i++)
                {
                    string value = null;

                    if (node.Attributes.TryGetValue(i.ToString(), out value))
                    {
                        DataGridViewCell cell = row.Cells[i];

                        // Only text-box cells left of the placeholder column are filled. The value
                        // is assigned first so MakeValidName can read it, then replaced by
                        // MakeValidName's result.
                        if (cell is DataGridViewTextBoxCell && cell.ColumnIndex < addNewColumn.Index)
                        {
                            cell.Value = value;
                            //make sure that the value is valid
                            value = MakeValidName(cell);
                            cell.Value = value;
                        }
                    }
                }

                return row;
            }

            return null;
        }

        /// <summary>
        /// Converts a row object into an Xml node.
        /// </summary>
        /// <param name="row">DataGridView row object</param>
        /// <returns>DataGridView row as Xml node</returns>
        protected virtual XmlNode GetRowAsXmlNode(DataGridViewRow row)
        {
            // One attribute per real column, keyed by column index and holding the formatted text.
            // These are the keys InsertRowFromXmlNode reads back.
            XmlNode rowNode = new XmlNode("row");

            foreach (DataGridViewCell cell in row.Cells)
            {
                if (cell.ColumnIndex < addNewColumn.Index)
                    rowNode[cell.ColumnIndex.ToString()] = cell.FormattedValue.ToString();
            }

            return rowNode;
        }

        /// <summary>
        /// Overwrite this method and return false to forbid renaming a certain cell. 
        /// </summary>
        /// <param name="columnIndex">The col index.</param>
        /// <param name="rowIndex">The row index.</param>
        /// <returns></returns>
        protected virtual bool RenamingCell(int columnIndex, int rowIndex)
        {
            // The default accepts every cell, so OnCellEndEdit always raises RxDataGridChanged.
            return true;
        }

        /// <summary>
        /// Called when a new column has been inserted
        /// </summary>
        /// <param name="index">Index of the inserted column</param>
        protected virtual void OnRxColumnInserted(int index)
        {
            // Shows the placeholder column again once at least one real column exists next to it,
            // for example after OnRxColumnRemoved cleared the rows.
            if (EditableColumns && Columns.Count > 1)
            {
                addNewColumn.Visible = true;
            }

            // new cells have to be updated with the read only style
            SetAddRowStyle(addNewRow);

            if (RxColumnInserted != null)
            {
                // index must be the column's current position, because the event argument is read
                // from Columns at that index.
                RxColumnInserted.Invoke(this, new DataGridViewColumnEventArgs(Columns[index]));
            }

            OnRxDataGridChanged();
        }

        /// <summary>
        /// Called when a column has been removed
        /// </summary>
        /// <param name="column">The removed column</param>
        protected virtual void OnRxColumnRemoved(DataGridViewColumn column)
        {
            // if the primary key column has been removed, remove all rows and hide the add row.
            if (EditableColumns && Columns.Count == 1)
            {
                // Example: removing the only real column leaves Columns.Count == 1, so every data
                // row goes and the placeholder row is hidden.
                ClearRows();
                addNewRow.Visible = false;
            }

            // new cells have to be updated with the read only style
            SetAddRowStyle(addNewRow);

            if (RxColumnRemoved != null)
            {
                // The event receives the column object, which is already removed from Columns.
                RxColumnRemoved.Invoke(this, new DataGridViewColumnEventArgs(column));
            }

            OnRxDataGridChanged();
        }

        /// <summary>
        /// Called when a column has been renamed
        /// </summary>
        /// <param name="oldName">Column name before rename</param>
        /// <param name="newName">Column name after rename</param>
        protected virtual void OnRxColumnRenamed(string oldName, string newName)
        {
            if (RxColumnRenamed != null)
            {
                // Old and new header texts are passed as strings; the column itself is not
                // included.
                RxColumnRenamed.Invoke(this, new RxColumnRenamedEventArgs(oldName, newName));
            }

            OnRxDataGridChanged();
        }

        /// <summary>Called after a new row has been inserted.</summary>
        protected virtual void OnRxNewRowInserted(int index)
        {
            if (RxRowInserted != null)
            {
                // Rows[index] is read after insertion, so index must be the new row's position.
                RxRowInserted.Invoke(this, new DataGridViewRowEventArgs(Rows[index]));
            }

            OnRxDataGridChanged();
        }

        /// <summary>Called when a row has been moved to a new position.</summary>
        protected virtual void OnRxRowMoved(DataGridViewRow row, int targetIndex)
        {
            if (RxRowMoved != null)
            {
                // Raises only RxRowMoved; OnDragDrop raises RxDataGridChanged itself afterwards.
                RxRowMoved.Invoke(this,
                                  new RxRowMovedEventArgs(row, targetIndex));
            }
        }

        /// <summary>
        /// Called when a cell content has been changed,
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        protected virtual void OnRxCellChanged(int colIndex, int rowIndex)
        {
            if (RxCellChanged != null)
            {
                // Per-cell notification only; callers raise one RxDataGridChanged after their
                // loop.
                RxCellChanged.Invoke(this, new DataGridViewCellEventArgs(colIndex, rowIndex));
            }
        }

        /// <summary>Called when a new row has been pasted.</summary>
        protected virtual void OnRxRowPasted(int index)
        {
            if (RxRowPasted != null)
            {
                // Raised once per pasted row; InsertRowsOnCurrentPosition raises a single
                // RxDataGridChanged after all of them.
                RxRowPasted.Invoke(this, new DataGridViewRowEventArgs(Rows[index]));
            }
        }

        /// <summary>Called when a row has been removed.</summary>
        protected virtual void OnRxRowRemoved(DataGridViewRow row, int index)
        {
            if (RxRowRemoved != null)
            {
                // The row is already out of the grid; index is the position it had before removal.
                RxRowRemoved.Invoke(this, new RxRowRemovedEventArgs(row, index));
            }
        }

        /// <summary>
        /// Called when a row is dragged
        /// </summary>
        /// <param name="sourceIndex"></param>
        protected virtual void OnRxRowDrag(int sourceIndex)
        {
            if (RxRowDrag != null)
            {
                // Raised before the row leaves its source position, so Rows[sourceIndex] is still
                // the dragged row.
                RxRowDrag.Invoke(this,
                                 new DataGridViewRowEventArgs(Rows[sourceIndex]));
            }
        }

        /// <summary>
        /// Copy the currently selected items to the clipboard.
        /// </summary>
        /// <param name="cut">True if the items should be deleted after being copied.</param>
        protected virtual void CopySelectedDataToClipboard(bool cut)
        {
            // The XML shape follows SelectionMode. Any other mode leaves copyData null, and then
            // no XML format is placed on the clipboard.
            XmlDoc copyData = null;
            if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
            {
                copyData = GetSelectedRowsAsXmlDoc();
            }
            else if (SelectionMode == DataGridViewSelectionMode.ColumnHeaderSelect)
            {
                copyData = GetSelectedColumnsAsXmlDoc();
            }
            else if (SelectionMode == DataGridViewSelectionMode.CellSelect)
            {
                copyData = GetSelectedCellsAsXmlDoc();
            }

            // The XML is captured before anything is removed. The removal is chosen by permission
            // checks: in cell mode both remove rules fail, since they need row or column header
            // mode, so the selected cells are cleared instead.
            if (cut)
            {
                if (IsRemoveRowAllowed)
                {
                    RemoveSelectedRows();
                }
                else if (IsRemoveColumnAllowed)
                {
                    RemoveSelectedColumns();
                }
                else if (SelectionMode == DataGridViewSelectionMode.CellSelect)
                {
                    ClearSelectedCells();
                }
            }

            DataObject dataObject = new DataObject();
            // XmlFormattingMode.None is used for the stored string; a null or empty result skips
            // the private format.
            var xmlString = copyData?.ToXmlString(XmlFormattingMode.None);
            if (!string.IsNullOrEmpty(xmlString))
                dataObject.SetData(ClipBoardFormatString, xmlString);

            // The plain-text format carries only the current cell's value, not the whole
            // selection, so other applications receive a single value.
            var currentCell = CurrentCell;
            if (currentCell != null)
            {
                object value;
                if ((value = currentCell.Value) != null)
                {
                    var cellContent = value.ToString();

                    if (!string.IsNullOrEmpty(cellContent))
                        dataObject.SetText(cellContent);
                }
            }

            ClipboardUtil.TryClipboardSetDataObject(dataObject);
        }

        /// <summary>
        /// Creates a valid name out of the input string.
        /// </summary>
        /// <returns></returns>
        protected virtual string MakeValidName(DataGridViewCell cell)
        {
            // The base returns the value unchanged; derived grids can override this to normalize
            // pasted values. Value is non-null here because the caller assigned it just before.
            return cell.Value.ToString();
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// On mouse down
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // The base handler runs first. Header clicks (index -1) and a grid without a
            // placeholder row are ignored.
            base.OnCellMouseClick(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0 ||
                addNewRow == null)
                return;

            selectedRowIndex = e.RowIndex;
            DataGridViewRow row = Rows[e.RowIndex];

            // Example: with the placeholder at index 3, a new row is inserted at 3 and the
            // placeholder moves to 4. The grid scrolls to the last row and editing starts in
            // column 0 of the new row.
            if (e.Button == MouseButtons.Left && row == addNewRow)
            {
                InsertNewRowInternal(selectedRowIndex);
                OnRxNewRowInserted(selectedRowIndex);
                // move the add row into disply so the user has feedback that a new row has been created
                FirstDisplayedScrollingRowIndex = RowCount - 1;
                CurrentCell = this[0, selectedRowIndex];
                BeginEdit(true);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click on an unselected cell replaces the selection with that cell; on a
                // selected cell it keeps the multi-selection for the context menu.
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];

                if (!cell.Selected)
                {
                    ClearSelection();
                }
                cell.Selected = true;

                // The cell menu opens at the cell's top-left corner in grid coordinates.
                Rectangle bounds = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                contextMenuCell.Show(this, bounds.Location);
            }
        }

        /// <summary>
        /// OnCellEndEdit
        /// </summary>
        /// <param name="e">CellEventArgs</param>
        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            base.OnCellEndEdit(e);

            // Renames that RenamingCell refuses do not raise RxDataGridChanged.
            if (RenamingCell(e.ColumnIndex, e.RowIndex))
            {
                // force update since cell value could be different from text box value (due to clean up)
                OnRxDataGridChanged();
            }
        }

        /// <summary>
        /// OnCellClick
        /// </summary>
        /// <param name="e">DataGridViewCellEventArgs</param>
        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            // Deselects the placeholder row before a row-header click on it is handled, so it
            // never stays selected.
            if (e.ColumnIndex < 0 && e.RowIndex > -1 && EditableRows && e.RowIndex == addNewRow.Index)
            {
                addNewRow.Selected = false;
            }
            base.OnCellClick(e);
        }

        /// <summary>
        /// OnProcessCmdKey
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="keyData">Keys</param>
        /// <returns>True if field has been changed, false otherwise</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (CurrentCell != null)
            {
                if (keyData == Keys.Enter)
                {
                    //capture Enter key to add new row when focus is on the new row
                    if (EditableRows && CurrentCell.RowIndex == addNewRow.Index)
                    {
                        // Example: with the placeholder at 3, AddNewRow inserts row 3 and moves
                        // the placeholder to 4. The current cell then moves to the same column in
                        // row 3, the row just created.
                        AddNewRow();
                        ClearSelection();
                        CurrentCell = this[CurrentCell.ColumnIndex, addNewRow.Index - 1];
                        return true;
                    }
                }
                else if (keyData == Keys.Right || keyData == (Keys.Right | Keys.Control))
                {
                    // if we are leaving the last column cell then do nothing
                    if (EditableColumns && !CurrentCell.IsInEditMode && CurrentCell.ColumnIndex == addNewColumn.Index - 1)
                    {
                        // The last real column is addNewColumn.Index - 1. Plain Right and
                        // Ctrl+Right are both swallowed there, but only outside cell editing.
                        return true;
                    }
                }
                else if (keyData == Keys.Down)
                {
                    // if we are leaving the last row cell then do nothing
                    if (EditableRows && !CurrentCell.IsInEditMode && CurrentCell.RowIndex == addNewRow.Index - 1)
                    {
                        // The last data row is addNewRow.Index - 1, and Down is swallowed there
                        // only outside cell editing.
                        return true;
                    }
                }
                else if (keyData == Keys.Tab && CurrentCell.ColumnIndex == addNewColumn.Index - 1)
                {
                    // Tab from the last real column of a data row opens the header editor for a
                    // new column. The column is created only when the editor is confirmed.
                    if (EditableColumns && CurrentCell.RowIndex < addNewRow.Index)
                    {
                        AddUniqueColumn();
                        return true;
                    }
                    // Reached for data rows only when columns are not editable. On the last data
                    // row a new row is added first, so the Tab wraps into it.
                    if (EditableRows && CurrentCell.RowIndex == addNewRow.Index - 1)
                    {
                        AddNewRow();
                    }
                    // Wraps to column 0 of the next row. If that cell is hidden the current cell
                    // stays put, but the key is still consumed.
                    int newRowIndex = CurrentCell.RowIndex + 1;
                    if (newRowIndex < RowCount)
                    {
                        ClearSelection();
                        DataGridViewCell newRowCell = this[0, newRowIndex];
                        if (newRowCell.Visible)
                        {
                            CurrentCell = newRowCell;
                        }
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// OnSelectionChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);

            // Update grid's selection mode when rows or columns are selected.
            if (SelectedRows.Count > 0)
            {
                // Checked in the order rows, columns, cells, so any whole-row selection sets row
                // mode even if cells are also selected.
                SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            }
            else if (SelectedColumns.Count > 0)
            {
                SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            }
            else if (SelectedCells.Count > 0)
            {
                SelectionMode = DataGridViewSelectionMode.CellSelect;
            }
        }

        /// <summary>
        /// OnKeyDown
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete is always consumed. The order of preference is: remove columns, then remove
            // rows, then clear cells in cell mode.
            if (e.KeyData == Keys.Delete)
            {
                //do not check deleting table cells because the columns that 
                //are deleted maybe are the unknown ones
                if (IsRemoveColumnAllowed)
                {
                    RemoveSelectedColumns();
                    return;
                }

                if (IsRemoveRowAllowed)
                {
                    RemoveSelectedRows();
                    return;
                }

                if (SelectionMode == DataGridViewSelectionMode.CellSelect)
                {
                    ClearSelectedCells();
                    return;
                }
                return;
            }
            else if (e.KeyData == (Keys.Control | Keys.X))
            {
                // Ctrl+X, copy and paste shortcuts are consumed too; only other keys reach the
                // base handler.
                CutSelectedDataToClipboard();
                return;
            }
            else if (ControlsUtil.IsCopyShortcut(e))
            {
                CopySelectedDataToClipboard();
                return;
            }
            else if (ControlsUtil.IsPasteShortcut(e))
            {
                PasteClipboardData();
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// OnRowPrePaint
        /// </summary>
        /// <param name="e">DataGridViewRowPrePaintEventArgs</param>
        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            base.OnRowPrePaint(e);

            // Deselects the placeholder row on every paint, so selection highlighting never shows
            // on it.
            if (EditableRows &&
                addNewRow.Index == e.RowIndex)
            {
                addNewRow.Selected = false;
            }
        }

        /// <summary>
        /// OnRowPostPaint
        /// </summary>
        /// <param name="e">DataGridViewRowPostPaintEventArgs</param>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            // Draws the 1-based row number (index 0 shows "1") in the row header, centered
            // vertically, 14 px from the left edge and at most RowHeadersWidth - 15 wide.
            if (ShowRowNumbers && RowHeadersVisible)
            {
                string rowIdx = (e.RowIndex + 1).ToString();

                SizeF textSize = e.Graphics.MeasureString(rowIdx, this.Font);
                Brush foreColorBrush = WinFormsTheme.WinFormsThemeManager.Text.Brush;
                //Draw the row index
                e.Graphics.DrawString(rowIdx, Font, foreColorBrush, new RectangleF(e.RowBounds.Location.X + 14, e.RowBounds.Location.Y + (e.RowBounds.Height - textSize.Height) / 2, RowHeadersWidth - 15, textSize.Height));
            }
            base.OnRowPostPaint(e);
        }

        /// <summary>
        /// OnMouseDown
        /// </summary>
        /// <param name="e">MouseEvent</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Captured before base.OnMouseDown changes the selection, so OnMouseUp can tell a
            // repeat click on the same header.
            oldColumnIndex = SelectedColumnIndex;

            var hitTestResult = HitTest(e.X, e.Y);
            int colIndex = hitTestResult.ColumnIndex;
            int rowIndex = hitTestResult.RowIndex;
            // Hit on a column header gives column mode, on a row header row mode, and anywhere
            // else (cells, top-left corner) cell mode. This must happen before base.OnMouseDown so
            // the click selects under the new mode.
            if (colIndex > -1 && rowIndex < 0)
            {
                SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            }
            else if (rowIndex > -1 && colIndex < 0)
            {
                SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            }
            else
            {
                SelectionMode = DataGridViewSelectionMode.CellSelect;
            }
            base.OnMouseDown(e);

            // Drags are armed only with the default cursor, for example not on a resize cursor,
            // and only while AllowDrop holds.
            if (Cursor.Current == Cursors.Default && AllowDrop)
            {
                // Exclusive end of the draggable columns. Example: 4 columns with the placeholder
                // at 3 and columns editable gives 3, so columns 0 to 2 can move. When not
                // editable, ColumnCount - 1 also excludes the last column.
                int maxColIndex = EditableColumns ? addNewColumn.Index : ColumnCount - 1;
                bool isColDragEnabled = colIndex > -1 && colIndex < maxColIndex;
                // Rows must lie above the placeholder (or the last row) and must have no read-only
                // cell left of the placeholder column.
                bool isRowDragEnabled = rowIndex > -1 && ((EditableRows) ? rowIndex < addNewRow.Index : rowIndex < (RowCount - 1)) && !IsReadOnlyRow(rowIndex);

                if (isColDragEnabled || isRowDragEnabled)
                {
                    Size dragSize = SystemInformation.DragSize;
                    dragDropRectangle = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                }

                // Needs at least two draggable columns. A press on a data cell passes both tests,
                // so with column drops allowed it arms a column drag rather than a row drag.
                if (allowColDrop && isColDragEnabled && maxColIndex > 1)
                {
                    dragDropType = 0;
                    dragDropSourceIndex = colIndex;
                }
                else if (allowRowDrop && isRowDragEnabled)
                {
                    dragDropType = 1;
                    dragDropSourceIndex = rowIndex;
                }
                else
                {
                    // Nothing draggable was hit: the drag is disarmed and the rectangle reset.
                    dragDropType = -1;
                    dragDropRectangle = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// OnMouseUp
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            var head = HitTest(e.X, e.Y);
            int colIndex = head.ColumnIndex;
            int rowIndex = head.RowIndex;
            if (colIndex > -1 && rowIndex < 0)
            {
                // Left-clicking a header in column mode with the default cursor opens the header
                // editor.
                if (e.Button == MouseButtons.Left && EditableColumns && SelectionMode == DataGridViewSelectionMode.ColumnHeaderSelect && Cursor == Cursors.Default)
                {
                    // Only on the second click of an already selected header, or on any click on
                    // the placeholder header.
                    if (colIndex == oldColumnIndex || colIndex == addNewColumn.Index)
                    {
                        EditColumn(colIndex);
                    }
                }

                // A right click selects the header's column unless it is already selected, then
                // opens the column menu just below the header at the column's left edge.
                if (e.Button == MouseButtons.Right)
                {
                    if (!Columns[colIndex].Selected)
                    {
                        this.ClearSelection();
                        Columns[colIndex].Selected = true;
                    }

                    DataGridViewColumn col = Columns[colIndex];
                    Point p = new Point(TestSuiteUtil.CalculateColumnCoordX(this, col), 0);
                    Point newPoint = PointToScreen(p);
                    newPoint.Y += ColumnHeadersHeight;
                    contextMenuEditColumn.Show(newPoint);
                }
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// OnMouseMove
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The drag starts only while the left button is held and the pointer has left the
            // armed rectangle. The column or row object itself is the drag data.
            if (Cursor.Current == Cursors.Default && AllowDrop && (e.Button & MouseButtons.Left) == MouseButtons.Left &&
                dragDropRectangle != Rectangle.Empty && !dragDropRectangle.Contains(e.X, e.Y))
            {
                if (allowColDrop && dragDropType == 0)
                {
                    DoDragDrop(Columns[dragDropSourceIndex], DragDropEffects.Move);
                }
                else if (allowRowDrop && dragDropType == 1)
                {
                    DoDragDrop(Rows[dragDropSourceIndex], DragDropEffects.Move);
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// OnDragOver
        /// </summary>
        /// <param name="e">DragEventArgs</param>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (AllowDrop)
            {
                // Drops are refused while the current cell is in the placeholder row or the
                // placeholder column.
                if ((EditableRows && CurrentCell.RowIndex == addNewRow.Index) ||
                    EditableColumns && CurrentCell.ColumnIndex == addNewColumn.Index)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                if (allowColDrop && dragDropType == 0)
                {
                    e.Effect = DragDropEffects.Move;
                    // Screen coordinates are converted to client coordinates for the hit test. The
                    // grid is repainted only when the hovered column changes, which moves the red
                    // marker.
                    int colIndex = HitTest(PointToClient(new Point(e.X, e.Y)).X, PointToClient(new Point(e.X, e.Y)).Y).ColumnIndex;
                    if (dragDropCurrentIndex != colIndex)
                    {
                        dragDropCurrentIndex = colIndex;
                        Invalidate();
                    }
                }
                else if (allowRowDrop && dragDropType == 1)
                {
                    e.Effect = DragDropEffects.Move;
                    int rowIndex = HitTest(PointToClient(new Point(e.X, e.Y)).X, PointToClient(new Point(e.X, e.Y)).Y).RowIndex;
                    if (dragDropCurrentIndex != rowIndex)
                    {
                        dragDropCurrentIndex = rowIndex;
                        Invalidate();
                    }
                }
            }

            base.OnDragOver(e);
        }

        /// <summary>
        /// OnDragDrop
        /// </summary>
        /// <param name="e">DragEventArgs</param>
        protected override void OnDragDrop(DragEventArgs e)
        {
            // Only Move drops are handled; the drop position is taken from the event's screen
            // coordinates.
            if (AllowDrop && e.Effect == DragDropEffects.Move)
            {
                Point currentPoint = PointToClient(new Point(e.X, e.Y));
                int index = -1;

                if (allowColDrop && dragDropType == 0)
                {
                    index = HitTest(currentPoint.X, currentPoint.Y).ColumnIndex;
                    // The target must hit a column, and the last hovered index must lie before the
                    // placeholder when columns are editable.
                    if (index > -1 && (EditableColumns ? dragDropCurrentIndex < ColumnCount - 1 : dragDropCurrentIndex < ColumnCount))
                    {
                        dragDropCurrentIndex = -1;

                        DataGridViewColumn dragCol = Columns[dragDropSourceIndex];
                        // A column is moved by copying its non-null values per row, removing it,
                        // inserting a new column built from its cell template and header cell, and
                        // writing the values back. Other column properties, such as Name and
                        // width, are not copied.
                        object[] values = new object[RowCount];
                        for (int row = 0; row < RowCount; row++)
                        {
                            if (Rows[row].Cells[dragDropSourceIndex].Value != null)
                            {
                                values[row] = Rows[row].Cells[dragDropSourceIndex].Value;
                            }
                        }

                        Columns.RemoveAt(dragDropSourceIndex);

                        // Removal and insertion raise their own events, so listeners see a remove
                        // followed by an insert, each with RxDataGridChanged.
                        OnRxColumnRemoved(dragCol);

                        Columns.Insert(index, new DataGridViewColumn(dragCol.CellTemplate));
                        Columns[index].HeaderCell = dragCol.HeaderCell;
                        Columns[index].Selected = true;
                        // Focus moves to row 0 of the moved column.
                        CurrentCell = this[index, 0];

                        for (int row = 0; row < RowCount; row++)
                        {
                            if (values[row] != null)
                            {
                                Rows[row].Cells[index].Value = values[row];
                            }
                        }

                        OnRxColumnInserted(index);

                        values = null;
                        dragCol = null;
                    }
                }
                else if (allowRowDrop && dragDropType == 1)
                {
                    index = HitTest(currentPoint.X, currentPoint.Y).RowIndex;
                    // The target row must lie above the placeholder (or the last row) and must not
                    // be read-only.
                    if (index > -1 && ((EditableRows) ? index < addNewRow.Index : index < (RowCount - 1)) && !IsReadOnlyRow(index))
                    {
                        dragDropCurrentIndex = -1;

                        // The same row object that OnMouseMove passed to DoDragDrop, found by its
                        // type name; it is removed and re-inserted at the target index.
                        DataGridViewRow dragCol = e.Data.GetData(
                            typeof(DataGridViewRow).FullName) as DataGridViewRow;
                        OnRxRowDrag(dragDropSourceIndex);

                        Rows.RemoveAt(dragDropSourceIndex);

                        Rows.Insert(index, dragCol);
                        Rows[index].Selected = true;
                        CurrentCell = this[0, index];

                        OnRxRowMoved(dragCol, index);
                        OnRxDataGridChanged();
                    }
                }
            }

            base.OnDragDrop(e);
        }

        /// <summary>
        /// OnCellPainting
        /// </summary>
        /// <param name="e">OnCellPainting</param>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Draws the drop marker only while a drag is armed and a target index is known. A
            // fresh 1.5 px red pen is made each time.
            if (dragDropCurrentIndex > -1 && dragDropType > -1)
            {
                Pen p = new Pen(Color.Red, 1.5f);
                if (allowColDrop && dragDropType == 0)
                {
                    if (((EditableColumns) ? dragDropCurrentIndex < ColumnCount - 1 : dragDropCurrentIndex < ColumnCount) &&
                        e.ColumnIndex == dragDropCurrentIndex)
                    {
                        // Column drops are marked by a vertical line just left of each cell in the
                        // hovered column.
                        e.Graphics.DrawLine(p,
                        e.CellBounds.Left - 1, e.CellBounds.Top,
                        e.CellBounds.Left - 1, e.CellBounds.Bottom);
                    }
                }
                else if (allowRowDrop && dragDropType == 1)
                {
                    if (((EditableRows) ? dragDropCurrentIndex < RowCount - 1 : dragDropCurrentIndex < RowCount) && e.RowIndex == dragDropCurrentIndex &&
                        !IsReadOnlyRow(dragDropCurrentIndex))
                    {
                        // Row drops are marked by a horizontal line just above each cell of the
                        // hovered row, unless that row is read-only.
                        e.Graphics.DrawLine(p,
                        e.CellBounds.Left, e.CellBounds.Top - 1,
                        e.CellBounds.Right, e.CellBounds.Top - 1);
                    }
                }
            }

            base.OnCellPainting(e);
        }

        /// <summary>
        /// OnRowHeaderMouseClick
        /// </summary>
        /// <param name="e">DataGridViewRowHeaderMouseEventArgs</param>
        protected override void OnRowHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // A right click on a row header selects that row unless it is already selected, then
            // opens the row menu at the mouse position.
            if (e.RowIndex > -1)
            {
                selectedRowIndex = e.RowIndex;
                DataGridViewRow row = Rows[selectedRowIndex];

                if (e.Button == MouseButtons.Right && row != null)
                {
                    if (!row.Selected)
                    {
                        this.ClearSelection();
                        row.Selected = true;
                    }

                    contextMenuEditRow.Show(Control.MousePosition);
                }
            }
            base.OnRowHeaderMouseClick(e);
        }

        /// <summary>
        /// Inserts a new row
        /// </summary>
        /// <param name="index">Insert index for the new row</param>
        /// <returns>Inserted row</returns>
        protected DataGridViewRow InsertNewRow(int index)
        {
            // Inserts at index, pushing the row there down, then raises RxRowInserted and
            // RxDataGridChanged.
            var res = InsertNewRowInternal(index);
            OnRxNewRowInserted(index);
            return res;
        }

        /// <summary>
        /// Adds a new row to the table.
        /// </summary>
        /// <returns>Added row</returns>
        protected DataGridViewRow AddNewRowInternal()
        {
            // Inserts before the last row, which is the placeholder. Example: 3 data rows plus the
            // placeholder gives Count 4, so the new row goes to index 3. An empty grid inserts at
            // 0.
            int index = (Rows.Count > 0) ? Rows.Count - 1 : 0;
            return InsertNewRowInternal(index);
        }

        /// <summary>
        /// Inserts a new row to the table.
        /// </summary>
        /// <returns>Added row</returns>
        protected DataGridViewRow InsertNewRowInternal(int index)
        {
            // Rows.Insert creates the row from RowTemplate, with one cell per existing column.
            Rows.Insert(index, 1);

            DataGridViewRow newRow = Rows[index];
            if (addNewRow != null)
            {
                // The placeholder row is restyled after each insert so its cells stay read-only,
                // deselected and gray.
                SetAddRowStyle(addNewRow);
            }

            // The new row's last cell belongs to the placeholder column, so it gets placeholder
            // styling and any text in it is cleared.
            SetAddRowStyle(newRow.Cells[newRow.Cells.Count - 1]);

            return newRow;
        }

        /// <summary>
        /// Adds a new column to the table and shifts to the add column
        /// </summary>
        /// <param name="newName"></param>
        protected DataGridViewColumn AddNewColumn(string newName)
        {
            // Scrolls so the placeholder column, now right of the new column, is the first column
            // shown.
            var res = AddNewColumnInternal(newName);
            FirstDisplayedScrollingColumnIndex = addNewColumn.Index;
            OnRxColumnInserted(res.Index);
            return res;
        }

        /// <summary>
        /// Inserts a new column to the table and shifts to the add column
        /// </summary>
        /// <param name="name"></param>
        /// <param name="index"></param>
        protected DataGridViewColumn InsertNewColumn(string name, int index)
        {
            var res = InsertNewColumnInternal(name, index);
            OnRxColumnInserted(index);
            return res;
        }

        /// <summary>
        /// Adds a new column to the table.
        /// </summary>
        /// <param name="newName"></param>
        protected DataGridViewColumn AddNewColumnInternal(string newName)
        {
            // Inserts before the last column, which is the placeholder. Example: 3 columns gives
            // index 2. An empty grid inserts at 0, which is how the placeholder column itself is
            // created.
            int index = (ColumnCount > 0) ? ColumnCount - 1 : 0;
            return InsertNewColumnInternal(newName, index);
        }

        /// <summary>
        /// Inserts a new column to the table.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="index"></param>
        protected DataGridViewColumn InsertNewColumnInternal(string name, int index)
        {
            // After the insert, the last row (the placeholder) is restyled so its new cell is
            // read-only and gray.
            DataGridViewColumn column = GetNewColumn(name);
            Columns.Insert(index, column);

            if (Rows.Count > 0)
            {
                SetAddRowStyle(Rows[RowCount - 1]);
            }

            var insertedCol = Columns[index];
            // Only the new column ends up selected.
            ClearSelection();
            insertedCol.Selected = true;

            return insertedCol;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Ensures that the invoke succeeds and does not throw an (ignored) exception if the
        /// control or form has been already disposed.
        /// </summary>
        /// <param name="call">The call to be invoked.</param>
        protected void SafeInvoke(Action call)
        {
            // Invoke runs the call on the UI thread and waits for it. A failure is logged and
            // swallowed only while the control is disposing or disposed; otherwise it is rethrown
            // to the caller.
            try
            {
                Invoke(call);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Invoke failed - " + ex);
                if (!Disposing && !IsDisposed)
                    throw;
            }
        }

        /// <summary>
        /// Clears all columns.
        /// </summary>
        protected void ClearColumns()
        {
            // With no columns, the placeholder becomes the only column.
            if (ColumnCount < 1)
            {
                Columns.Add(addNewColumn);
                return;
            }
            // Copied before clearing so the removed columns can be disposed after they leave the
            // collection.
            DataGridViewColumn[] cols = new DataGridViewColumn[ColumnCount];
            Columns.CopyTo(cols, 0);

            try
            {
                Columns.Clear();
            }
            catch (ArgumentOutOfRangeException aex)
            {
                string msg = $"Call to {nameof(DataGridViewColumnCollection)}.{nameof(DataGridViewColumnCollection.Clear)} failed {aex}";
                logger.Warn(msg);
            }
            // If the collection was not cleared (because a 'Column X cannot be Cleared' exception happened),
            // then try again.
            if (ColumnCount > 0)
            {
                // A second Clear runs if the first one threw and left columns behind.
                Columns.Clear();
            }

            Columns.Add(addNewColumn);

            // Every old column except the placeholder is disposed; the placeholder is re-added as
            // the sole column.
            cols.Where(c => c != addNewColumn)
                .ForAll(c => c.Dispose());
        }

        /// <summary>
        /// OnReadOnlyChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            // Keeps the editability flags and drag permissions in step with the ReadOnly property.
            base.OnReadOnlyChanged(e);
            UpdateReadOnlyState();
        }

        /// <summary>
        /// Check if a row insert is allowed
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual bool IsInsertRowAllowed(int index)
        {
            // currently we dont allow an insert relative to any read only row, except if it is an editable row
            return EditableRows && index == addNewRow.Index || !IsReadOnlyRow(index);
        }

        /// <summary>
        /// Check if the cell can be cleared
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        static bool IsClearCellAllowed(DataGridViewCell cell)
        {
            // Clearable means: not read-only, holding null or a string, and editing with exactly
            // DataGridTextBoxEditControlEx. Cells using any other edit control type, including the
            // standard text box editing control, are left untouched.
            return !cell.ReadOnly &&
                   (cell.Value == null || cell.Value is string) &&
                   cell.EditType == typeof(DataGridTextBoxEditControlEx);
        }

        /// <summary>
        /// Creates a new column object
        /// </summary>
        /// <param name="name">Name and header text of the new column</param>
        /// <returns>New column object</returns>
        static DataGridViewColumn GetNewColumn(string name)
        {
            // NotSortable is needed because the grid switches to column-header selection, which
            // DataGridView rejects for automatically sortable columns. The column is created with
            // the given name as both Name and header text.
            var col = new DataGridTextBoxColumnEx
            {
                Name = name,
                HeaderText = name,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                MinimumWidth = 2,
                FillWeight = 2,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                Resizable = DataGridViewTriState.True,
            };
            return col;
        }

        void InitializeSpinningWheel()
        {
            // Centered on the grid's size at construction time; the wheel is not re-centered here
            // when the grid resizes.
            Controls.Add(spinningWheel);
            spinningWheel.SetBounds(Width / 2 - spinningWheel.Width / 2,
                Height / 2 - spinningWheel.Height / 2,
                spinningWheel.Width,
                spinningWheel.Height);
        }

        private void InsertColumnsOnCurrentPosition(XmlDoc xmlDoc)
        {
            // Pastes only when exactly one column is selected. Nodes are taken last to first, each
            // inserted at the same index, so the copied order is kept. Example: A,B are inserted
            // as B and then A at index i, giving A,B.
            if (IsPasteColumnAllowed && SelectedColumns.Count == 1)
            {
                int insertIndex = SelectedColumns[0].Index;

                for (int i = xmlDoc.Children.Count - 1; i >= 0; i--)
                {
                    XmlNode node = xmlDoc.Children[i];
                    string colName = null;

                    if (node.Name == XmlColName && node.Attributes.TryGetValue("name", out colName))
                    {
                        // A clashing copied name is replaced by a unique variant from
                        // TestSuiteUtil.
                        colName = TestSuiteUtil.MakeUniqueColumnHeaderName(colName, Columns);

                        InsertNewColumnInternal(colName, insertIndex);

                        // Starts from the current row count and adds rows until it matches the
                        // node's value count, which is the attribute count minus the name
                        // attribute. Example: a name plus 5 values with 3 data rows adds 2 rows,
                        // leaving rowNum 5.
                        int rowNum = EditableRows ? (Rows.Count - 1) : RowCount;
                        for (; rowNum < node.Attributes.Count - 1; rowNum++)
                        {
                            AddNewRowInternal();
                        }

                        for (int rowNr = 0; rowNr < rowNum; rowNr++)
                        {
                            // Values are read by row-index keys "0" to rowNum - 1 and written into
                            // the new column.
                            string val = node[rowNr.ToString()];
                            this[insertIndex, rowNr].Value = val;
                        }
                        OnRxColumnInserted(insertIndex);
                    }
                }
            }
        }

        private XmlDoc GetSelectedRowsAsXmlDoc()
        {
            // Sorted by index so the pasted order matches grid order regardless of the order rows
            // were selected in.
            XmlDoc xmlDoc = new XmlDoc("CopyPasteRoot");

            List<DataGridViewRow> rowList = new List<DataGridViewRow>(SelectedRows.Count);
            foreach (DataGridViewRow row in SelectedRows)
            {
                rowList.Add(row);
            }

            rowList.Sort(delegate(DataGridViewRow row1, DataGridViewRow row2)
                         { return row1.Index.CompareTo(row2.Index); });

            foreach (DataGridViewRow row in rowList)
            {
                var rowNode = GetRowAsXmlNode(row);
                if (rowNode != null)
                {
                    xmlDoc.AddChild(rowNode);
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// Cells are sorted by row, then by column. Each position is stored relative to the
        /// selection's top-left. Example: cells at (row 4, col 2) and (row 5, col 1) give an origin
        /// of row 4, col 1, and are stored as (0,1) and (1,0).
        /// </summary>
        private XmlDoc GetSelectedCellsAsXmlDoc()
        {
            XmlDoc xmlDoc = new XmlDoc("CopyPasteRoot");

            List<DataGridViewCell> cellList = new List<DataGridViewCell>(SelectedCells.Count);
            foreach (DataGridViewCell cell in SelectedCells)
            {
                cellList.Add(cell);
            }

            // sort by rows then by columns
            cellList.Sort(delegate(DataGridViewCell c1, DataGridViewCell c2)
            {
                if (c1.RowIndex == c2.RowIndex)
                {
                    return c1.ColumnIndex.CompareTo(c2.ColumnIndex);
                }
                return c1.RowIndex.CompareTo(c2.RowIndex);
            });

            int firstColIndex = int.MaxValue;
            int firstRowIndex = int.MaxValue;

            foreach (DataGridViewCell cell in cellList)
            {
                if (cell.ColumnIndex < firstColIndex)
                {
                    firstColIndex = cell.ColumnIndex;
                }

                if (cell.RowIndex < firstRowIndex)
                {
                    firstRowIndex = cell.RowIndex;
                }
            }

            foreach (DataGridViewCell cell in cellList)
            {
                var node = xmlDoc.AddElement(XmlCellName);
                node[XmlCellColIndexName] = (cell.ColumnIndex - firstColIndex).ToString();
                node[XMlCellRowIndexName] = (cell.RowIndex - firstRowIndex).ToString();
                // Null values are written as empty text.
                node[XmlCellTextName] = cell.Value != null ? cell.Value.ToString() : string.Empty;
            }

            return xmlDoc;
        }

        private XmlDoc GetSelectedColumnsAsXmlDoc()
        {
            // One col element per selected column, sorted by index, with the header under "name"
            // and each data row's text under its row index. Rows at or after the placeholder are
            // left out.
            XmlDoc xmlDoc = new XmlDoc("CopyPasteRoot");

            List<DataGridViewColumn> colList = new List<DataGridViewColumn>(SelectedColumns.Count);
            foreach (DataGridViewColumn col in SelectedColumns)
            {
                colList.Add(col);
            }

            colList.Sort(delegate(DataGridViewColumn col1, DataGridViewColumn col2)
                         { return col1.Index.CompareTo(col2.Index); });

            foreach (DataGridViewColumn col in colList)
            {
                XmlNode node = xmlDoc.AddElement(XmlColName);
                node["name"] = col.HeaderText;
                foreach (DataGridViewRow row in Rows)
                {
                    if (row.Index < addNewRow.Index)
                    {
                        node[row.Index.ToString()] = row.Cells[col.Index].FormattedValue.ToString();
                    }
                }
            }
            return xmlDoc;
        }

        private void InsertRowsOnCurrentPosition(XmlDoc xmlDoc)
        {
            // Inserts at the last clicked row. Nodes are taken in reverse so the pasted rows keep
            // their copied order. Each pasted row is selected and raises RxRowPasted, and a single
            // RxDataGridChanged follows if any row was added.
            if (IsPasteRowAllowed)
            {
                bool changed = false;
                int insertIndex = selectedRowIndex;

                ClearSelection();

                for (int i = xmlDoc.Children.Count - 1; i >= 0; i--)
                {
                    XmlNode node = xmlDoc.Children[i];
                    DataGridViewRow row = InsertRowFromXmlNode(node, insertIndex);
                    if (row != null)
                    {
                        row.Selected = true;
                        OnRxRowPasted(insertIndex);
                        changed = true;
                    }
                }

                if (changed)
                {
                    OnRxDataGridChanged();
                }
            }
        }

        private void InsertCellsOnCurrentPosition(XmlDoc xmlDoc)
        {
            // Needs exactly one selected cell as the paste anchor. Each stored offset is added to
            // it. Example: anchor (row 2, col 1) and offset (0,1) targets (row 2, col 2).
            if (SelectedCells.Count == 1)
            {
                bool changed = false;
                int selectedRowIndex = SelectedCells[0].RowIndex;
                int selectedColIndex = SelectedCells[0].ColumnIndex;

                // The placeholder column and row count as out of range only when they are
                // editable.
                int colCount = EditableColumns ? (ColumnCount - 1) : ColumnCount;
                int rowCount = EditableRows ? RowCount - 1 : RowCount;

                for (int i = 0; i < xmlDoc.Children.Count; i++)
                {
                    var node = xmlDoc.Children[i];

                    if (node.Name == XmlCellName)
                    {
                        // int.Parse throws on malformed offsets; PasteClipboardData catches that
                        // and shows the error.
                        int colIndex = int.Parse(node.Attributes[XmlCellColIndexName]);
                        int rowIndex = int.Parse(node.Attributes[XMlCellRowIndexName]);
                        var content = node.Attributes[XmlCellTextName];
                        int newColIndex = colIndex + selectedColIndex;
                        int newRowIndex = rowIndex + selectedRowIndex;

                        // Targets beyond the grid are skipped instead of adding rows or columns.
                        if (newColIndex >= colCount || newRowIndex >= rowCount)
                            continue;

                        var cell = this[newColIndex, newRowIndex];

                        // Only text cells that pass the clear rule receive pasted text; each
                        // raises RxCellChanged.
                        if ((cell is DataGridTextBoxCellEx || cell is DataGridViewTextBoxCell) && IsClearCellAllowed(cell))
                        {
                            cell.Value = content;
                            changed = true;
                            OnRxCellChanged(newColIndex, newRowIndex);
                        }
                    }
                }

                if (changed)
                {
                    OnRxDataGridChanged();
                }
            }
        }

        private void AddEditColumn()
        {
            // The placeholder column gets AddColumnText as its header and a fixed width.
            addNewColumn = AddNewColumnInternal(AddColumnText);
            addNewColumn.Resizable = DataGridViewTriState.False;
            // should be visible only if the column is editable, else hide. this will also force rows to be non editable
            addNewColumn.Visible = false;
        }

        private void AddEditRow()
        {
            // In the empty grid of the constructor, the row goes to index 0.
            addNewRow = AddNewRowInternal();
            for (int colIndex = 0; colIndex < Columns.Count; ++colIndex)
            {
                // fix for editing first new row, first cell, first letter bug.
                // if celltype is checkbox, the celltype gets reset to textbox...
                if (addNewRow.Cells[colIndex].EditType != typeof(DataGridViewTextBoxEditingControl))
                {
                    addNewRow.Cells[colIndex] = new DataGridViewTextBoxCell();
                }
            }
            // The row is fixed in height, read-only and hidden until EditableRows makes it
            // visible.
            addNewRow.Resizable = DataGridViewTriState.False;
            addNewRow.ReadOnly = true;
            // should be visible only if the column is editable, else hide. this will also force rows to be non editable
            addNewRow.Visible = false;
            SetAddRowStyle(addNewRow);
        }


        /// <summary>
        /// Three UI-thread steps follow: add the columns and snapshot the rows, add rows in
        /// batches, then auto-size. BeginUpdate runs in the first step and EndUpdate always runs in
        /// the finally block.
        /// </summary>
        void InsertDataIntoGrid(BackgroundJobContext context)
        {
            if (context.CancellationPending)
            {
                return;
            }
            try
            {
                List<DataGridViewRow> rowsCopy = null;
                SafeInvoke(() =>
                {
                    BeginUpdate();
                    try
                    {
                        // first add joint columns
                        if (dgCols.Count > 0)
                        {
                            // the current UI code requires an AddColumn column to be present in the collection
                            // as there is an assumption that at least that column is present so that grid actions
                            // take place as expected. Therefore we add the first column available and then
                            // continue adding the rest of them if any.
                            if (Columns.Count <= 0)
                            {
                                // Only the first staged column is added on its own and removed
                                // from dgCols; AddRange adds the rest.
                                var col = dgCols[0];
                                Columns.Add(col);
                                dgCols.RemoveAt(0);
                            }

                            // Header height resizing is disabled before the bulk add;
                            // AutoResizeColumnHeadersHeight later sets the height once.
                            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                            // now add the remaining columns. Adding the columns in bulk takes a lot of time
                            // (one sec for 200 columns but we can't do it in the context of a background thread
                            // as the grid behaves unstably
                            Columns.AddRange(dgCols.ToArray());
                        }

                        // The batches consume this copy, leaving dgrows intact.
                        rowsCopy = new List<DataGridViewRow>(dgrows);
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                        throw;
                    }
                });
                if (rowsCopy != null)
                {
                    // Each iteration is its own Invoke of at most 100 rows, so the UI thread
                    // handles other messages between batches. Example: 250 rows go in as 100, 100
                    // and 50. Cancellation is checked before and inside each batch.
                    while (rowsCopy.Count > 0 && !context.CancellationPending)
                    {
                        SafeInvoke((Action)(() =>
                        {
                            if (context.CancellationPending)
                            {
                                return;
                            }
                            try
                            {
                                // to prevent UI blocking - less than a second per 100 rows tested
                                var rowsBatchSize = Math.Min(100, rowsCopy.Count);
                                // The first batch is taken off the front and the remainder kept
                                // for the next pass.
                                var rowsToAdd = rowsCopy.GetRange(0, rowsBatchSize);
                                rowsCopy = rowsCopy.GetRange(rowsBatchSize, rowsCopy.Count - rowsBatchSize);

                                Rows.AddRange(rowsToAdd.ToArray());
                            }
                            catch (Exception e)
                            {
                                logger.Error(e);
                                throw;
                            }
                        }));
                    }
                }

                SafeInvoke((Action)(() =>
                {
                    try
                    {
                        // Sizing uses only the displayed cells. The row header width follows the
                        // digit count of the row number.
                        AutoResizeColumnHeadersHeight();
                        AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
                        AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                        RowHeadersWidth = CalculateRowHeaderWidth();
                        // minimum width is necessary so the auto resize properties work
                        foreach (var col in dgCols)
                        {
                            col.MinimumWidth = 30;
                        }
                        if (!ReadOnly && dgCols.Count > 0)
                        {
                            // The first staged column gets a larger minimum width when the grid is
                            // editable.
                            dgCols[0].MinimumWidth = 60;
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                        throw;
                    }
                }));
            }
            finally
            {
                // Redraw is switched back on whether the load finished, was cancelled or failed.
                SafeInvoke((Action)(() =>
                {
                    EndUpdate();
                }));
            }
        }

        /// <summary>
        /// Measures the text of RowCount in the row header font and adds 20 px. Example: RowCount
        /// 1500 gives the width of "1500" plus 20. The result is a sum, not a maximum.
        /// </summary>
        int CalculateRowHeaderWidth()
        {
            // Choose some minimum header width (in pixels) to space row header cell contents
            int MinimumRowHeaderWidth = 20;

            // Calculate the size of the row header contents
            SizeF RowHeaderSize = TextRenderer.MeasureText(RowCount.ToString(), RowTemplate.HeaderCell.Style.Font);

            // Assign the maximum of the two widths to RowHeadersWidth
            return (int)RowHeaderSize.Width + MinimumRowHeaderWidth;
        }

        /// <summary>
        /// Builds columns and rows only in the staging lists, never in the grid. Returns true only
        /// when everything was built. Cancellation is checked before each column and each row.
        /// </summary>
        bool PopulateDataRows(DataCache dataCache, BackgroundJobContext context, out Exception exception)
        {
            exception = null;
            if (context.CancellationPending)
            {
                return false;
            }

            RowCollection rows = TestSuiteUtil.GetDataCacheRows(dataCache, this);
            ColumnCollection cols = TestSuiteUtil.GetDataCacheColumns(dataCache);
            try
            {
                // No rows from the data cache means false with no exception, which BindAsynch ends
                // silently.
                if (rows == null)
                {
                    return false;
                }

                dgCols.Clear();
                dgrows.Clear();
                #region Create columns
                for (int i = 0; i < cols.Count; i++)
                {
                    if (context.CancellationPending)
                    {
                        return false;
                    }

                    
                    // Each source column becomes a non-sortable text column, and DisplayIndex
                    // follows its source position.
                    var col = GetNewColumn(cols[i].Name);
                    dgCols.Add(col);
                    col.DisplayIndex = i;
                }

                // The placeholder column goes last. Example: 3 source columns give it DisplayIndex
                // 3.
                dgCols.Add(addNewColumn);
                addNewColumn.DisplayIndex = cols.Count;

                #endregion

                #region Create rows

                for (int i = 0; i < rows.Count; i++)
                {
                    var row = rows[i];

                    if (context.CancellationPending)
                    {
                        return false;
                    }

                    // Each row starts as a clone of RowTemplate and gets one text cell per source
                    // column, filled from Values by position and marked read-only when the grid
                    // is. If Values is shorter than the column count, the indexing throws and the
                    // error is returned through exception.
                    var newRow = (DataGridViewRow)RowTemplate.Clone();

                    int colCount = cols.Count;
                    string[] rowValues = row.Values;
                    for (int j = 0; j < colCount; j++)
                    {
                        DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                        cell.Value = rowValues[j];
                        newRow.Cells.Add(cell);
                        cell.ReadOnly = readOnly;
                    }

                    // An extra cell under the placeholder column, styled like the placeholder.
                    var addNewCell = new DataGridViewTextBoxCell();
                    newRow.Cells.Add(addNewCell);
                    SetAddRowStyle(addNewCell);

                    dgrows.Add(newRow);
                }

                // create the add row
                addNewRow.Cells.Clear();
                // The placeholder row is rebuilt with one read-only text cell per staged column,
                // the placeholder column included.
                for (int i = 0; i < dgCols.Count; i++)
                {
                    DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
                    addNewRow.Cells.Add(cell);
                    cell.ReadOnly = readOnly;
                }
                addNewRow.Resizable = DataGridViewTriState.False;
                addNewRow.ReadOnly = true;
                // should be visible only if the column is editable, else hide. this will also force rows to be non editable
                addNewRow.Visible = false;
                SetAddRowStyle(addNewRow);
                // Staged last, so the placeholder row lands after all data rows.
                dgrows.Add(addNewRow);

                #endregion
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            return false;
        }

        /// <summary>
        /// Starts to update the view.
        /// </summary>
        private void BeginUpdate()
        {
            // Does nothing before the window handle exists. SMTO_NOTIMEOUTIFNOTHUNG waits past the
            // 1000 ms limit as long as the window's thread is not hung.
            if (!IsHandleCreated)
            {
                return;
            }
            SuspendLayout();
            IntPtr result;
            Win32.SendMessageWithTimeout(Handle, WM_SETREDRAW, new IntPtr(0), IntPtr.Zero,
                Win32.SendMessageTimeoutFuFlags.SMTO_NOTIMEOUTIFNOTHUNG, 1000, out result);
        }

        /// <summary>
        /// Ends to update the view.
        /// </summary>
        private void EndUpdate()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            IntPtr result;
            Win32.SendMessageWithTimeout(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero,
                Win32.SendMessageTimeoutFuFlags.SMTO_NOTIMEOUTIFNOTHUNG, 1000, out result);
            // Layout resumes and the whole grid is invalidated only after redraw is on again, so
            // it repaints once.
            ResumeLayout();
            Invalidate();
        }

        /// <summary>
        /// Clears all rows.
        /// </summary>
        private void ClearData()
        {
            // ClearRows and ClearColumns re-add the placeholders, then the two Clear calls remove
            // even those and leave the grid empty. The placeholders return through the staging
            // lists.
            try
            {
                this.BeginUpdate();
                ClearRows();
                ClearColumns();
                Columns.Clear();
                Rows.Clear();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        private void UpdateReadOnlyState()
        {
            // ReadOnly turns off column editing, row editing and both drag permissions together;
            // otherwise all four are on.
            readOnly = ReadOnly;
            EditableColumns = !readOnly;
            EditableRows = !readOnly;
            allowColDrop = !readOnly;
            allowRowDrop = !readOnly;
        }

        private void OpenRenameTextBox(int selectedColumnIndex)
        {
            // Assumes the placeholder is the last column. Editing the placeholder starts from
            // empty text. For a column with an empty header the box keeps its previous text, and
            // EditColumn overwrites the text afterwards anyway.
            int addNewColumnIndex = Columns.Count - 1;
            DataGridViewColumn renamingCol = Columns[selectedColumnIndex];
            if (renamingCol.Index == addNewColumnIndex)
            {
                toolStripEditColumnTextBox.EditTextBox.Text = string.Empty;
            }
            else if(!string.IsNullOrEmpty(renamingCol.HeaderText))
            {
                toolStripEditColumnTextBox.EditTextBox.Text = renamingCol.HeaderText;
            }

            // The popup gets the column's width and the header's height minus 1, and sits 1 px
            // inside the header's top-left corner on screen.
            toolStripEditColumnTextBox.Size = new Size(renamingCol.Width, ColumnHeadersHeight - 1);
            Point newPoint = PointToScreen(
                new Point(TestSuiteUtil.CalculateColumnCoordX(this, renamingCol), 0));

            newPoint.X += 1;
            newPoint.Y += 1;

            toolStripEditColumnTextBox.Show(newPoint);
            toolStripEditColumnTextBox.EditTextBox.SelectAll();
            toolStripEditColumnTextBox.EditTextBox.Focus();
        }

        private void toolStripEditTextBox_DataModified(object sender, EventArgs e)
        {
            // Confirm handler for the header editor. Empty text shows a message and keeps the
            // editor open.
            string headerText = toolStripEditColumnTextBox.EditTextBox.Text;
            if (string.IsNullOrEmpty(headerText))
            {
                MessageBox.Show("Column header must not be empty.", TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK);
                return;
            }

            headerText = StringTools2.FixName(headerText, false, "");

            // The name is normalized first; the uniqueness check excludes the column being edited,
            // so keeping its own name passes.
            string errorMessage = TestSuiteUtil.IsColumnHeaderNameUsed(headerText, Columns, SelectedColumnIndex);
            if (errorMessage != null)
            {
                TestSuiteUtil.ShowErrorMessage(new RanorexException(errorMessage));
                return;
            }

            // With no selected column, or with the placeholder selected, a new column is appended
            // instead of renaming one.
            if (SelectedColumnIndex < 0 || SelectedColumnIndex == addNewColumn.Index)
            {
                AddNewColumn(headerText);
            }
            else if (selectedColumnName != headerText)
            {
                Columns[SelectedColumnIndex].HeaderText = headerText;
                OnRxColumnRenamed(selectedColumnName, headerText);
            }

            EndEditMode();

            if (SelectedColumnIndex > -1)
            {
                // After an append, the new column is selected by InsertNewColumnInternal, so
                // SelectedColumnIndex points at it here.
                CurrentCell = this[SelectedColumnIndex, CurrentCell.RowIndex];
            }
            else if (CurrentCell != null)
            {
                CurrentCell = this[addNewColumn.Index - 1, CurrentCell.RowIndex];
            }
        }

        private void contextMenuEditColumn_Opening(object sender, CancelEventArgs e)
        {
            // The menu does not open when columns are not editable. Otherwise only cut, copy and
            // paste are toggled; rename, remove and insert stay visible.
            if (EditableColumns)
            {
                contextMenuItemColumnCopy.Visible = IsCopyColumnAllowed;
                contextMenuItemColumnCut.Visible = IsRemoveColumnAllowed;
                contextMenuItemColumnPaste.Visible = IsPasteColumnAllowed;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void textBoxColumnRename_VisibleChanged(object sender, EventArgs e)
        {
            IsInEditMode = toolStripEditColumnTextBox.EditTextBox.Visible;
        }

        private void textBoxColumnRename_Leave(object sender, EventArgs e)
        {
            EndEditMode();
        }

        private void contextMenuItemColumnRename_Click(object sender, EventArgs e)
        {
            EditColumn(SelectedColumnIndex);
        }

        private void contextMenuItemColumnRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedColumns();
        }

        private void RemoveSelectedColumns()
        {
            // The placeholder column is never removed. Each removal raises RxColumnRemoved and
            // RxDataGridChanged separately.
            foreach (DataGridViewColumn col in SelectedColumns)
            {
                // don't delete the new column
                if (col.Index < addNewColumn.Index)
                {
                    int index = col.Index;
                    Columns.RemoveAt(index);

                    OnRxColumnRemoved(col);
                }
            }
        }

        private void RemoveSelectedRows()
        {
            // The placeholder row is never removed. Each removal reports the row's former index,
            // and one RxDataGridChanged follows even when nothing was removed.
            foreach (DataGridViewRow row in SelectedRows)
            {
                // don't delete the new row
                if (row.Index < addNewRow.Index)
                {
                    int index = row.Index;

                    Rows.Remove(row);
                    OnRxRowRemoved(row, index);
                }
            }
            OnRxDataGridChanged();
        }

        private void contextMenuItemColumnPaste_Click(object sender, EventArgs e)
        {
            PasteClipboardData();
        }

        private void contextMenuItemColumnCopy_Click(object sender, EventArgs e)
        {
            CopySelectedDataToClipboard();
        }

        private void contextMenuItemColumnCut_Click(object sender, EventArgs e)
        {
            CutSelectedDataToClipboard();
        }

        private void contextMenuItemCellPaste_Click(object sender, EventArgs e)
        {
            PasteClipboardData();
        }

        private void contextMenuItemCellCut_Click(object sender, EventArgs e)
        {
            CutSelectedDataToClipboard();
        }

        private void contextMenuItemCellCopy_Click(object sender, EventArgs e)
        {
            CopySelectedDataToClipboard();
        }

        private void contextMenuItemCellClear_Click(object sender, EventArgs e)
        {
            ClearSelectedCells();
        }

        private void contextMenuItemColumnInsert_Click(object sender, EventArgs e)
        {
            // Inserts at the selected column's index, pushing it right, with a unique name based
            // on "NewColumn".
            string newColName = TestSuiteUtil.MakeUniqueColumnHeaderName("NewColumn", Columns);
            InsertNewColumn(newColName, SelectedColumnIndex);
        }

        private void textBoxColumnRename_LostFocus(object sender, EventArgs e)
        {
            EndEditMode();
        }

        /// <summary>
        /// Menu and shortcut entry point: failures appear in a message box with the full exception
        /// text.
        /// </summary>
        private void CopySelectedDataToClipboard()
        {
            try
            {
                CopySelectedDataToClipboard(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Copy to clipboard failed: " + ex, TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }
        }

        private void CutSelectedDataToClipboard()
        {
            try
            {
                // A cut copies first and then removes, so a failure during removal comes after the
                // clipboard data was built.
                CopySelectedDataToClipboard(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cut to clipboard failed. " + ExceptionHelper.GetExceptionFullMessage(ex), TestSuiteUtil.TestSuiteDialogName, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets each clearable cell to an empty string and raises RxCellChanged for it; a single
        /// RxDataGridChanged follows if anything changed.
        /// </summary>
        private void ClearSelectedCells()
        {
            bool changed = false;
            foreach (DataGridViewCell cell in SelectedCells)
            {
                if (IsClearCellAllowed(cell))
                {
                    cell.Value = string.Empty;
                    changed = true;
                    OnRxCellChanged(cell.ColumnIndex, cell.RowIndex);
                }
            }

            if (changed)
            {
                OnRxDataGridChanged();
            }
        }

        private void PasteClipboardData()
        {
            // The private XML format takes priority over plain text. If neither holds text,
            // nothing happens.
            var data = ClipboardUtil.TryClipboardGetData(ClipBoardFormatString) as string;
            if (!string.IsNullOrEmpty(data))
            {
                PasteClipboardData(data);
                return;
            }

            data = ClipboardUtil.TryClipboardGetData(DataFormats.Text) as string;
            if (!string.IsNullOrEmpty(data))
            {
                PasteString(data);
                return;
            }
        }

        private void PasteClipboardData(string xmlData)
        {
            try
            {
                // Parsing errors and errors from the insert methods end in the message box below.
                var doc = XmlDoc.CreateFromString(xmlData, false);
                if (doc.Children != null)
                {
                    if (doc.Children.Count > 0)
                    {
                        // The paste shape follows the current selection mode, not the kind of data
                        // that was copied.
                        if (SelectionMode == DataGridViewSelectionMode.ColumnHeaderSelect)
                        {
                            InsertColumnsOnCurrentPosition(doc);
                        }
                        else if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
                        {
                            InsertRowsOnCurrentPosition(doc);
                        }
                        else if (SelectionMode == DataGridViewSelectionMode.CellSelect)
                        {
                            InsertCellsOnCurrentPosition(doc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Failed to paste from clipboard. " + ExceptionHelper.GetExceptionFullMessage(ex), "Paste from Clipboard failed",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Styles one cell as placeholder content. Any exception while styling is swallowed.
        /// </summary>
        private void SetAddRowStyle(DataGridViewCell cell)
        {
            try
            {
                // Only the placeholder row's first cell shows AddRowText. Other cells past column
                // 0 lose any text. Example: text "x" in a data row's placeholder-column cell at
                // column 3 is emptied.
                if (addNewRow != null && addNewRow.Cells.Count > 0 && addNewRow.Cells[0] == cell)
                {
                    cell.Value = AddRowText;
                }
                else if (cell.ColumnIndex > 0 && cell.Value != null &&
                         cell.Value.ToString() != String.Empty)
                {
                    cell.Value = String.Empty;
                }

                // Every styled cell is deselected and read-only. The gray style applies only when
                // the grid is editable.
                cell.Selected = false;
                cell.ReadOnly = true;

                if (!readOnly)
                {
                    cell.Style = editCellStyle;
                }
            }
            catch (Exception) { }
        }

        private void AddUniqueColumn()
        {
            // Opens the header editor on the placeholder; the column is created only when the edit
            // is confirmed.
            int columnIndex = addNewColumn.Index;
            EditColumn(columnIndex);
        }

        private void EditColumn(int columnIndex)
        {
            // Does nothing unless columns are editable.
            if (EditableColumns)
            {
                DataGridViewColumn col = Columns[columnIndex];

                string headerText = null;

                // The placeholder proposes a unique name based on "NewColumn"; a real column
                // starts from its current header.
                if (columnIndex == addNewColumn.Index)
                {
                    headerText = TestSuiteUtil.MakeUniqueColumnHeaderName("NewColumn", Columns);
                }
                else
                {
                    headerText = col.HeaderText;
                }

                selectedColumnName = headerText;
                OpenRenameTextBox(columnIndex);
                // Set after OpenRenameTextBox so the proposed or current name replaces whatever
                // that method put in the box.
                toolStripEditColumnTextBox.EditTextBox.Text = headerText;
                toolStripEditColumnTextBox.EditTextBox.SelectAll();
            }
        }

        private void contextMenuEditRow_Opening(object sender, CancelEventArgs e)
        {
            // Paste is shown only when the clipboard holds the private XML format and row pasting
            // is allowed. The separator shows only when at least one item is visible on each side
            // of it.
            bool pasteAllowed = !string.IsNullOrEmpty(ClipboardUtil.TryClipboardGetData(ClipBoardFormatString) as string);
            contextMenuItemRowInsert.Visible = IsInsertRowAllowed(selectedRowIndex);
            contextMenuItemRowRemove.Visible = IsRemoveRowAllowed;
            contextMenuItemCut.Visible = IsRemoveRowAllowed;
            contextMenuItemCopy.Visible = IsCopyRowAllowed;
            contextMenuItemPaste.Visible = pasteAllowed && IsPasteRowAllowed;
            contextMenuItemRowSeparator1.Visible = (IsInsertRowAllowed(selectedRowIndex) || IsRemoveRowAllowed)
                && (IsRemoveRowAllowed || IsCopyRowAllowed || (pasteAllowed && IsPasteRowAllowed));
        }

        private bool IsReadOnlyRow(int index)
        {
            // One read-only cell left of the placeholder column marks the whole row read-only;
            // with no placeholder column any read-only cell does. The placeholder row itself
            // counts as read-only.
            DataGridViewRow row = Rows[index];
            bool readOnlyFound = false;
            foreach (DataGridViewCell cell in row.Cells)
            {
                if (cell.ReadOnly)
                {
                    if (addNewColumn == null || cell.ColumnIndex < addNewColumn.Index)
                    {
                        readOnlyFound = true;
                        break;
                    }
                }
            }
            return readOnlyFound;
        }

        private void contextMenuItemRowRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedRows();
        }

        private void contextMenuItemRowInsertAfter_Click(object sender, EventArgs e)
        {
            // Inserts at the clicked row's index, so the clicked row moves down by one.
            InsertNewRow(selectedRowIndex);
        }

        private void contextMenuItemPaste_Click(object sender, EventArgs e)
        {
            PasteClipboardData();
        }

        private void contextMenuItemCopy_Click(object sender, EventArgs e)
        {
            CopySelectedDataToClipboard();
        }

        private void contextMenuItemCut_Click(object sender, EventArgs e)
        {
            CutSelectedDataToClipboard();
        }

        private void RanorexDataGrid_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            //if the first column is added (primary keys) then row should be editable
            UpdateAddRowVisibility();
        }

        private void UpdateAddRowVisibility()
        {
            // should be visible only if the column is editable, else hide
            if (addNewRow != null)
            {
                // Also restyles the placeholder row, so its cells stay read-only and gray.
                addNewRow.Visible = EditableRows;
                SetAddRowStyle(addNewRow);
            }
        }

        private void contextMenuCell_Opening(object sender, CancelEventArgs e)
        {
            // Clear, the separator, cut and paste follow the clear rule; copy is always shown.
            bool isClearCellsAllowed = IsClearCellsAllowed;
            contextMenuItemCellClear.Visible = isClearCellsAllowed;
            contextMenuSeparatorClearCells.Visible = isClearCellsAllowed;
            contextMenuItemCellCut.Visible = isClearCellsAllowed;
            contextMenuItemCellPaste.Visible = isClearCellsAllowed;
        }


        /// <summary>
        /// Pastes content from string.
        /// String is split by newline and tab.
        /// </summary>
        private void PasteString(string data)
        {
            // Lines are split on Environment.NewLine with empty lines dropped. The anchor is the
            // lowest selected row and column, or (0,0) with no selection.
            string[] newlineSeparator = new string[] { Environment.NewLine };
            string[] strRows = data.Split(newlineSeparator, StringSplitOptions.RemoveEmptyEntries);
            if (strRows.Length == 0)
            {
                return;
            }

            int selectedRowIndex = 0;
            int selectedColIndex = 0;

            if (SelectedCells.Count > 0)
            {
                selectedRowIndex = SelectedCells.Cast<DataGridViewCell>().Min(a => a.RowIndex);
                selectedColIndex = SelectedCells.Cast<DataGridViewCell>().Min(a => a.ColumnIndex);
            }

            AddRowsToAccomodatePastedData(selectedRowIndex, strRows.Length);
            // The column count comes from the first line only; later lines with more tab fields
            // are cut off by PasteRow.
            AddColumnsToAccomodatePastedData(selectedColIndex, strRows[0].Split('\t').Length);
            PasteRowStrings(strRows, selectedRowIndex, selectedColIndex);
        }


        private void AddRowsToAccomodatePastedData(int initialRow, int numRows)
        {
            // Example: anchor row 2, 3 lines, and Rows.Count 4 (3 data rows plus placeholder) give
            // 2 + 3 + 1 - 4 = 2 new rows, so rows 2 to 4 exist for the data. A zero or negative
            // result adds nothing.
            int rowsToAdd = initialRow + numRows + 1 - Rows.Count;

            for (int i = 0; i < rowsToAdd; i++)
            {
                AddNewRow();
            }
        }

        private void AddColumnsToAccomodatePastedData(int initialCol, int numCols)
        {
            // Example: anchor column 1, 3 fields, and Columns.Count 3 give 1 + 3 + 1 - 3 = 2 new
            // columns, each with a unique name based on "NewColumn".
            int colsToAdd = initialCol + numCols + 1 - Columns.Count;

            for (int i = 0; i < colsToAdd; i++)
            {
                string newColName = TestSuiteUtil.MakeUniqueColumnHeaderName("NewColumn", Columns);
                AddNewColumn(newColName);
            }
        }

        private void PasteRowStrings(string[] rowStrings, int initialRow, int initialCol)
        {
            for (int i = 0; i < rowStrings.Length; i++)
            {
                // Each line is split on tabs and written one row below the previous one.
                string[] row = rowStrings[i].Split('\t');
                PasteRow(row, initialRow + i, initialCol);
            }
        }

        private void PasteRow(string[] row, int targetRow, int initialCol)
        {
            for (int i = 0; i < row.Length; i++)
            {
                int col = initialCol + i;

                // Writes only where col is at most ColumnCount - 1, the last column index. Rows
                // are not checked here; the rows added earlier guarantee them.
                if (ColumnCount - 1 >= col)
                {
                    this.Rows[targetRow].Cells[col].Value = row[i];
                    OnRxCellChanged(col, targetRow);
                }
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs first: it cancels the load and releases the placeholders and the header
            // editor. Then the component container disposes the context menus, and finally the
            // base grid is disposed.
            Cleanup(disposing);
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the column, row and cell context menus, the header edit popup and the spinning
        /// wheel, with texts and layout from resources. It wires the menus' Opening handlers, part
        /// of the Click handlers and ColumnAdded. The grid's own add and delete row features are
        /// turned off and rows default to 20 px.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RanorexDataGrid));
            this.contextMenuEditColumn = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemColumnRename = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemColumnSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemColumnRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemColumnInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemColumnSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemColumnCut = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemColumnCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemColumnPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripEditColumnTextBox = new ToolStripDropDownTextBox();
            this.contextMenuEditRow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemRowRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemRowInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemRowSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuCell = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuItemCellClear = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuSeparatorClearCells = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuItemCellCut = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCellCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuItemCellPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.spinningWheel = new Ranorex.Controls.Utils.SpinningWheelControl();
            this.contextMenuEditColumn.SuspendLayout();
            this.contextMenuEditRow.SuspendLayout();
            this.contextMenuCell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuEditColumn
            // 
            this.contextMenuEditColumn.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemColumnRename,
            this.contextMenuItemColumnSeparator,
            this.contextMenuItemColumnRemove,
            this.contextMenuItemColumnInsert,
            this.contextMenuItemColumnSeparator1,
            this.contextMenuItemColumnCut,
            this.contextMenuItemColumnCopy,
            this.contextMenuItemColumnPaste});
            this.contextMenuEditColumn.Name = "contextMenuEditColumn";
            resources.ApplyResources(this.contextMenuEditColumn, "contextMenuEditColumn");
            this.contextMenuEditColumn.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuEditColumn_Opening);
            // 
            // contextMenuItemColumnRename
            // 
            resources.ApplyResources(this.contextMenuItemColumnRename, "contextMenuItemColumnRename");
            this.contextMenuItemColumnRename.Name = "contextMenuItemColumnRename";
            this.contextMenuItemColumnRename.Click += new System.EventHandler(this.contextMenuItemColumnRename_Click);
            // 
            // contextMenuItemColumnSeparator
            // 
            this.contextMenuItemColumnSeparator.Name = "contextMenuItemColumnSeparator";
            resources.ApplyResources(this.contextMenuItemColumnSeparator, "contextMenuItemColumnSeparator");
            // 
            // contextMenuItemColumnRemove
            // 
            this.contextMenuItemColumnRemove.Image = Images.IconDelete16;
            this.contextMenuItemColumnRemove.Name = "contextMenuItemColumnRemove";
            resources.ApplyResources(this.contextMenuItemColumnRemove, "contextMenuItemColumnRemove");
            this.contextMenuItemColumnRemove.Click += new System.EventHandler(this.contextMenuItemColumnRemove_Click);
            // 
            // contextMenuItemColumnInsert
            // 
            this.contextMenuItemColumnInsert.Name = "contextMenuItemColumnInsert";
            resources.ApplyResources(this.contextMenuItemColumnInsert, "contextMenuItemColumnInsert");
            this.contextMenuItemColumnInsert.Click += new System.EventHandler(this.contextMenuItemColumnInsert_Click);
            // 
            // contextMenuItemColumnSeparator1
            // 
            this.contextMenuItemColumnSeparator1.Name = "contextMenuItemColumnSeparator1";
            resources.ApplyResources(this.contextMenuItemColumnSeparator1, "contextMenuItemColumnSeparator1");
            // 
            // contextMenuItemColumnCut
            // 
            this.contextMenuItemColumnCut.Name = "contextMenuItemColumnCut";
            resources.ApplyResources(this.contextMenuItemColumnCut, "contextMenuItemColumnCut");
            // 
            // contextMenuItemColumnCopy
            // 
            this.contextMenuItemColumnCopy.Name = "contextMenuItemColumnCopy";
            resources.ApplyResources(this.contextMenuItemColumnCopy, "contextMenuItemColumnCopy");
            // 
            // contextMenuItemColumnPaste
            // 
            this.contextMenuItemColumnPaste.Name = "contextMenuItemColumnPaste";
            resources.ApplyResources(this.contextMenuItemColumnPaste, "contextMenuItemColumnPaste");
            // 
            // toolStripEditColumnTextBox
            // 
            this.toolStripEditColumnTextBox.AutoClose = false;
            resources.ApplyResources(this.toolStripEditColumnTextBox, "toolStripEditColumnTextBox");
            this.toolStripEditColumnTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.toolStripEditColumnTextBox.DropShadowEnabled = false;
            this.toolStripEditColumnTextBox.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripEditColumnTextBox.Name = "toolStripEditTextBox";
            this.toolStripEditColumnTextBox.ShowItemToolTips = false;
            // 
            // contextMenuEditRow
            // 
            this.contextMenuEditRow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemRowRemove,
            this.contextMenuItemRowInsert,
            this.contextMenuItemRowSeparator1,
            this.contextMenuItemCut,
            this.contextMenuItemCopy,
            this.contextMenuItemPaste});
            this.contextMenuEditRow.Name = "contextMenuEditRow";
            resources.ApplyResources(this.contextMenuEditRow, "contextMenuEditRow");
            this.contextMenuEditRow.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuEditRow_Opening);
            // 
            // contextMenuItemRowRemove
            // 
            this.contextMenuItemRowRemove.Image = Images.IconDelete16;
            this.contextMenuItemRowRemove.Name = "contextMenuItemRowRemove";
            resources.ApplyResources(this.contextMenuItemRowRemove, "contextMenuItemRowRemove");
            this.contextMenuItemRowRemove.Click += new System.EventHandler(this.contextMenuItemRowRemove_Click);
            // 
            // contextMenuItemRowInsert
            // 
            this.contextMenuItemRowInsert.Name = "contextMenuItemRowInsert";
            resources.ApplyResources(this.contextMenuItemRowInsert, "contextMenuItemRowInsert");
            this.contextMenuItemRowInsert.Click += new System.EventHandler(this.contextMenuItemRowInsertAfter_Click);
            // 
            // contextMenuItemRowSeparator1
            // 
            this.contextMenuItemRowSeparator1.Name = "contextMenuItemRowSeparator1";
            resources.ApplyResources(this.contextMenuItemRowSeparator1, "contextMenuItemRowSeparator1");
            // 
            // contextMenuItemCut
            // 
            this.contextMenuItemCut.Name = "contextMenuItemCut";
            resources.ApplyResources(this.contextMenuItemCut, "contextMenuItemCut");
            this.contextMenuItemCut.Click += new System.EventHandler(this.contextMenuItemCut_Click);
            // 
            // contextMenuItemCopy
            // 
            this.contextMenuItemCopy.Name = "contextMenuItemCopy";
            resources.ApplyResources(this.contextMenuItemCopy, "contextMenuItemCopy");
            this.contextMenuItemCopy.Click += new System.EventHandler(this.contextMenuItemCopy_Click);
            // 
            // contextMenuItemPaste
            // 
            this.contextMenuItemPaste.Name = "contextMenuItemPaste";
            resources.ApplyResources(this.contextMenuItemPaste, "contextMenuItemPaste");
            this.contextMenuItemPaste.Click += new System.EventHandler(this.contextMenuItemPaste_Click);
            // 
            // contextMenuCell
            // 
            this.contextMenuCell.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemCellClear,
            this.contextMenuSeparatorClearCells,
            this.contextMenuItemCellCut,
            this.contextMenuItemCellCopy,
            this.contextMenuItemCellPaste});
            this.contextMenuCell.Name = "contextMenuCell";
            resources.ApplyResources(this.contextMenuCell, "contextMenuCell");
            this.contextMenuCell.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuCell_Opening);
            // 
            // contextMenuItemCellClear
            // 
            this.contextMenuItemCellClear.Name = "contextMenuItemCellClear";
            resources.ApplyResources(this.contextMenuItemCellClear, "contextMenuItemCellClear");
            // 
            // contextMenuSeparatorClearCells
            // 
            this.contextMenuSeparatorClearCells.Name = "contextMenuSeparatorClearCells";
            resources.ApplyResources(this.contextMenuSeparatorClearCells, "contextMenuSeparatorClearCells");
            // 
            // contextMenuItemCellCut
            // 
            this.contextMenuItemCellCut.Name = "contextMenuItemCellCut";
            resources.ApplyResources(this.contextMenuItemCellCut, "contextMenuItemCellCut");
            // 
            // contextMenuItemCellCopy
            // 
            this.contextMenuItemCellCopy.Name = "contextMenuItemCellCopy";
            resources.ApplyResources(this.contextMenuItemCellCopy, "contextMenuItemCellCopy");
            // 
            // contextMenuItemCellPaste
            // 
            this.contextMenuItemCellPaste.Name = "contextMenuItemCellPaste";
            resources.ApplyResources(this.contextMenuItemCellPaste, "contextMenuItemCellPaste");
            // 
            // spinningWheel
            // 
            resources.ApplyResources(this.spinningWheel, "spinningWheel");
            this.spinningWheel.BackColor = System.Drawing.Color.Transparent;
            this.spinningWheel.Name = "spinningWheel";
            // 
            // RanorexDataGrid
            // 
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this, "$this");
            this.RowTemplate.Height = 20;
            this.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.RanorexDataGrid_ColumnAdded);
            this.contextMenuEditColumn.ResumeLayout(false);
            this.contextMenuEditRow.ResumeLayout(false);
            this.contextMenuCell.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
