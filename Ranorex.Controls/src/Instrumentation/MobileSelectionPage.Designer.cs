namespace Ranorex.Controls.Instrumentation
{
    partial class MobileSelectionPage
    {
        /// <summary>
        /// Braucht man den Designer, muss unbedingt Dispose(true) aufgerufen werden.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MobileSelectionPage));
            this.radioButtonIos = new System.Windows.Forms.RadioButton();
            this.radioButtonAndroid = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();

            this.SuspendLayout();
            // 
            // radioButtonIos
            // 
            resources.ApplyResources(this.radioButtonIos, "radioButtonIos");
            this.radioButtonIos.Name = "radioButtonIos";
            this.radioButtonIos.TabStop = true;
            this.radioButtonIos.UseVisualStyleBackColor = true;
            this.radioButtonIos.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // radioButtonAndroid
            // 
            resources.ApplyResources(this.radioButtonAndroid, "radioButtonAndroid");
            this.radioButtonAndroid.Name = "radioButtonAndroid";
            this.radioButtonAndroid.TabStop = true;
            this.radioButtonAndroid.UseVisualStyleBackColor = true;
            this.radioButtonAndroid.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // MobileSelectionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.radioButtonIos);
            this.Controls.Add(this.radioButtonAndroid);
            this.Controls.Add(this.label1);

            this.Name = "MobileSelectionPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.RadioButton radioButtonIos;
        private System.Windows.Forms.RadioButton radioButtonAndroid;
        
        private System.Windows.Forms.Label label1;
    }
}
