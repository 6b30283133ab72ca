namespace Ranorex.Tools
{
    partial class RecorderForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecorderForm));
            this.splitter = new System.Windows.Forms.SplitContainer();
            this.itemRecorder = new Ranorex.Controls.ItemRecorder();
            this.splitContainerRepositoryEditorPluginControls = new System.Windows.Forms.SplitContainer();
            this.repositoryEditor = new Ranorex.Controls.RepositoryEditor();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusImage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitter)).BeginInit();
            this.splitter.Panel1.SuspendLayout();
            this.splitter.Panel2.SuspendLayout();
            this.splitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerRepositoryEditorPluginControls)).BeginInit();
            this.splitContainerRepositoryEditorPluginControls.Panel1.SuspendLayout();
            this.splitContainerRepositoryEditorPluginControls.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            this.splitter.Name = "splitter";
            // 
            // splitter.Panel1
            // 
            this.splitter.Panel1.Controls.Add(this.itemRecorder);
            // 
            // splitter.Panel2
            // 
            this.splitter.Panel2.Controls.Add(this.splitContainerRepositoryEditorPluginControls);
            // 
            // itemRecorder
            // 
            this.itemRecorder.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.itemRecorder, "itemRecorder");
            this.itemRecorder.HostMode = Ranorex.Controls.HostMode.StandAlone;
            this.itemRecorder.IsReadOnly = false;
            this.itemRecorder.Name = "itemRecorder";
            this.itemRecorder.RecordReplayEnabled = true;
            this.itemRecorder.RepositoryEditor = null;
            this.itemRecorder.ShowConfig = true;
            this.itemRecorder.ShowNewOpenSave = true;
            this.itemRecorder.UseFileWatching = false;
            // 
            // splitContainerRepositoryEditorPluginControls
            // 
            resources.ApplyResources(this.splitContainerRepositoryEditorPluginControls, "splitContainerRepositoryEditorPluginControls");
            this.splitContainerRepositoryEditorPluginControls.Name = "splitContainerRepositoryEditorPluginControls";
            // 
            // splitContainerRepositoryEditorPluginControls.Panel1
            // 
            this.splitContainerRepositoryEditorPluginControls.Panel1.Controls.Add(this.repositoryEditor);
            // 
            // repositoryEditor
            // 
            this.repositoryEditor.BackColor = System.Drawing.SystemColors.Window;
            this.repositoryEditor.HostMode = Ranorex.Controls.HostMode.StandAlone;
            resources.ApplyResources(this.repositoryEditor, "repositoryEditor");
            this.repositoryEditor.InstantTrackingEnabled = false;
            this.repositoryEditor.IsDetailGridVisible = false;
            this.repositoryEditor.IsReadOnly = false;
            this.repositoryEditor.Name = "repositoryEditor";
            this.repositoryEditor.ShowAddItems = true;
            this.repositoryEditor.ShowLoad = false;
            this.repositoryEditor.ShowSave = true;
            this.repositoryEditor.ShowToolStripButtonTrack = true;
            this.repositoryEditor.UseLinkRepoExtern = false;
            // 
            // statusStrip
            // 
            this.statusStrip.BackColor = System.Drawing.SystemColors.Control;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusImage,
            this.toolStripStatusLabel});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.ShowItemToolTips = true;
            // 
            // toolStripStatusImage
            // 
            this.toolStripStatusImage.Image = global::Ranorex.Tools.Properties.Resources.ranorexlogo;
            this.toolStripStatusImage.Margin = new System.Windows.Forms.Padding(0, 3, 4, 2);
            this.toolStripStatusImage.Name = "toolStripStatusImage";
            resources.ApplyResources(this.toolStripStatusImage, "toolStripStatusImage");
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            this.toolStripStatusLabel.Spring = true;
            this.toolStripStatusLabel.Click += new System.EventHandler(this.toolStripStatusLabel_Click);
            // 
            // RecorderForm
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.statusStrip);
            this.KeyPreview = true;
            this.Name = "RecorderForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RecorderForm_FormClosing);
            this.Load += new System.EventHandler(this.RecorderForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.RecorderForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.RecorderForm_DragEnter);
            this.splitter.Panel1.ResumeLayout(false);
            this.splitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitter)).EndInit();
            this.splitter.ResumeLayout(false);
            this.splitContainerRepositoryEditorPluginControls.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerRepositoryEditorPluginControls)).EndInit();
            this.splitContainerRepositoryEditorPluginControls.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitter;
        private Ranorex.Controls.ItemRecorder itemRecorder;
        private Ranorex.Controls.RepositoryEditor repositoryEditor;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusImage;
        private System.Windows.Forms.SplitContainer splitContainerRepositoryEditorPluginControls;
    }
}
