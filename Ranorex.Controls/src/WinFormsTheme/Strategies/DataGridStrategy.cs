/*
 * Themes DataGridView controls by turning off header visual styles so headers honor style colors,
 * giving the background and grid lines theme colors, and hooking CellPainting to recolor each
 * cell, headers included, just before it is drawn. Other controls get None.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	internal sealed class DataGridStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is DataGridView dgv) {
				dgv.EnableHeadersVisualStyles           = false;
				dgv.CellPainting                        += HandleCellPainting;
				dgv.BackgroundColor                     = WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;
				dgv.GridColor                           = WinFormsThemeManager.Get (ThemeColors.ControlBorder).Color;
				dgv.ColumnHeadersBorderStyle            = DataGridViewHeaderBorderStyle.Single;
				dgv.RowHeadersBorderStyle               = DataGridViewHeaderBorderStyle.Single;

				return ThemeStratApplyResult.ExclusiveApplied;
			}
			return ThemeStratApplyResult.None;
		}

		private void HandleCellPainting (object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Only the cell style is changed; e.Handled stays false, so the grid still paints the
			// cell itself.
			e.CellStyle.BackColor       = WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;
			e.CellStyle.ForeColor       = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
		}
	}
}
