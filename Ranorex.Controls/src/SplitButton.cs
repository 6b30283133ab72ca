using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;

	/// <summary>
	/// A button with a drop-down arrow at its right; its owner shows a menu on click.
	/// </summary>
	public class SplitButton : Button
	{
		private const int ArrowAreaWidth = 16;
		private bool hover;

		/// <summary>Whether a click anywhere on the button drops down (not only on the arrow).</summary>
		[DefaultValue(false)]
		public bool AlwaysDropDown { get; set; }

		/// <summary>Whether the arrow area is highlighted on hover even while the button is disabled for clicks.</summary>
		[DefaultValue(false)]
		public bool AlwaysHoverChange { get; set; }

		protected override void OnMouseEnter(EventArgs e)
		{
			hover = true;
			base.OnMouseEnter(e);
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			hover = false;
			base.OnMouseLeave(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);

			var arrowArea = new Rectangle(ClientRectangle.Right - ArrowAreaWidth, 0, ArrowAreaWidth, ClientRectangle.Height);
			var color = Enabled ? ForeColor : SystemColors.GrayText;
			if (hover && (Enabled || AlwaysHoverChange))
			{
				using (var pen = new Pen(SystemColors.ControlDark))
					pevent.Graphics.DrawLine(pen, arrowArea.Left, 4, arrowArea.Left, arrowArea.Bottom - 5);
			}

			var middle = new Point(arrowArea.Left + arrowArea.Width / 2, arrowArea.Top + arrowArea.Height / 2);
			var arrow = new[]
			{
				new Point(middle.X - 3, middle.Y - 1),
				new Point(middle.X + 4, middle.Y - 1),
				new Point(middle.X, middle.Y + 3)
			};
			using (var brush = new SolidBrush(color))
				pevent.Graphics.FillPolygon(brush, arrow);
		}
	}
}
