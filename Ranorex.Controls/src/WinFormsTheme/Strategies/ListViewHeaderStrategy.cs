/*
 * Themes ListView controls by turning on owner drawing, handing items back to default drawing and
 * painting column headers from theme colors. It also sets the list's colors and removes its
 * border. Apply returns ExclusiveApplied for list views and None for anything else.
 */
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	/// <summary>
	/// http://msdn.microsoft.com/en-us/library/system.windows.forms.listview.columnheaderstyle.aspx
	/// </summary>
	internal class ListViewHeaderStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is ListView listView) {
				listView.OwnerDraw          = true;

				listView.DrawColumnHeader   += L_DrawColumnHeader;
				listView.DrawItem           += L_DrawItem;

				listView.BackColor          = WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;
				listView.ForeColor          = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
				listView.BorderStyle        = BorderStyle.None;
				
				return ThemeStratApplyResult.ExclusiveApplied;
			}
			return ThemeStratApplyResult.None;
		}

		private static void L_DrawItem (object sender, DrawListViewItemEventArgs e)
		{
			// OwnerDraw covers items as well as headers, so this returns item drawing to the
			// system.
			e.DrawDefault = true;
		}

		/// <summary>
		/// Header text is inset 3 pixels inside the border and always drawn with the disabled
		/// chrome foreground brush.
		/// </summary>
		private static void L_DrawColumnHeader (object sender, DrawListViewColumnHeaderEventArgs e)
		{
			// Fill with background brush
			e.Graphics.FillRectangle (WinFormsThemeManager.Get (ThemeColors.PanelBackground).Brush, e.Bounds);

			// Calc header bounds
			var hr = e.Bounds;
			// Shrinks the header by one pixel at top and bottom: bounds 0,0,120,24 become
			// 0,1,120,22 before the border is drawn.
			hr.Inflate (0, -1);

			// Draw header border
			e.Graphics.DrawRectangle (WinFormsThemeManager.Get (ThemeColors.PanelBorder).Pen, hr);

			// Calc header text bounds
			var tr = new Rectangle (hr.X + 3, hr.Y + 3, hr.Width - 6, hr.Height - 6);

			// Paint header text
			e.Graphics.DrawString (e.Header.Text, e.Font,
			                       WinFormsThemeManager.Get (ThemeColors.ChromeForegroundDisabled).Brush, tr);
		}
	}
}
