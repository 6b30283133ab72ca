/*
 * Shows a fixed-size, topmost dialog with a warning icon, an explanatory label chosen by process
 * bitness, and two radio buttons, with the temporary option checked at start. Clicking OK sets the
 * dialog result to OK, which closes the form when it is shown modally. The caller then reads
 * IsRemoveBinding to learn which option the user picked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Addins
{
	/// <summary>
	/// A dialog to query how to react on missing TFS.
	/// </summary>
	public class SCCUnavailableDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText32bit;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton radioButtonTemp;
		private System.Windows.Forms.RadioButton radioButtonRemoveBinding;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label labelText64bit;
		private System.ComponentModel.IContainer components;
		
		public SCCUnavailableDialog()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			// The label matching the process bitness is made visible here, and the other keeps
			// whatever visibility the resources gave it.
			if (Environment.Is64BitProcess)
			{
				labelText64bit.Visible = true;
			}
			else
			{
				labelText32bit.Visible = true;
			}
		}
		
		public bool IsRemoveBinding
		{
			get
			{
				// This is false unless the user switched to the remove-binding option, because the
				// temporary option starts checked.
				return radioButtonRemoveBinding.Checked;
			}
		}
		
		void buttonOk_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SCCUnavailableDialog));
			this.labelText32bit = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.radioButtonTemp = new System.Windows.Forms.RadioButton();
			this.radioButtonRemoveBinding = new System.Windows.Forms.RadioButton();
			this.buttonOk = new System.Windows.Forms.Button();
			this.labelText64bit = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// labelText32bit
			// 
			this.labelText32bit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.labelText32bit, "labelText32bit");
			this.labelText32bit.Name = "labelText32bit";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Ranorex.Sharpdevelop.Properties.Resources.Icon_Warning_48;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// radioButtonTemp
			// 
			resources.ApplyResources(this.radioButtonTemp, "radioButtonTemp");
			this.radioButtonTemp.Checked = true;
			this.radioButtonTemp.Name = "radioButtonTemp";
			this.radioButtonTemp.TabStop = true;
			this.radioButtonTemp.UseVisualStyleBackColor = true;
			// 
			// radioButtonRemoveBinding
			// 
			resources.ApplyResources(this.radioButtonRemoveBinding, "radioButtonRemoveBinding");
			this.radioButtonRemoveBinding.Name = "radioButtonRemoveBinding";
			this.radioButtonRemoveBinding.TabStop = true;
			this.radioButtonRemoveBinding.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// labelText64bit
			// 
			this.labelText64bit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.labelText64bit, "labelText64bit");
			this.labelText64bit.Name = "labelText64bit";
			// 
			// SCCUnavailableDialog
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.radioButtonRemoveBinding);
			this.Controls.Add(this.radioButtonTemp);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.labelText32bit);
			this.Controls.Add(this.labelText64bit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SCCUnavailableDialog";
			this.ShowIcon = false;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
