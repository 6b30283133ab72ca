namespace Ranorex.Controls
{
	partial class ComboBoxExt
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button buttonExt;
		private VarComboBox comboBox;

		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComboBoxExt));
			this.buttonExt = new System.Windows.Forms.Button();
			this.comboBox = new VarComboBox(this.varStore);
			this.SuspendLayout();
			// 
			// buttonExt
			// 
			resources.ApplyResources(this.buttonExt, "buttonExt");
			this.buttonExt.Name = "buttonExt";
			this.buttonExt.UseVisualStyleBackColor = true;
			this.buttonExt.Click += new System.EventHandler(this.buttonExt_Click);
			// 
			// comboBox
			// 
			resources.ApplyResources(this.comboBox, "comboBox");
			this.comboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBox.FormattingEnabled = true;
			this.comboBox.Name = "comboBox";
			// 
			// ComboBoxExt
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.comboBox);
			this.Controls.Add(this.buttonExt);
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
	}
}
