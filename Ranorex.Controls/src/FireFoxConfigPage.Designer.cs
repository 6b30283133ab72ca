namespace Ranorex.Controls
{
    partial class FirefoxConfigPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirefoxConfigPage));
            this.rbUninstall = new System.Windows.Forms.RadioButton();
            this.rbInstall = new System.Windows.Forms.RadioButton();
            this.browserCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rbUninstall
            // 
            resources.ApplyResources(this.rbUninstall, "rbUninstall");
            this.rbUninstall.Name = "rbUninstall";
            this.rbUninstall.UseVisualStyleBackColor = true;
            // 
            // rbInstall
            // 
            resources.ApplyResources(this.rbInstall, "rbInstall");
            this.rbInstall.Checked = true;
            this.rbInstall.Name = "rbInstall";
            this.rbInstall.TabStop = true;
            this.rbInstall.UseVisualStyleBackColor = true;
            // 
            // browserCaption
            // 
            resources.ApplyResources(this.browserCaption, "browserCaption");
            this.browserCaption.Name = "browserCaption";
            // 
            // FirefoxConfigPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.browserCaption);
            this.Controls.Add(this.rbUninstall);
            this.Controls.Add(this.rbInstall);
            this.Name = "FirefoxConfigPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton rbUninstall;
        private System.Windows.Forms.RadioButton rbInstall;
        private System.Windows.Forms.Label browserCaption;
    }
}
