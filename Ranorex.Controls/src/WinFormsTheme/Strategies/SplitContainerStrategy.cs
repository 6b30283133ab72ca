/*
 * Gives split containers the Chrome2Background theme color and reports ExclusiveApplied; other
 * controls are left alone and get None.
 */
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	internal sealed class SplitContainerStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is SplitContainer sc) {
				sc.BackColor = WinFormsThemeManager.Get (ThemeColors.Chrome2Background).Color;
				return ThemeStratApplyResult.ExclusiveApplied;
			}
			return ThemeStratApplyResult.None;
		}
	}
}
