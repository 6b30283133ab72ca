using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.FormsTheme;

namespace System.Windows.Forms
{
	/// <summary>
	/// A check box that takes the text and background colours of the active theme.
	/// </summary>
	public class ThemedCheckbox : CheckBox
	{
		protected override void OnCreateControl ()
		{
			base.OnCreateControl ();

			if (WinFormsThemeManager.IsEnabled) {
				ForeColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
				BackColor = WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;
			}
		}
	}
}
