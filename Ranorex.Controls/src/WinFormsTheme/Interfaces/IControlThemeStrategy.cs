using System.Windows.Forms;

namespace Ranorex.Controls.WinFormsTheme.Interfaces
{
	/// <summary>
	/// Themes the controls of one kind; the theme manager asks each strategy in turn.
	/// </summary>
	internal interface IControlThemeStrategy
	{
		ThemeStratApplyResult Apply (Control c);
	}
}
