namespace Ranorex.Controls.Views.NewRecording
{
    partial class NewRecordingForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel contentPanel;
        private System.Windows.Forms.Button btnRec;
        private System.Windows.Forms.Label recordingTopLabel;
        private System.Windows.Forms.Button btnBack;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewRecordingForm));
            this.contentPanel = new System.Windows.Forms.Panel();
            this.btnRec = new System.Windows.Forms.Button();
            this.recordingTopLabel = new System.Windows.Forms.Label();
            this.btnBack = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.BackColor = System.Drawing.SystemColors.Window;
            this.contentPanel.Name = "contentPanel";
            // 
            // btnRec
            // 
            resources.ApplyResources(this.btnRec, "btnRec");
            this.btnRec.Image = Images.Record16;
            this.btnRec.Name = "btnRec";
            this.btnRec.UseVisualStyleBackColor = true;
            this.btnRec.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRec_MouseClick);
            // 
            // recordingTopLabel
            // 
            resources.ApplyResources(this.recordingTopLabel, "recordingTopLabel");
            this.recordingTopLabel.BackColor = System.Drawing.Color.Transparent;
            this.recordingTopLabel.ForeColor = System.Drawing.Color.White;
            this.recordingTopLabel.Name = "recordingTopLabel";
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnBack_MouseClick);
            // 
            // NewRecordingForm
            // 
            this.AcceptButton = this.btnRec;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = Images.TopBarBackground4000x40;
            this.Controls.Add(this.btnRec);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.recordingTopLabel);
            this.Controls.Add(this.contentPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewRecordingForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.NewRecordingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
