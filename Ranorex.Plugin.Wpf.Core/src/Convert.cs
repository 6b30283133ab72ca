/*
 * Converts window states in both directions between the Windows Forms FormWindowState and the WPF
 * WindowState. A null input gives a null result.
 */
namespace Ranorex.Plugin
{
	using System.Windows;
	using System.Windows.Forms;

	internal static class Convert
	{
		public static WindowState? From(FormWindowState? value)
		{
			if (value == null)
				return null;

			switch (value.Value)
			{
			case FormWindowState.Maximized:
				return WindowState.Maximized;
			case FormWindowState.Minimized:
				return WindowState.Minimized;
			case FormWindowState.Normal:
				return WindowState.Normal;
			// Any value outside the three named members, such as an integer cast to the enum,
			// yields null instead of throwing.
			default:
				return null;
			}
		}

		public static FormWindowState? From(WindowState? value)
		{
			if (value == null)
				return null;

			switch (value.Value)
			{
			case WindowState.Maximized:
				return FormWindowState.Maximized;
			case WindowState.Minimized:
				return FormWindowState.Minimized;
			case WindowState.Normal:
				return FormWindowState.Normal;
			// Undefined WindowState values also map to null, so a round trip keeps only the three
			// shared states.
			default:
				return null;
			}
		}
	}
}
