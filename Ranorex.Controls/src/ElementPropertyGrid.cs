using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
	/// <summary>
	/// An overview of the current module's description.
	/// </summary>
	public class ElementPropertyGrid : UserControl
	{
		private readonly IScrolly propScrolly;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PropertyGrid propertyGrid;

        /// <summary>
        /// Constructor for ElementPropertyGrid
        /// </summary>
		public ElementPropertyGrid()
		{
			InitializeComponent();

			// This runs even when theming is off, unlike in ElementOverview. The field holds the
			// returned object for the control's lifetime.
			WinFormsThemeManager.SetupScrolly(propertyGrid, out propScrolly);
		}

	    /// <summary>
		/// Handling of the modified module event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void UpdateModuleData(object sender, EventArgs e)
		{
			// A sender that is not an IRxControl throws InvalidCastException here; a null sender
			// throws NullReferenceException on the next line.
			var iface = (IRxControl)sender;
			DisplayElementInPropertyGrid(iface.CurrentElement);
		}

		/// <summary>
		/// Sets up the property grid to display the elem's properties
		/// </summary>
		/// <param name="elem"></param>
		public void DisplayElementInPropertyGrid(Element elem)
		{
			// Failures when assigning the object are logged as warnings and not passed to the
			// caller. The message text is built only when Warn is enabled.
			try
			{
				propertyGrid.SelectedObject = elem;
			}
			catch(Exception ex)
			{
                logger.Warn(() => "Failed to set property grid object: " + ex);
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Generated initializer, do not touch.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementPropertyGrid));
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGrid
			// 
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ControlDark;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.ToolbarVisible = false;
			// 
			// ElementPropertyGrid
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.propertyGrid);
			this.Name = "ElementPropertyGrid";
			this.ResumeLayout(false);

		}
		#endregion

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
	}
}
