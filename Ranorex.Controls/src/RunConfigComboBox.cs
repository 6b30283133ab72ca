using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using ComboBox = System.Windows.Forms.ComboBox;
    /// <summary>
    ///   Represents a runconfig combobox.
    /// </summary>
    public sealed class RunConfigComboBox : ComboBox
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RunConfigComboBox"/> class.
		/// </summary>
		public RunConfigComboBox()
		{
			InitializeComponent();
			this.editFont = new Font(Font, FontStyle.Italic);

			// Owner drawn items.
			DrawMode = DrawMode.OwnerDrawFixed;
		}

		/// <summary>
		/// Overrides of the OnDrawItem event handler..
		/// </summary>
		/// <param name="e"><see cref="DrawItemEventArgs"/></param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			if (e.Index < 0)
			{
				return;
			}

			// raw solid brush
			Brush sb = new SolidBrush(e.ForeColor);
			e.DrawBackground();

			if (e.Index == Items.Count - 1)
			{
				e.Graphics.DrawString(Items[e.Index].ToString(),editFont, sb, e.Bounds);
			}
			else
			{
				e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, sb, e.Bounds);
			}

			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">disposing.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose(); 
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		// Font for the last item.
		private readonly System.Drawing.Font editFont;

		// Required.
		private System.ComponentModel.IContainer components;
    }
}
