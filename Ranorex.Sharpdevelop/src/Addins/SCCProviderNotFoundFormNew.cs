/*
 * Fixed-size dialog telling the user no source control provider was found; its OK button returns
 * DialogResult.OK and also answers the Enter key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Addins
{
	/// <summary>
	/// Tells the user that no source code control provider (MSSCCI) is installed.
	/// </summary>
	public class SCCProviderNotFoundFormNew : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Button buttonOk;

		public SCCProviderNotFoundFormNew()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(12, 12);
			this.labelText.Size = new System.Drawing.Size(360, 60);
			this.labelText.Text = "No source control provider was found on this machine. Please install the source control client " +
				"(e.g. the Team Foundation Server MSSCCI provider) and restart the application.";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(297, 80);
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.Text = "OK";
			// 
			// SCCProviderNotFoundFormNew
			// 
			this.AcceptButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(384, 115);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Source Control";
			this.ResumeLayout(false);
		}
	}
}
