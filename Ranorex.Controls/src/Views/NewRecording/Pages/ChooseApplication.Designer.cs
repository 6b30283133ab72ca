namespace Ranorex.Controls.Views.NewRecording.Pages
{
    partial class ChooseApplication
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ChooseApplicationDesignAble appControl;
        private System.Windows.Forms.Label lApp;
        private System.Windows.Forms.TextBox tbArguments;
        private System.Windows.Forms.Label lArgs;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseApplication));
            this.lApp = new System.Windows.Forms.Label();
            this.tbArguments = new System.Windows.Forms.TextBox();
            this.lArgs = new System.Windows.Forms.Label();
            this.appControl = new ChooseApplicationDesignAble();
            this.SuspendLayout();
            // 
            // lApp
            // 
            resources.ApplyResources(this.lApp, "lApp");
            this.lApp.Name = "lApp";
            // 
            // tbArguments
            // 
            resources.ApplyResources(this.tbArguments, "tbArguments");
            this.tbArguments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbArguments.Name = "tbArguments";
            this.tbArguments.TextChanged += new System.EventHandler(this.tbArguments_TextChanged);
            // 
            // lArgs
            // 
            resources.ApplyResources(this.lArgs, "lArgs");
            this.lArgs.Name = "lArgs";
            // 
            // appControl
            // 
            this.appControl.AddEnabled = true;
            resources.ApplyResources(this.appControl, "appControl");
            this.appControl.HintText = "Click \"Add app...\" to add your first application.";
            this.appControl.ItemDisplaySize = new System.Drawing.Size(100, 65);
            this.appControl.Name = "appControl";
            // 
            // ChooseApplication
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lArgs);
            this.Controls.Add(this.tbArguments);
            this.Controls.Add(this.lApp);
            this.Controls.Add(this.appControl);
            this.Name = "ChooseApplication";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
