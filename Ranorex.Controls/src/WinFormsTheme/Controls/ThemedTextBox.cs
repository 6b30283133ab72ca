/*
 * TextBox that raises Scrolled whenever its text may have moved on screen: after native vertical
 * or horizontal scroll messages and after location or size changes. On creation it passes itself
 * to WinFormsThemeManager.SetupScrolly, which fills the scrolly field.
 */
using System;
using System.Windows.Forms;

namespace Ranorex.Controls.WinFormsTheme.Controls
{
	internal sealed class ThemedTextBox : TextBox, IScrollNotify
	{
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;

		private IScrolly scrolly;

		public event EventHandler Scrolled;

		protected override void OnCreateControl ()
		{
			base.OnCreateControl ();

			WinFormsThemeManager.SetupScrolly (this, out scrolly);
		}

		protected override void OnLocationChanged (EventArgs e)
		{
			base.OnLocationChanged (e);

			TryRaiseScrolled ();
		}

		protected override void OnSizeChanged (EventArgs e)
		{
			base.OnSizeChanged (e);

			TryRaiseScrolled ();
		}

		protected override void WndProc (ref Message m)
		{
			// The base handler runs first, so subscribers see the scroll position after the
			// message has been processed.
			base.WndProc (ref m);

			switch (m.Msg) {
			case WM_VSCROLL:
			case WM_HSCROLL:
				TryRaiseScrolled ();
				break;
			}
		}

		private void TryRaiseScrolled ()
		{
			// Any exception thrown by a subscriber is swallowed here, so message handling and
			// layout carry on regardless.
			try {
				Scrolled?.Invoke (this, EventArgs.Empty);
			} catch {
			}
		}
	}
}
