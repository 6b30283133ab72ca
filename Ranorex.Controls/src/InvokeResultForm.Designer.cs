namespace Ranorex.Controls
{
    partial class InvokeResultForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonCopyClipboard;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TextBox textBoxResult;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( InvokeResultForm ) );
            this.buttonCopyClipboard = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.textBoxResult = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonCopyClipboard
            // 
            resources.ApplyResources( this.buttonCopyClipboard, "buttonCopyClipboard" );
            this.buttonCopyClipboard.Name = "buttonCopyClipboard";
            this.buttonCopyClipboard.UseVisualStyleBackColor = true;
            this.buttonCopyClipboard.Click += new System.EventHandler( this.buttonCopyClipboard_Click );
            // 
            // buttonClose
            // 
            resources.ApplyResources( this.buttonClose, "buttonClose" );
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler( this.buttonClose_Click );
            // 
            // textBoxResult
            // 
            resources.ApplyResources( this.textBoxResult, "textBoxResult" );
            this.textBoxResult.Name = "textBoxResult";
            // 
            // InvokeResultForm
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.textBoxResult );
            this.Controls.Add( this.buttonClose );
            this.Controls.Add( this.buttonCopyClipboard );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvokeResultForm";
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
