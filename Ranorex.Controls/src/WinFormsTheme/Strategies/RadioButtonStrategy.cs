/*
 * Switches radio buttons to flat style and reports ExclusiveApplied; any other control is left
 * unchanged and gets None.
 */
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme.Interfaces;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	using RadioButton = System.Windows.Forms.RadioButton;
	internal sealed class RadioButtonStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			//Disable default style
			if (c is RadioButton rb) {
				rb.FlatStyle = FlatStyle.Flat;
				return ThemeStratApplyResult.ExclusiveApplied;
			}
			return ThemeStratApplyResult.None;
		}
	}
}
