namespace Ranorex.Controls
{
    public class TextBoxExt : System.Windows.Forms.Control
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox textBox;

        private System.Windows.Forms.Button buttonExt;

        /// <summary>
        /// Creates a new instance of the <see cref="T:Ranorex.Controls.TextBoxExt"/> class.
        /// </summary>
        public TextBoxExt()
            : base()
        {
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Reinitialize extension button font, since ComponentModel overwrites it with base font
            this.buttonExt.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8);
		}

        /// <summary>
        /// Gets a value indicating whether the control has input focus.
        /// </summary>
        public override bool Focused
        {
            get { return base.Focused || this.textBox.Focused || this.buttonExt.Focused; }
        }

        /// <summary>
        /// Gets a reference to the extension button control.
        /// </summary>
        public System.Windows.Forms.Button ExtensionButton
        {
            get { return this.buttonExt; }
        }

        /// <summary>
        /// Gets a reference to the text box control.
        /// </summary>
        public System.Windows.Forms.TextBox TextBox
        {
            get { return this.textBox; }
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxExt));
            this.textBox = new System.Windows.Forms.TextBox();
            this.buttonExt = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";
            // 
            // buttonExt
            // 
            resources.ApplyResources(this.buttonExt, "buttonExt");
            this.buttonExt.Name = "buttonExt";
            this.buttonExt.UseVisualStyleBackColor = true;
            // 
            // TextBoxExt
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.buttonExt);
            this.Controls.Add(this.textBox);
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
