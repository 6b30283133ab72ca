namespace Ranorex.Controls
{
    partial class ChromiumResultPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChromiumResultPage));
            this.panelSuccess = new System.Windows.Forms.Panel();
            this.labelRestart = new System.Windows.Forms.Label();
            this.pictureBoxRestart = new System.Windows.Forms.PictureBox();
            this.labelSuccess = new System.Windows.Forms.Label();
            this.labelResultSuccess = new System.Windows.Forms.Label();
            this.panelError = new System.Windows.Forms.Panel();
            this.labelError = new System.Windows.Forms.Label();
            this.labelResultError = new System.Windows.Forms.Label();
            this.panelSuccess.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRestart)).BeginInit();
            this.panelError.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSuccess
            // 
            this.panelSuccess.Controls.Add(this.labelRestart);
            this.panelSuccess.Controls.Add(this.pictureBoxRestart);
            this.panelSuccess.Controls.Add(this.labelSuccess);
            this.panelSuccess.Controls.Add(this.labelResultSuccess);
            resources.ApplyResources(this.panelSuccess, "panelSuccess");
            this.panelSuccess.Name = "panelSuccess";
            // 
            // labelRestart
            // 
            resources.ApplyResources(this.labelRestart, "labelRestart");
            this.labelRestart.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelRestart.Name = "labelRestart";
            // 
            // pictureBoxRestart
            // 
            this.pictureBoxRestart.Image = Images.InstrumentationWizard_Restart48;
            resources.ApplyResources(this.pictureBoxRestart, "pictureBoxRestart");
            this.pictureBoxRestart.Name = "pictureBoxRestart";
            this.pictureBoxRestart.TabStop = false;
            // 
            // labelSuccess
            // 
            resources.ApplyResources(this.labelSuccess, "labelSuccess");
            this.labelSuccess.ForeColor = System.Drawing.Color.FromArgb(66, 175, 111);
            this.labelSuccess.Image = Images.Recorder_StatusOK16;
            this.labelSuccess.Name = "labelSuccess";
            // 
            // labelResultSuccess
            // 
            resources.ApplyResources(this.labelResultSuccess, "labelResultSuccess");
            this.labelResultSuccess.Name = "labelResultSuccess";
            // 
            // panelError
            // 
            this.panelError.Controls.Add(this.labelError);
            this.panelError.Controls.Add(this.labelResultError);
            resources.ApplyResources(this.panelError, "panelError");
            this.panelError.Name = "panelError";
            // 
            // labelError
            // 
            resources.ApplyResources(this.labelError, "labelError");
            this.labelError.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.labelError.Image = Images.Recorder_StatusError16;
            this.labelError.Name = "labelError";
            // 
            // labelResultError
            // 
            resources.ApplyResources(this.labelResultError, "labelResultError");
            this.labelResultError.Name = "labelResultError";
            // 
            // ChromiumResultPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelSuccess);
            this.Controls.Add(this.panelError);
            this.Name = "ChromiumResultPage";
            this.Load += new System.EventHandler(this.ChromeResultPage_Load);
            this.panelSuccess.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRestart)).EndInit();
            this.panelError.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panelSuccess;
        private System.Windows.Forms.Label labelRestart;
        private System.Windows.Forms.PictureBox pictureBoxRestart;
        private System.Windows.Forms.Label labelSuccess;
        private System.Windows.Forms.Label labelResultSuccess;
        private System.Windows.Forms.Panel panelError;
        private System.Windows.Forms.Label labelError;
        private System.Windows.Forms.Label labelResultError;
    }
}
