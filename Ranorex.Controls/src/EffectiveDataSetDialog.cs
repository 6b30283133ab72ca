/*
 * Dialog that previews the effective data set of a DataContext: the rows produced by stepping
 * through the context, with one column per available data info. RefreshEffectiveDataSet copies
 * those rows into an in-memory connector behind a DataCache. ShowDataGrid binds that cache to the
 * grid asynchronously, or defers the binding to OnShown if the grid has no window handle yet.
 * Export writes the same rows to a CSV file the user picks. The dialog size and window state are
 * kept in the user configuration; the constructor and Load restore them, and closing saves them.
 */
namespace Ranorex.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using JetBrains.Annotations;
    using Ranorex.Controls.Properties;
    using Ranorex.Controls.Utils;
    using Ranorex.Controls.WinFormsTheme;
    using Ranorex.Core;
    using Ranorex.Core.Data;
    using Ranorex.Libs;

    public class EffectiveDataSetDialog : Form
    {
        /// <summary>
        /// Supplies the rows; refresh and export both reset it and step through it, so this dialog
        /// changes its position.
        /// </summary>
        readonly DataContext dataContext;
        /// <summary>
        /// Cache built by the last successful refresh; it stays null until then and is kept when a
        /// later refresh fails.
        /// </summary>
        DataCache internalDataCache;
        /// <summary>
        /// Set by ShowDataGrid when it runs before the grid has a handle; OnShown then does the
        /// binding.
        /// </summary>
        bool pendingDataGridBinding;

        #region designer variables
        private System.ComponentModel.IContainer components;
        private RanorexDataGrid ranorexDataGridPreview;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonOk;
        #endregion

        /// <summary>
        /// The saved size is applied only when one was stored (not Size.Empty) and it differs from
        /// the designer size.
        /// </summary>
        public EffectiveDataSetDialog([NotNull] DataContext dataContext)
        {
            InitializeComponent();

            var eds = Ranorex.Core.Configuration.Current.EffectiveDataSetDialog;
            var size = eds.DialogSize;
            if (size != Size.Empty && size != Size)
            {
                Size = size;
            }
            this.dataContext = dataContext;
            WinFormsThemeManager.Apply(this);
        }

        /// <summary>
        /// Callers may invoke this before or after the form is shown. BeginDataBindingUpdate is
        /// paired with EndDataBindingUpdate in finally, so the grid leaves update mode even when a
        /// step throws. If the first refresh failed, the cache is still null and nothing is bound.
        /// </summary>
        public void ShowDataGrid()
        {
            try
            {
                ranorexDataGridPreview.BeginDataBindingUpdate();
                RefreshEffectiveDataSet();
                if (internalDataCache != null)
                {
                    if (ranorexDataGridPreview.IsHandleCreated)
                    {
                        // the form has already been shown
                        ranorexDataGridPreview.BindAsynch(internalDataCache);
                    }
                    else
                    {
                        // bind the grid when the form has been shown
                        pendingDataGridBinding = true;
                    }
                }
            }
            finally
            {
                ranorexDataGridPreview.EndDataBindingUpdate();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The flag is cleared before binding, so the deferred binding happens only once.
            if (pendingDataGridBinding)
            {
                pendingDataGridBinding = false;
                ranorexDataGridPreview.BindAsynch(internalDataCache);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // When maximized or minimized, Size is not the normal size, so RestoreBounds gives the
            // size to reopen with.
            var size = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
            // User settings are written only when the size actually changed.
            if (Ranorex.Core.Configuration.Current.EffectiveDataSetDialog.DialogSize != size)
            {
                Ranorex.Core.Configuration.Current.EffectiveDataSetDialog.DialogSize = size;
                Ranorex.Core.Configuration.Current.TrySaveToUserSettings();
            }
            // Minimized is stored as Normal so that Load never reopens the dialog minimized;
            // Maximized is kept.
            Ranorex.Core.Configuration.Current.EffectiveDataSetDialog.DialogState = WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState;
        }

        /// <summary>
        /// Any failure, including during reload or iteration, is shown in a message box titled with
        /// the form's name and leaves internalDataCache as it was.
        /// </summary>
        void RefreshEffectiveDataSet()
        {
            try
            {
                using (IBackgroundProgressDialog progressDlg = ProgressDialogFactory.GetBackgroundThreadProgressDialog("Effective Data", false, true, 2000))
                {
                    progressDlg.ProgressTask.Text = "Calculating Data Set...";
                    var tempConnector = new SimpleDataConnector("preview");
                    // Reloads only when the source has already been loaded.
                    if (dataContext.Source != null && dataContext.Source.Loaded)
                        dataContext.ReloadData();
                    var tempColumnCollection = new ColumnCollection();
                    foreach (var i in TestSuiteUtil.GetAvailableDataInfos(dataContext))
                    {
                        var column = new Column(i.FullName);
                        tempColumnCollection.Add(column);
                    }
                    // Columns are frozen before the row collection is created over them, so the
                    // rows are built against this fixed column set.
                    tempColumnCollection.MakeReadOnly();
                    var tempRowCollection = new RowCollection(tempColumnCollection);
                    // Resets to the start so the loop walks every row of the context from the
                    // first, even if it was iterated before.
                    dataContext.Reset(true);
                    while (dataContext.Next(true))
                    {
                        //prevent corruption because at this point not all rows are defined
                        tempRowCollection.Add(dataContext.EffectiveRow);
                    }
                    tempConnector.StoreData(tempColumnCollection, tempRowCollection);
                    // Assigned only once all rows are collected, so a failure partway through
                    // keeps the previous cache.
                    internalDataCache = new DataCache(tempConnector);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error on refresh effective data set: " + exc.GetExceptionFullMessage(), Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Recomputes and rebinds; errors escaping ShowDataGrid are shown in a message instead of
        /// propagating out of the click handler.
        /// </summary>
        void buttonRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                ShowDataGrid();
            }
            catch (Exception exc)
            {
                TestSuiteUtil.ShowErrorMessage(exc);
            }
        }

        /// <summary>
        /// Builds the rows the same way as RefreshEffectiveDataSet but without reloading the
        /// source, and writes them straight to the chosen file instead of to the grid.
        /// </summary>
        void buttonExport_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            using (saveFileDialog)
            {
                saveFileDialog.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // The file name without its extension names the connector, so data.csv
                        // gives data.
                        var name = System.IO.Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                        var columns = new ColumnCollection();
                        foreach (var i in TestSuiteUtil.GetAvailableDataInfos(dataContext))
                        {
                            var column = new Column(i.FullName);
                            columns.Add(column);
                        }
                        columns.MakeReadOnly();
                        var rows = new RowCollection(columns);
                        dataContext.Reset(true);
                        while (dataContext.Next(true))
                        {
                            rows.Add(dataContext.EffectiveRow);
                        }
                        var csvWriterConnector = new CsvDataConnector(name, saveFileDialog.FileName, true);
                        csvWriterConnector.StoreData(columns, rows, saveFileDialog.FileName);
                    }
                    catch (Exception exc)
                    {
                        TestSuiteUtil.ShowErrorMessage(exc);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the saved window state; OnFormClosing never stores Minimized.
        /// </summary>
        void EffectiveDataSetDialog_Load(object sender, EventArgs e)
        {
            WindowState = Ranorex.Core.Configuration.Current.EffectiveDataSetDialog.DialogState;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectiveDataSetDialog));
            buttonRefresh = new System.Windows.Forms.Button();
            buttonExport = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            ranorexDataGridPreview = new RanorexDataGrid();
            ((System.ComponentModel.ISupportInitialize)ranorexDataGridPreview).BeginInit();
            SuspendLayout();
            // 
            // buttonRefresh
            // 
            resources.ApplyResources(buttonRefresh, "buttonRefresh");
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new System.EventHandler(buttonRefresh_Click);
            // 
            // buttonExport
            // 
            resources.ApplyResources(buttonExport, "buttonExport");
            buttonExport.Name = "buttonExport";
            buttonExport.UseVisualStyleBackColor = true;
            buttonExport.Click += new System.EventHandler(buttonExport_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new System.EventHandler(buttonOk_Click);
            // 
            // ranorexDataGridPreview
            // 
            ranorexDataGridPreview.AllowUserToAddRows = false;
            ranorexDataGridPreview.AllowUserToDeleteRows = false;
            ranorexDataGridPreview.AllowUserToResizeRows = false;
            resources.ApplyResources(ranorexDataGridPreview, "ranorexDataGridPreview");
            ranorexDataGridPreview.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            ranorexDataGridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ranorexDataGridPreview.EnableHeadersVisualStyles = false;
            ranorexDataGridPreview.FillingTableDetailMessage = "Data Table is being filled with content from data source...";
            ranorexDataGridPreview.Name = "ranorexDataGridPreview";
            ranorexDataGridPreview.ReadOnly = true;
            ranorexDataGridPreview.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            ranorexDataGridPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // EffectiveDataSetDialog
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonOk;
            Controls.Add(buttonOk);
            Controls.Add(buttonExport);
            Controls.Add(buttonRefresh);
            Controls.Add(ranorexDataGridPreview);
            MinimizeBox = false;
            Name = "EffectiveDataSetDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new System.EventHandler(EffectiveDataSetDialog_Load);
            ((System.ComponentModel.ISupportInitialize)ranorexDataGridPreview).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
