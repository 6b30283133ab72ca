using System.Windows;

namespace Ranorex.Controls.Wpf
{
	/// <summary>
	/// Keys of the shared control styles that dialogs name as rx:BasicStyles (Themes/Generic.xaml holds the styles).
	/// </summary>
	public static class BasicStyles
	{
		public static readonly ComponentResourceKey SubtleSecondaryControllerButtonStyle =
			new ComponentResourceKey(typeof(BasicStyles), nameof(SubtleSecondaryControllerButtonStyle));
	}
}
