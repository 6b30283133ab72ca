using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Libs.IO;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	using Button = System.Windows.Forms.Button;
	using Form = System.Windows.Forms.Form;
	using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
	/// <summary>
	/// Dialog for clipboard Fallback copy operation
	/// </summary>
	internal class CopyToClipboardDialog : Form
	{
		private IContainer components;
		private Button buttonCopyAndClose;
		private Button buttonCancel;
		private TextBox textBoxCopyContent;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Ranorex.Controls.CopyToClipboardDialog"/> class.
		/// </summary>
		public CopyToClipboardDialog()
			: this("")
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Ranorex.Controls.CopyToClipboardDialog"/> class. 
		/// </summary>
		/// <param name="copyContent">content of the fallback copy operation</param>
		public CopyToClipboardDialog(string copyContent)
		{
			InitializeComponent();
			this.textBoxCopyContent.Text = copyContent;
			this.textBoxCopyContent.SelectAll();
		}
		
		void buttonCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		
		void buttonCopyAndClose_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			ClipboardUtil.TryClipboardSetText(this.textBoxCopyContent.Text);
			this.Close();
		}
		
		void textBoxCopyContent_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.A) {
				this.textBoxCopyContent.SelectAll();
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}
		

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyToClipboardDialog));
			this.buttonCopyAndClose = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxCopyContent = new System.Windows.Forms.TextBox();
			this.SuspendLayout();

			// buttonCopyAndClose

			resources.ApplyResources(this.buttonCopyAndClose, "buttonCopyAndClose");
			this.buttonCopyAndClose.Name = "buttonCopyAndClose";
			this.buttonCopyAndClose.UseVisualStyleBackColor = true;
			this.buttonCopyAndClose.Click += new System.EventHandler(this.buttonCopyAndClose_Click);

			// buttonCancel

			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);

			// textBoxCopyContent

			resources.ApplyResources(this.textBoxCopyContent, "textBoxCopyContent");
			this.textBoxCopyContent.Name = "textBoxCopyContent";
			this.textBoxCopyContent.ReadOnly = true;
			this.textBoxCopyContent.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxCopyContent_KeyUp);

			// CopyToClipboardDialog

			this.AcceptButton = this.buttonCopyAndClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.textBoxCopyContent);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonCopyAndClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopyToClipboardDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
