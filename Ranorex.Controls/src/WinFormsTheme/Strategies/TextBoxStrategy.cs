/*
 * Gives text boxes, ThemedTextBox included, a fixed single border and reports ExclusiveApplied;
 * other controls get None.
 */
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme.Interfaces;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	internal sealed class TextBoxStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is TextBox tb) {
				//Use a flat single border
				tb.BorderStyle = BorderStyle.FixedSingle;
				return ThemeStratApplyResult.ExclusiveApplied;
			}
			return ThemeStratApplyResult.None;
		}
	}
}
