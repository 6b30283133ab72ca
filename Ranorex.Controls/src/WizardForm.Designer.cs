namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    partial class WizardForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelPage;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Button buttonFinish;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.LinkLabel linkLabelShowCommandLine;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( WizardForm ) );
            this.panelPage = new System.Windows.Forms.Panel();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.linkLabelShowCommandLine = new System.Windows.Forms.LinkLabel();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPage
            // 
            resources.ApplyResources( this.panelPage, "panelPage" );
            this.panelPage.Name = "panelPage";
            // 
            // buttonNext
            // 
            resources.ApplyResources( this.buttonNext, "buttonNext" );
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler( this.buttonNext_Click );
            // 
            // buttonPrev
            // 
            resources.ApplyResources( this.buttonPrev, "buttonPrev" );
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler( this.buttonPrev_Click );
            // 
            // buttonFinish
            // 
            resources.ApplyResources( this.buttonFinish, "buttonFinish" );
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.UseVisualStyleBackColor = true;
            this.buttonFinish.Click += new System.EventHandler( this.buttonFinish_Click );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler( this.buttonCancel_Click );
            // 
            // pictureBox
            // 
            resources.ApplyResources( this.pictureBox, "pictureBox" );
            this.pictureBox.BackColor = System.Drawing.Color.White;
            this.pictureBox.BackgroundImage = ( (System.Drawing.Image)( Images.InstrumentationWizard_RxLogo159x420 ) );
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // panelButtons
            // 
            resources.ApplyResources( this.panelButtons, "panelButtons" );
            this.panelButtons.BackColor = System.Drawing.SystemColors.Control;
            this.panelButtons.Controls.Add( this.linkLabelShowCommandLine );
            this.panelButtons.Controls.Add( this.buttonPrev );
            this.panelButtons.Controls.Add( this.buttonNext );
            this.panelButtons.Controls.Add( this.buttonCancel );
            this.panelButtons.Controls.Add( this.buttonFinish );
            this.panelButtons.Name = "panelButtons";
            // 
            // linkLabelShowCommandLine
            // 
            this.linkLabelShowCommandLine.ActiveLinkColor = System.Drawing.Color.FromArgb( 43, 108, 177 );
            resources.ApplyResources( this.linkLabelShowCommandLine, "linkLabelShowCommandLine" );
            this.linkLabelShowCommandLine.LinkColor = System.Drawing.Color.FromArgb( 63, 169, 245 );
            this.linkLabelShowCommandLine.Name = "linkLabelShowCommandLine";
            this.linkLabelShowCommandLine.TabStop = true;
            this.linkLabelShowCommandLine.VisitedLinkColor = System.Drawing.Color.FromArgb( 63, 169, 245 );
            this.linkLabelShowCommandLine.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelShowCommandLine_LinkClicked );
            // 
            // WizardForm
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add( this.panelButtons );
            this.Controls.Add( this.pictureBox );
            this.Controls.Add( this.panelPage );
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.WizardForm_HelpRequested );
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).EndInit();
            this.panelButtons.ResumeLayout( false );
            this.panelButtons.PerformLayout();
            this.ResumeLayout( false );
        }
    }
}
