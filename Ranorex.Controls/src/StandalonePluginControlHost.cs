/*
 * Shows a given WinForms control on its own form by placing it in the designer-created panel.
 */
using System.Windows.Forms;

namespace Ranorex.Controls
{
	using Form = System.Windows.Forms.Form;
	/// <summary>
	/// Description of StandalonePluginControlHost.
	/// </summary>
	public partial class StandalonePluginControlHost : Form
	{
		public StandalonePluginControlHost(Control hostedControl)
		{
			InitializeComponent();
			
			this.panelHostContainer.Controls.Add(hostedControl);
			
			// Docked to fill, so the control resizes with the panel.
			hostedControl.Dock = DockStyle.Fill;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
