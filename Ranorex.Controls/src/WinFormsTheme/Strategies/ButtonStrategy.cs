/*
 * Themes WinForms buttons by switching them to flat style with a themed border and painting their
 * content itself. Apply returns None for non-buttons and for SplitButton, and ExclusiveApplied
 * otherwise. The Paint handler fills an inset rectangle with the back color, draws the text
 * centered with the shared StringFormat, and then draws any image at a spot derived from
 * ImageAlign with a 4-pixel margin, grayed when the button is disabled.
 */
using System.Windows.Forms;
using System.Drawing;
using Ranorex.Controls.WinFormsTheme.Interfaces;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.WinFormsTheme.Strategies
{
	using Button = System.Windows.Forms.Button;
	internal sealed class ButtonStrategy : IControlThemeStrategy
	{
		public ThemeStratApplyResult Apply (Control c)
		{
			var button = c as Button;
			if (button is null || c is SplitButton) {
				return ThemeStratApplyResult.None;
			}

			//Disable default style and draw easy button
			button.FlatStyle                = FlatStyle.Flat;
			button.FlatAppearance.BorderColor = WinFormsThemeManager.Get (ThemeColors.ControlBorder).Color;
			button.Paint                    += HandleButtonPaint;

			return ThemeStratApplyResult.ExclusiveApplied;
		}

		private static Size CalcImageSize (Button btn)
		{
			return btn.Image.Size;
		}

		/// <summary>
		/// Example: a 100x30 button with a 16x16 image and MiddleRight gives X = 100 - 16 - 4 = 80
		/// and Y = 30/2 - 16/2 = 15 - 8 = 7. Integer division rounds each half down, and any
		/// alignment not listed falls back to centering.
		/// </summary>
		private static Point CalcImageLocation (Button btn, Size imgSize)
		{
			var iw = imgSize.Width;
			var ih = imgSize.Height;

			int HorCenterLoc ()
			{
				return btn.Width / 2 - iw / 2;
			}

			int BottomLoc ()
			{
				return btn.Height - ih - 4;
			}

			int RightLoc ()
			{
				return btn.Width - iw - 4;
			}

			int VerCenterLoc ()
			{
				return btn.Height / 2 - ih / 2;
			}

			switch (btn.ImageAlign) {
			case ContentAlignment.BottomCenter:
				return new Point (HorCenterLoc (), BottomLoc ());

			case ContentAlignment.BottomLeft:
				return new Point (4, BottomLoc ());

			case ContentAlignment.BottomRight:
				return new Point (RightLoc (), BottomLoc ());

			case ContentAlignment.MiddleCenter:
				return new Point (HorCenterLoc (), VerCenterLoc ());

			case ContentAlignment.MiddleLeft:
				return new Point (4, VerCenterLoc ());

			case ContentAlignment.MiddleRight:
				return new Point (RightLoc (), VerCenterLoc ());

			case ContentAlignment.TopCenter:
				return new Point (HorCenterLoc (), 4);

			case ContentAlignment.TopLeft:
				return new Point (4, 4);

			case ContentAlignment.TopRight:
				return new Point (RightLoc (), 4);

			default:
				return new Point (HorCenterLoc (), VerCenterLoc ());
			}
		}

		private void HandleButtonPaint (object sender, PaintEventArgs e)
		{
			var btn  = (Button)sender;
			var rect = btn.ClientRectangle;
			// Shrinks the area by 3 pixels on every side, so the fill stays inside the flat
			// border.
			rect.Inflate (-3, -3);

			var text = btn.Text;
			var font = btn.Font;

			using (var background = new SolidBrush (btn.BackColor)) {
				e.Graphics.FillRectangle (background, rect);
			}

			if (btn.Enabled) {
				using (var foreground = new SolidBrush (btn.ForeColor)) {
					e.Graphics.DrawString (text, font, foreground, rect, sf);
				}
			} else {
				// Disabled text uses the theme's inactive text brush instead of ForeColor.
				e.Graphics.DrawString (text, font, WinFormsThemeManager.InactiveText.Brush, rect, sf);
			}


			if (btn.Image is not null) {
				var imgSize     = CalcImageSize (btn);
				var imgLocation = CalcImageLocation (btn, imgSize);

				if (btn.Enabled) {
					e.Graphics.DrawImage (btn.Image, imgLocation.X, imgLocation.Y, imgSize.Width, imgSize.Height);
				} else {
					// Disabled images are drawn grayed by ControlPaint at their natural size
					// against the back color.
					ControlPaint.DrawImageDisabled (e.Graphics, btn.Image, imgLocation.X, imgLocation.Y, btn.BackColor);
				}
			}
		}

		/// <summary>
		/// Shared by every paint call: it centers text both ways and underlines the mnemonic letter
		/// that follows an ampersand.
		/// </summary>
		private static readonly StringFormat sf = new StringFormat () {
			Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show
		};
	}
}
