// Stand-in for the CustomTabControl library, which no registry here serves: a TabControl whose tab headers
// are drawn with the colors of its DisplayStyleProvider. Only the members the controls library sets.
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
	public class CustomTabControl : TabControl
	{
		public CustomTabControl()
		{
			DisplayStyleProvider = new TabStyleProvider(this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TabStyleProvider DisplayStyleProvider { get; }

		/// <summary>
		/// In this stub the stub draws the tabs itself only while a background color is set;
		/// otherwise the plain TabControl draws them. The library's control paints every tab with
		/// its style provider in all cases.
		/// </summary>
		internal void StyleChanged()
		{
			var ownerDraw = !DisplayStyleProvider.Background.IsEmpty || !DisplayStyleProvider.BackgroundSelected.IsEmpty;
			DrawMode = ownerDraw ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
			Invalidate();
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (e.Index < 0 || e.Index >= TabPages.Count)
				return;

			var style = DisplayStyleProvider;
			var page = TabPages[e.Index];
			var selected = e.Index == SelectedIndex;
			var back = selected ? style.BackgroundSelected : style.Background;
			using (var brush = new SolidBrush(back.IsEmpty ? SystemColors.Control : back))
				e.Graphics.FillRectangle(brush, e.Bounds);

			var text = !page.Enabled ? style.TextColorDisabled : selected ? style.TextColorSelected : style.TextColor;
			TextRenderer.DrawText(e.Graphics, page.Text, Font, e.Bounds, text.IsEmpty ? SystemColors.ControlText : text,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);

			var border = selected ? style.BorderColorSelected : style.BorderColor;
			if (!border.IsEmpty)
			{
				using (var pen = new Pen(border))
					e.Graphics.DrawRectangle(pen, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
			}
		}
	}
}
