/*
 * Themes a CustomTabControl. Its DisplayStyleProvider gets text, background and border colours
 * from WinFormsThemeManager, and focus tracking is turned off. Each tab page gets the panel
 * background, and then its direct children are themed through WinFormsThemeManager.Apply. Any
 * other control returns None and is left unchanged.
 */
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	using TabPage = System.Windows.Forms.TabPage;
	internal sealed class CustomTabControlStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is CustomTabControl ctc) {
				//Specify colors
				ctc.DisplayStyleProvider.TextColor              = WinFormsThemeManager.Get (ThemeColors.PanelForeground).Color;
				// Selected and unselected text both use PanelForeground, so only the background
				// and border colours tell the selected tab apart.
				ctc.DisplayStyleProvider.TextColorSelected      = WinFormsThemeManager.Get (ThemeColors.PanelForeground).Color;
				ctc.DisplayStyleProvider.TextColorDisabled      = WinFormsThemeManager.Get (ThemeColors.PanelForegroundDisabled).Color;
				// Unselected tabs take PanelBackgroundHover. The selected tab takes
				// PanelBackground, the same colour each page gets below, so the selected tab
				// matches its page.
				ctc.DisplayStyleProvider.Background             = WinFormsThemeManager.Get (ThemeColors.PanelBackgroundHover).Color;
				ctc.DisplayStyleProvider.BackgroundSelected     = WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;
				ctc.DisplayStyleProvider.BorderColor            = WinFormsThemeManager.Get (ThemeColors.PanelBorder).Color;
				ctc.DisplayStyleProvider.BorderColorHot         = WinFormsThemeManager.Get (ThemeColors.PanelBorderHover).Color;
				ctc.DisplayStyleProvider.BorderColorSelected    = WinFormsThemeManager.Get (ThemeColors.PanelBorderHighlight).Color;
				ctc.DisplayStyleProvider.FocusTrack             = false;

				// Pages only get a background colour here. Each page's direct children go back
				// through WinFormsThemeManager.Apply before Finished is returned.
				foreach (var tabPageObj in ctc.TabPages) {
					// Throws InvalidCastException if an entry is not a TabPage.
					var tabPage = (Control)(TabPage)tabPageObj;
					tabPage.BackColor = WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;
					foreach (var child in tabPage.Controls) {
						WinFormsThemeManager.Apply ((Control)child);
					}
				}

				return ThemeStratApplyResult.Finished;
			}

			return ThemeStratApplyResult.None;
		}
	}
}
