/*
 * Shows a replay report: the constructor builds an XmlLogViewer, gives it the jump callback and
 * opens the given log file in it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	/// <summary>
	/// Form showing a replay report.
	/// </summary>
	public class ReplayReportForm : Form
	{
		private System.ComponentModel.IContainer components;
		private XmlLogViewer xmlLogViewer;

		public ReplayReportForm(string logFileName, XmlLogViewer.ReportJumpToItemDelegate jumpToCallback)
		{
			InitializeComponent();
			// Set after InitializeComponent, which resets the callback to null, and before Open is
			// called.
			xmlLogViewer.JumpToItemCallback = jumpToCallback;
			xmlLogViewer.Open(logFileName);
		}

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplayReportForm));
			this.xmlLogViewer = new XmlLogViewer();
			this.SuspendLayout();
			// 
			// xmlLogViewer
			// 
			resources.ApplyResources(this.xmlLogViewer, "xmlLogViewer");
			this.xmlLogViewer.JumpToItemCallback = null;
			this.xmlLogViewer.Name = "xmlLogViewer";
			this.xmlLogViewer.StudioMode = false;
			// 
			// ReplayReportForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.xmlLogViewer);
			this.Name = "ReplayReportForm";
			this.ResumeLayout(false);
		}
	}
}
