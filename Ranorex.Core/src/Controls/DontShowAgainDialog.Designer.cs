namespace Ranorex.Controls
{
	partial class DontShowAgainDialog
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DontShowAgainDialog));
			this.dontShowAgainCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// dontShowAgainCheckBox
			// 
			resources.ApplyResources(this.dontShowAgainCheckBox, "dontShowAgainCheckBox");
			this.dontShowAgainCheckBox.Name = "dontShowAgainCheckBox";
			this.dontShowAgainCheckBox.UseVisualStyleBackColor = true;
			// 
			// DontShowAgainDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dontShowAgainCheckBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DontShowAgainDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		protected System.Windows.Forms.CheckBox dontShowAgainCheckBox;
	}
}
