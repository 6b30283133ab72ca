/*
 * Themes property grids by setting their line color and category text color from the theme and
 * returning ExclusiveApplied; any other control gets None and is left unchanged.
 */
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	using PropertyGrid = System.Windows.Forms.PropertyGrid;
	internal sealed class PropertyGridStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is PropertyGrid pg) {
				//Enforce modern color layout
				pg.LineColor                = WinFormsThemeManager.Get (ThemeColors.WFPropertyGridGroupsBackground).Color;
				pg.CategoryForeColor        = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;

				return ThemeStratApplyResult.ExclusiveApplied;
			}
			return ThemeStratApplyResult.None;
		}
	}
}
