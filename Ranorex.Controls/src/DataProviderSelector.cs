/*
 * A fixed tool-window form with two mutually exclusive radio buttons, with the report-variables
 * option checked initially. Clicking OK closes it. Callers read the choice through the two radio
 * button properties after the form is closed.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;

namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;
	using RadioButton = System.Windows.Forms.RadioButton;
	/// <summary>
	/// Dialog for selected data provider at xpath-generation
	/// </summary>
	public class DataProviderSelector : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private RadioButton radioButtonDefault;
		private Button buttonOk;
		private RadioButton radioButtonReportVars;
		private Label label1;

		/// <summary>
		/// Constructor
		/// </summary>
		public DataProviderSelector()
			: base()
		{
			InitializeComponent();
		}

		public RadioButton RadioButtonDefaults
		{
			get { return radioButtonDefault; }
		}

		public RadioButton RadioButtonReport
		{
			get { return radioButtonReportVars; }
		}

		#region Event Handler

		private void radioButtonDefault_CheckedChanged(object sender, EventArgs e)
		{
			// Each handler sets the other button to the opposite state. When the second change
			// fires the other handler in turn, the value it would set is already in place, so the
			// back-and-forth stops after one round.
			radioButtonReportVars.Checked = !radioButtonDefault.Checked;
		}

		private void radioButtonReportVars_CheckedChanged(object sender, EventArgs e)
		{
			radioButtonDefault.Checked = !radioButtonReportVars.Checked;
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion

		#region Clean up

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataProviderSelector));
			this.radioButtonDefault = new System.Windows.Forms.RadioButton();
			this.buttonOk = new System.Windows.Forms.Button();
			this.radioButtonReportVars = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// radioButtonDefault
			// 
			resources.ApplyResources(this.radioButtonDefault, "radioButtonDefault");
			this.radioButtonDefault.Name = "radioButtonDefault";
			this.radioButtonDefault.TabStop = true;
			this.radioButtonDefault.UseVisualStyleBackColor = true;
			this.radioButtonDefault.CheckedChanged += new System.EventHandler(this.radioButtonDefault_CheckedChanged);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// radioButtonReportVars
			// 
			resources.ApplyResources(this.radioButtonReportVars, "radioButtonReportVars");
			this.radioButtonReportVars.Checked = true;
			this.radioButtonReportVars.Name = "radioButtonReportVars";
			this.radioButtonReportVars.TabStop = true;
			this.radioButtonReportVars.UseVisualStyleBackColor = true;
			this.radioButtonReportVars.CheckedChanged += new System.EventHandler(this.radioButtonReportVars_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// DataProviderSelector
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.radioButtonReportVars);
			this.Controls.Add(this.radioButtonDefault);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataProviderSelector";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
