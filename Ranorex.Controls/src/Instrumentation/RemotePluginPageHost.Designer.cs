namespace Ranorex.Controls.Instrumentation
{
    partial class RemotePluginPageHost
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // controlHost
            // 
            this.controlHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlHost.Location = new System.Drawing.Point(0, 0);
            this.controlHost.Name = "controlHost";
            this.controlHost.Size = new System.Drawing.Size(335, 300);
            this.controlHost.TabIndex = 0;
            this.controlHost.Child = null;
            // 
            // RemotePluginPageHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.controlHost);
            this.Name = "RemotePluginPageHost";
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Integration.ElementHost controlHost;
    }
}
