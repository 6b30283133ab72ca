/*
 * Themes combo boxes with the theme's control background and foreground colors plus flat style,
 * returning Finished for them and None for any other control.
 */
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	using ComboBox = System.Windows.Forms.ComboBox;
	internal sealed class ComboBoxStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is ComboBox cb) {
				//Specify colors
				c.BackColor = WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;
				c.ForeColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;

				//Disable unsupported style
				cb.FlatStyle = FlatStyle.Flat;
				// Finished is returned here, where most other strategies return ExclusiveApplied.
				return ThemeStratApplyResult.Finished;
			}
			return ThemeStratApplyResult.None;
		}
	}
}
