/*
 * Themes ToolStrip controls, menu and status strips among them as subclasses, by setting the panel
 * background, assigning one shared renderer and then walking their items recursively. Each item
 * gets the theme foreground color. Drop-down items and buttons get a transparent back color, and
 * combo boxes and separators get theme colors. Drop-down items also have their drop-down control
 * and child items processed in turn. The renderer draws with a color table whose getters query
 * WinFormsThemeManager each time they are read.
 */
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	internal sealed class ToolstripStrategy : IControlThemeStrategy
	{
		/// <summary>
		/// One renderer instance, built when the class is first used, is shared by every themed
		/// tool strip.
		/// </summary>
		private static readonly ToolStripProfessionalRenderer Renderer = new ThemedRenderer (new ThemedToolstripColorTable ());

		public ThemeStratApplyResult Apply (Control c)
		{
			if (c is ToolStrip ts) {
				//Update background color
				c.BackColor = WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;

				//Use custom renderer
				ts.Renderer = Renderer;

				// Walking the items is what themes the strip's buttons, menus and nested
				// drop-downs; Finished is returned rather than ExclusiveApplied.
				Apply (ts.Items);

				return ThemeStratApplyResult.Finished;
			}
			return ThemeStratApplyResult.None;
		}

		private void Apply (ToolStripItemCollection coll)
		{
			foreach (ToolStripItem item in coll) {
				Apply (item);
			}
		}

		private void Apply (ToolStripItem item)
		{
			//Apply Fore color
			item.ForeColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;

			// Menu items, drop-down buttons and split buttons derive from ToolStripDropDownItem
			// and take this branch. Labels, text boxes and other item types get only the
			// foreground color set above.
			if (item is ToolStripDropDownItem ddi) {
				//Disable backcolor
				ddi.BackColor = Color.Transparent;
				// DropDown is itself a ToolStrip, so this resolves to the public Apply overload,
				// which gives it the panel background and the shared renderer. The next line then
				// walks the child items, recursing through menus nested to any depth.
				Apply (ddi.DropDown);
				Apply (ddi.DropDownItems);
			} else if (item is ToolStripButton tsb) {
				//Disable backcolor
				tsb.BackColor = Color.Transparent;
			} else if (item is ToolStripComboBox tscb) {
				//Set colors and disable unsupported style
				tscb.BackColor = WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;
				tscb.ForeColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
				tscb.FlatStyle = FlatStyle.Flat;
			} else if (item is ToolStripSeparator tss) {
				tss.BackColor = WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;
				tss.ForeColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
			}
		}

		/// <summary>
		/// Renderer with square corners that draws arrows in the theme foreground color; all other
		/// colors come from the supplied table.
		/// </summary>
		private sealed class ThemedRenderer : ToolStripProfessionalRenderer
		{
			public ThemedRenderer (ThemedToolstripColorTable colors) : base (colors)
			{
				RoundedEdges = false;
			}

			protected override void OnRenderArrow (ToolStripArrowRenderEventArgs e)
			{
				// The color is set before calling the base method, so the base draws with the
				// themed color.
				e.ArrowColor = WinFormsThemeManager.Get (ThemeColors.ControlForeground).Color;
				base.OnRenderArrow (e);
			}
		}

		/// <summary>
		/// Maps the professional renderer's color slots to theme colors. Begin, middle and end of
		/// each gradient read the same color, so gradients render as solid fills.
		/// </summary>
		private sealed class ThemedToolstripColorTable : ProfessionalColorTable
		{
			/// <summary>
			/// The drop-down menu background matches the strip's panel background set in Apply.
			/// </summary>
			public override Color ToolStripDropDownBackground => WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;

			// Gradient Ellipse on the Left Side of the Toolstrip
			public override Color ImageMarginGradientBegin => WinFormsThemeManager.Get (ThemeColors.ChromeBackground).Color;

			public override Color ImageMarginGradientMiddle => WinFormsThemeManager.Get (ThemeColors.ChromeBackground).Color;

			public override Color ImageMarginGradientEnd => WinFormsThemeManager.Get (ThemeColors.ChromeBackground).Color;

			// Separator color (mostly menu items, this is a thin line)
			public override Color SeparatorDark => WinFormsThemeManager.Get (ThemeColors.ChromeBorder).Color;

			public override Color SeparatorLight => WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;

			// Grip color (the bar at the right of the Toolstrip)
			public override Color GripLight => WinFormsThemeManager.Get (ThemeColors.ChromeBorder).Color;

			public override Color GripDark => WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;

			public override Color MenuBorder => WinFormsThemeManager.Get (ThemeColors.ChromeBorder).Color;

			/// <summary>
			/// The strip border uses the panel background, so it merges with the strip itself.
			/// </summary>
			public override Color ToolStripBorder => WinFormsThemeManager.Get (ThemeColors.PanelBackground).Color;

			public override Color ButtonSelectedGradientBegin => WinFormsThemeManager.Get (ThemeColors.ChromeBackgroundHover).Color;

			public override Color ButtonSelectedGradientMiddle => WinFormsThemeManager.Get (ThemeColors.ChromeBackgroundHover).Color;

			public override Color ButtonSelectedGradientEnd => WinFormsThemeManager.Get (ThemeColors.ChromeBackgroundHover).Color;

			public override Color ButtonSelectedBorder => WinFormsThemeManager.Get (ThemeColors.ControlBorderHover).Color;

			public override Color ButtonSelectedHighlightBorder => WinFormsThemeManager.Get (ThemeColors.ChromeBorderHighlight).Color;

			public override Color MenuItemPressedGradientBegin => WinFormsThemeManager.Get (ThemeColors.PanelBackgroundPressed).Color;

			public override Color MenuItemPressedGradientMiddle => WinFormsThemeManager.Get (ThemeColors.PanelBackgroundPressed).Color;

			public override Color MenuItemPressedGradientEnd => WinFormsThemeManager.Get (ThemeColors.PanelBackgroundPressed).Color;

			/// <summary>
			/// Highlighted menu items get no visible border; only MenuItemSelected fills them.
			/// </summary>
			public override Color MenuItemBorder => Color.Transparent;

			public override Color MenuItemSelected => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundHover).Color;

			public override Color ButtonPressedBorder => WinFormsThemeManager.Get (ThemeColors.ControlBorderHover).Color;

			public override Color CheckBackground => WinFormsThemeManager.Get (ThemeColors.ControlBackground).Color;

			/// <summary>
			/// Checked items that are pressed or hovered use the hover border color as their fill.
			/// </summary>
			public override Color CheckPressedBackground => WinFormsThemeManager.Get (ThemeColors.ControlBorderHover).Color;

			public override Color CheckSelectedBackground => WinFormsThemeManager.Get (ThemeColors.ControlBorderHover).Color;

			public override Color ButtonCheckedGradientBegin => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundHighlight).Color;

			public override Color ButtonCheckedGradientEnd => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundHighlight).Color;

			public override Color ButtonCheckedGradientMiddle => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundHighlight).Color;

			public override Color ButtonPressedGradientBegin => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundPressed).Color;

			public override Color ButtonPressedGradientEnd => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundPressed).Color;

			public override Color ButtonPressedGradientMiddle => WinFormsThemeManager.Get (ThemeColors.ControlBackgroundPressed).Color;

			/// <summary>
			/// The overflow button uses Chrome2Background, the same color SplitContainerStrategy
			/// gives split containers.
			/// </summary>
			public override Color OverflowButtonGradientBegin => WinFormsThemeManager.Get (ThemeColors.Chrome2Background).Color;

			public override Color OverflowButtonGradientMiddle => WinFormsThemeManager.Get (ThemeColors.Chrome2Background).Color;

			public override Color OverflowButtonGradientEnd => WinFormsThemeManager.Get (ThemeColors.Chrome2Background).Color;
		}
	}
}
