using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Ranorex.Controls
{
	///<summary>
	/// Provide a host for native wf user controls within a wpf environment.
	///</summary>
	public class RemotePluginWindowsFromsHost : UserControl
	{
		private System.ComponentModel.IContainer components;
		private ElementHost controlHost;

		///<summary>
		/// Create new host panel for the given user control.
		///</summary>
		///<param name="control">Control to be hosting. Must not be null.</param>
		public RemotePluginWindowsFromsHost(UIElement control)
		{
			InitializeComponent();
			// The element goes into the host container's children because Child stays null. A null
			// element throws. An element that already has a parent elsewhere throws too.
			controlHost.HostContainer.Children.Add(control);
		}

		/// <summary>
		/// Disposes resources used by the control.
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
			this.controlHost = new System.Windows.Forms.Integration.ElementHost();
			this.SuspendLayout();
			// 
			// controlHost
			// 
			this.controlHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlHost.Location = new System.Drawing.Point(0, 0);
			this.controlHost.Name = "controlHost";
			this.controlHost.Size = new System.Drawing.Size(335, 300);
			this.controlHost.TabIndex = 0;
			this.controlHost.Child = null;
			// 
			// RemotePluginWindowsFromsHost
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.controlHost);
			this.Name = "RemotePluginPageHost";
			this.ResumeLayout(false);
		}
	}
}
