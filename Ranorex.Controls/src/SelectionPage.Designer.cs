namespace Ranorex.Controls
{
    partial class SelectionPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButtonFlex;
        private System.Windows.Forms.RadioButton radioButtonFirefox;
        private System.Windows.Forms.RadioButton radioButtonChrome;
        private System.Windows.Forms.RadioButton radioButtonAndroid;
        private System.Windows.Forms.RadioButton radioButtonIos;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton radioButtonChromium;
        private System.Windows.Forms.RadioButton radioButtonEdgeChromium;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SelectionPage ) );
            this.radioButtonChromium = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonIos = new System.Windows.Forms.RadioButton();
            this.radioButtonChrome = new System.Windows.Forms.RadioButton();
            this.radioButtonAndroid = new System.Windows.Forms.RadioButton();
            this.radioButtonFirefox = new System.Windows.Forms.RadioButton();
            this.radioButtonFlex = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonEdgeChromium = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioButtonChromium
            // 
            resources.ApplyResources( this.radioButtonChromium, "radioButtonChromium" );
            this.radioButtonChromium.Name = "radioButtonChromium";
            this.radioButtonChromium.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources( this.label3, "label3" );
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources( this.label2, "label2" );
            this.label2.Name = "label2";
            // 
            // radioButtonIos
            // 
            resources.ApplyResources( this.radioButtonIos, "radioButtonIos" );
            this.radioButtonIos.Name = "radioButtonIos";
            this.radioButtonIos.UseVisualStyleBackColor = true;
            this.radioButtonIos.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // radioButtonChrome
            // 
            resources.ApplyResources( this.radioButtonChrome, "radioButtonChrome" );
            this.radioButtonChrome.Name = "radioButtonChrome";
            this.radioButtonChrome.UseVisualStyleBackColor = true;
            this.radioButtonChrome.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // radioButtonAndroid
            // 
            resources.ApplyResources( this.radioButtonAndroid, "radioButtonAndroid" );
            this.radioButtonAndroid.Name = "radioButtonAndroid";
            this.radioButtonAndroid.UseVisualStyleBackColor = true;
            this.radioButtonAndroid.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // radioButtonFirefox
            // 
            resources.ApplyResources( this.radioButtonFirefox, "radioButtonFirefox" );
            this.radioButtonFirefox.Name = "radioButtonFirefox";
            this.radioButtonFirefox.UseVisualStyleBackColor = true;
            this.radioButtonFirefox.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // radioButtonFlex
            // 
            resources.ApplyResources( this.radioButtonFlex, "radioButtonFlex" );
            this.radioButtonFlex.Checked = true;
            this.radioButtonFlex.Name = "radioButtonFlex";
            this.radioButtonFlex.TabStop = true;
            this.radioButtonFlex.UseVisualStyleBackColor = true;
            this.radioButtonFlex.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // label1
            // 
            resources.ApplyResources( this.label1, "label1" );
            this.label1.Name = "label1";
            // 
            // radioButtonEdgeChromium
            // 
            resources.ApplyResources( this.radioButtonEdgeChromium, "radioButtonEdgeChromium" );
            this.radioButtonEdgeChromium.Name = "radioButtonEdgeChromium";
            this.radioButtonEdgeChromium.UseVisualStyleBackColor = true;
            // 
            // SelectionPage
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add( this.radioButtonEdgeChromium );
            this.Controls.Add( this.radioButtonChromium );
            this.Controls.Add( this.label3 );
            this.Controls.Add( this.label2 );
            this.Controls.Add( this.radioButtonIos );
            this.Controls.Add( this.radioButtonChrome );
            this.Controls.Add( this.radioButtonAndroid );
            this.Controls.Add( this.radioButtonFirefox );
            this.Controls.Add( this.radioButtonFlex );
            this.Controls.Add( this.label1 );
            this.Name = "SelectionPage";
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
