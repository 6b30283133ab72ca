namespace Ranorex.Controls.Instrumentation
{
    partial class IosResultPage
    {
        /// <summary>
        /// Braucht man den Designer, muss unbedingt Dispose(true) aufgerufen werden.
        /// </summary>
        /// <param name="disposing">Alle verwendeten Ressourcen freigeben, wenn false - nur nicht inzwischen vom Garbage Collector freigegebene Ressourcen</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IosResultPage));
            this.linkLabelOpenInstrumentationLocation = new System.Windows.Forms.LinkLabel();
            this.btnErrorDetails = new System.Windows.Forms.Button();
            this.labelDeployOperation = new System.Windows.Forms.Label();
            this.progressBarDeployProgress = new System.Windows.Forms.ProgressBar();
            this.lErrorHeader = new System.Windows.Forms.Label();
            this.lSuccessHeader = new System.Windows.Forms.Label();
            this.labelInstallSucessfull = new System.Windows.Forms.Label();
            this.labelCompactErrorMessage = new System.Windows.Forms.Label();
            this.lWarnings = new System.Windows.Forms.Label();
            this.lWarningHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // linkLabelOpenInstrumentationLocation
            // 
            this.linkLabelOpenInstrumentationLocation.ActiveLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.linkLabelOpenInstrumentationLocation, "linkLabelOpenInstrumentationLocation");
            this.linkLabelOpenInstrumentationLocation.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelOpenInstrumentationLocation.LinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
            this.linkLabelOpenInstrumentationLocation.Name = "linkLabelOpenInstrumentationLocation";
            this.linkLabelOpenInstrumentationLocation.TabStop = true;
            this.linkLabelOpenInstrumentationLocation.VisitedLinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
            this.linkLabelOpenInstrumentationLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOpenInstrumentationLocation_LinkClicked);
            // 
            // btnErrorDetails
            // 
            resources.ApplyResources(this.btnErrorDetails, "btnErrorDetails");
            this.btnErrorDetails.Name = "btnErrorDetails";
            this.btnErrorDetails.UseVisualStyleBackColor = true;
            this.btnErrorDetails.Click += new System.EventHandler(this.btnErrorDetails_Click);
            // 
            // labelDeployOperation
            // 
            resources.ApplyResources(this.labelDeployOperation, "labelDeployOperation");
            this.labelDeployOperation.Name = "labelDeployOperation";
            // 
            // progressBarDeployProgress
            // 
            resources.ApplyResources(this.progressBarDeployProgress, "progressBarDeployProgress");
            this.progressBarDeployProgress.Name = "progressBarDeployProgress";
            // 
            // lErrorHeader
            // 
            resources.ApplyResources(this.lErrorHeader, "lErrorHeader");
            this.lErrorHeader.ForeColor = System.Drawing.Color.FromArgb(225, 0, 0);
            this.lErrorHeader.Image = global::Ranorex.Controls.Images.Recorder_StatusError16;
            this.lErrorHeader.Name = "lErrorHeader";
            // 
            // lSuccessHeader
            // 
            resources.ApplyResources(this.lSuccessHeader, "lSuccessHeader");
            this.lSuccessHeader.ForeColor = System.Drawing.Color.LimeGreen;
            this.lSuccessHeader.Image = global::Ranorex.Controls.Images.Recorder_StatusOK16;
            this.lSuccessHeader.Name = "lSuccessHeader";
            // 
            // labelInstallSucessfull
            // 
            resources.ApplyResources(this.labelInstallSucessfull, "labelInstallSucessfull");
            this.labelInstallSucessfull.Name = "labelInstallSucessfull";
            // 
            // labelCompactErrorMessage
            // 
            resources.ApplyResources(this.labelCompactErrorMessage, "labelCompactErrorMessage");
            this.labelCompactErrorMessage.Name = "labelCompactErrorMessage";
            // 
            // lWarnings
            // 
            resources.ApplyResources(this.lWarnings, "lWarnings");
            this.lWarnings.Name = "lWarnings";
            // 
            // lWarningHeader
            // 
            resources.ApplyResources(this.lWarningHeader, "lWarningHeader");
            this.lWarningHeader.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lWarningHeader.Image = global::Ranorex.Controls.Images.Recorder_StatusWarning16;
            this.lWarningHeader.Name = "lWarningHeader";
            // 
            // IosResultPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lWarningHeader);
            this.Controls.Add(this.lWarnings);
            this.Controls.Add(this.linkLabelOpenInstrumentationLocation);
            this.Controls.Add(this.btnErrorDetails);
            this.Controls.Add(this.labelDeployOperation);
            this.Controls.Add(this.progressBarDeployProgress);
            this.Controls.Add(this.lErrorHeader);
            this.Controls.Add(this.lSuccessHeader);
            this.Controls.Add(this.labelInstallSucessfull);
            this.Controls.Add(this.labelCompactErrorMessage);
            this.Name = "IosResultPage";
            this.Load += new System.EventHandler(this.IosDeployResultPage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lErrorHeader;
        private System.Windows.Forms.Label lSuccessHeader;
        private System.Windows.Forms.ProgressBar progressBarDeployProgress;
        private System.Windows.Forms.Label labelDeployOperation;
        private System.Windows.Forms.Label labelInstallSucessfull;
        private System.Windows.Forms.Button btnErrorDetails;
        private System.Windows.Forms.Label labelCompactErrorMessage;
        private System.Windows.Forms.LinkLabel linkLabelOpenInstrumentationLocation;
        private System.Windows.Forms.Label lWarnings;
        private System.Windows.Forms.Label lWarningHeader;
    }
}
