namespace Ranorex.Controls {
    public partial class StandalonePluginControlHost {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ranorex.Controls.StandalonePluginControlHost));
            this.panelHostContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelHostContainer
            // 
            resources.ApplyResources(this.panelHostContainer, "panelHostContainer");
            this.panelHostContainer.Name = "panelHostContainer";
            // 
            // StandalonePluginControlHost
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelHostContainer);
            this.Name = "StandalonePluginControlHost";
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel panelHostContainer;
    }
}
